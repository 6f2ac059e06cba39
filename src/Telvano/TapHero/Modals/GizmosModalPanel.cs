/*
 * Shows the details of one gizmo opened from a GizmoListItem and lets the player upgrade it with
 * fragments or convert it for diamonds. InitPanel stores the item and its GizmoInfo, subscribes to
 * language changes, and draws the panel. The fixed labels and the level-dependent values are
 * refreshed separately, so an upgrade only redraws the values. Converting asks for confirmation in
 * an alert panel; the alert's callback converts the gizmo, shows the fragment refund, disables the
 * buttons and destroys the panel a second later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class GizmosModalPanel : ModalPanel
    {
        public Image Icon;
        public MeshText AmuletName;
        public MeshText DescriptionText;
        public MeshText LevelLabel;
        public MeshText LevelValue;
        public MeshText BonusType1;
        public MeshText BonusType2;
        public MeshText NextLevelLabel;
        public MeshText NextBonusType1;
        public MeshText NextBonusType2;
        public MeshText UpgradeLabel;
        public MeshText UpgradeValue;
        public MeshText ConvertLabel;
        public MeshText TheGizmoLabel;
        public MeshText ConvertLabelButt;
        public MeshText ConvertValue;
        public MeshText GetValue;

        public Button GizmosButton;
        public Button DiamondButton;
        public RectTransform ButtonContent;

        /// <summary>
        /// m_GizmoItem is the list item the panel was opened from; its name, bonus texts and effect
        /// key are reused here. m_GizmoInfo is the item's GizmoInfo and holds the level, costs and
        /// bonuses.
        /// </summary>
        private GizmoListItem m_GizmoItem;
        private GizmoInfo m_GizmoInfo;

        public Animator ButtonUpgradeAnimator;
        public Animator ButtonDismantleAnimator;

        public AlertModalPanel.CloseButtonDelegate closeButtonDelegate;

        /// <summary>
        /// Removes the language handler added in InitPanel.
        /// </summary>
        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= this.UpdateLanguage;

            base.OnDestroy();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        /// <summary>
        /// Must be called once before the buttons are used. Every call adds one more
        /// language-change subscription.
        /// </summary>
        public void InitPanel(GizmoListItem gizmoItem)
        {
            LocalizationModel.LanguageChangedDelegate += this.UpdateLanguage;
            this.m_GizmoItem = gizmoItem;
            this.m_GizmoInfo = this.m_GizmoItem.GizmoInfo;
            this.Icon.sprite = m_GizmoItem.IconSprite.sprite;
            this.UpdateLanguage();
        }

        protected override void UpdateLanguage()
        {
            this.UpdatePanel();
        }

        /// <summary>
        /// Does not check the fragment cost itself and depends on UpdateFragmentsButton making the
        /// button non-interactable. The list item's bonus is refreshed before UpdateVariableUI,
        /// because that method copies Bonus1 and Bonus2 from it.
        /// </summary>
        public void LevelUpButtonPressed()
        {
            GizmoModel.Instance.LevelUp(this.m_GizmoInfo.GizmoID);
            this.m_GizmoItem.UpdateBonus();

            this.UpdateVariableUI();
            this.ButtonUpgradeAnimator.SetTrigger("Pressed");
            SoundModel.Instance.Play(SoundEnum.LevelUp, true);
        }

        public void ConvertButtonPressed()
        {
            // The diamond check takes the refund cost and a "Convert." tag with the gizmo id. If
            // the player lacks diamonds, nothing else happens here.
            if (PlayerModel.Instance.CheckIfEnoughDiamond(m_GizmoInfo.RefundCost, "Convert." + m_GizmoInfo.GizmoID) == true)
            {
                this.ButtonDismantleAnimator.SetTrigger("Pressed");
                ModalPanelModel.Instance.CreateAlertModalPanel(delegate (ModalPanel modalPanel)
                {
                    // The refund amount is read before Convert runs, so the value shown is the one
                    // in effect before converting.
                    var refundFragment = m_GizmoInfo.RefundAmount;
                    GizmoModel.Instance.Convert(m_GizmoInfo.GizmoID);

                    BankPanel.Instance.SetFragmentsTrickyAmount(refundFragment);

                    DroppedItemsController.Instance.ShowFragmentTrick(refundFragment, ConvertLabelButt.transform.position, true, 40, SortingLayer.UIModalsDrops);
                    this.DisableButtons();
                    // The one-second delay lets the fragment drop effect play. The buttons are
                    // disabled first so they cannot be pressed again in that time.
                    this.Invoke("Destroy", 1f);
                }, null, null, LocalizationModel.Instance.GetLocalizedString("CONVERT_GIZMO"), LocalizationModel.Instance.GetLocalizedString("CONVERT_GIZMO"));
            }
        }

        /// <summary>
        /// Unlike the other panels' close handlers, this one plays no click sound.
        /// </summary>
        public void SmallClosePressed()
        {
            this.HideAndDestroyPanel();
            if (closeButtonDelegate != null)
            {
                closeButtonDelegate.Invoke(this);
            }
        }

        private void DisableButtons()
        {
            this.GizmosButton.interactable = false;
            this.DiamondButton.interactable = false;
        }

        public void UpdatePanel()
        {
            this.UpdateConstantUI();
            this.UpdateVariableUI();
        }

        private void UpdateButtons(GizmoInfo gizmoInfo)
        {
            this.UpdateFragmentsButton(gizmoInfo);
            this.UpdateDiamondsButton(gizmoInfo);
        }

        private void UpdateDiamondsButton(GizmoInfo gizmoInfo)
        {
            int refundCost = gizmoInfo.RefundCost;
            ConvertValue.Text = refundCost.ToString();
        }

        /// <summary>
        /// Handles three cases. If the gizmo is affordable and not at max level, the button is
        /// enabled with its content at y 0. At max level, the button is disabled, its label
        /// switches to the max key and the cost shows as 0. Otherwise, the button is disabled with
        /// its content lowered to y -10.
        /// </summary>
        private void UpdateFragmentsButton(GizmoInfo gizmoInfo)
        {
            double levelUpCost = gizmoInfo.LevelUpCost;
            if (levelUpCost <= PlayerModel.Instance.Fragments && !gizmoInfo.AtMaxLevel)
            {
                GizmosButton.interactable = true;
                ButtonContent.localPosition = new Vector3(ButtonContent.localPosition.x, 0, ButtonContent.localPosition.z);
                this.ButtonUpgradeAnimator.SetTrigger("Normal");
            }
            else if (gizmoInfo.AtMaxLevel)
            {
                GizmosButton.interactable = false;
                ButtonContent.localPosition = new Vector3(ButtonContent.localPosition.x, -10, ButtonContent.localPosition.z);
                UpgradeLabel.Localization = "UPGRADE_BUTTON_LEVEL_MAX";
                LocalizationModel.Instance.LocalizeMeshText(UpgradeLabel);
                levelUpCost = 0;
                this.ButtonUpgradeAnimator.SetTrigger("Disabled");
            }
            else
            {
                GizmosButton.interactable = false;
                ButtonContent.localPosition = new Vector3(ButtonContent.localPosition.x, -10, ButtonContent.localPosition.z);
                this.ButtonUpgradeAnimator.SetTrigger("Disabled");
            }
            this.UpgradeValue.Text = Utils.ShowDoubleInShortString(levelUpCost);
        }

        private void UpdateConstantUI()
        {
            var localizationModel = LocalizationModel.Instance;
            AmuletName.Text = this.m_GizmoItem.NameText.Text;
            DescriptionText.Text = LocalizationModel.Instance.GetLocalizedString("GIZMO_DESCRIPTION_"+ m_GizmoItem.GizmoID.ToString());
            localizationModel.LocalizeMeshText(this.LevelLabel);
            localizationModel.LocalizeMeshText(this.UpgradeLabel);
            localizationModel.LocalizeMeshText(this.ConvertLabel);
            localizationModel.LocalizeMeshText(this.TheGizmoLabel);
            localizationModel.LocalizeMeshText(this.ConvertLabelButt);
            localizationModel.LocalizeMeshText(this.NextLevelLabel);
        }

        /// <summary>
        /// At max level both next-bonus lines show MAX_LEVEL. A Gold10xChance gizmo whose total
        /// bonus is over 1.0 (100%) shows MAX_LEVEL for its effect line but still shows the next
        /// damage bonus.
        /// </summary>
        private void UpdateVariableUI()
        {
            var localizationModel = LocalizationModel.Instance;
            LevelValue.Text = this.m_GizmoInfo.Level.ToString();
            this.BonusType1.Text = this.m_GizmoItem.Bonus1;
            this.BonusType2.Text = this.m_GizmoItem.Bonus2;
            if (this.m_GizmoInfo.AtMaxLevel)
            {
                this.NextBonusType1.Text = localizationModel.GetLocalizedString("MAX_LEVEL");
                this.NextBonusType2.Text = localizationModel.GetLocalizedString("MAX_LEVEL");
            }
            else
            {
                if (this.m_GizmoInfo.BonusType == BonusType.Gold10xChance && this.m_GizmoInfo.TotalBonus * 100f > 100f)
                {
                    this.NextBonusType1.Text = localizationModel.GetLocalizedString("MAX_LEVEL");
                    this.NextBonusType2.Text = this.CalculateBonusDamageLevel();
                }
                else
                {
                    this.NextBonusType1.Text = this.CalculateBonusEffectLevel();
                    this.NextBonusType2.Text = this.CalculateBonusDamageLevel();
                }
            }
            this.UpdateButtons(m_GizmoInfo);
            // The localized template receives the refund amount as its {0} argument.
            GetValue.Text = string.Format(LocalizationModel.Instance.GetLocalizedString("GIZMO_GET_2"), m_GizmoInfo.RefundAmount);

            // Rebuilds the canvas layout right away so the changed texts are measured in this
            // frame.
            Canvas.ForceUpdateCanvases();
        }
        /// <summary>
        /// MonstersRequiredToAdvance shows the raw per-level value. Other types show it as a
        /// percentage: 0.005 becomes 0.5, which formats with ".##" as ".5", and 0.05 becomes 5. A
        /// "+" is added when TotalBonus is 0 or more. The localized effect name follows the number.
        /// </summary>
        private string CalculateBonusEffectLevel()
        {
            string result;
            if (this.m_GizmoInfo.BonusType == BonusType.MonstersRequiredToAdvance)
            {
                float bonusPerLevel = (float)this.m_GizmoInfo.BonusPerLevel;
                result = bonusPerLevel.ToString() + " ";
            }
            else
            {
                float percentPerLevel = (float)this.m_GizmoInfo.BonusPerLevel * 100f;
                string text;
                if (Mathf.Abs(percentPerLevel) < 1f)
                {
                    text = percentPerLevel.ToString(".##");
                }
                else
                {
                    text = Mathf.Round(percentPerLevel).ToString();
                }
                if (this.m_GizmoInfo.TotalBonus >= 0.0)
                {
                    text = "+" + text;
                }
                result = text + "% ";
            }
            return result + LocalizationModel.Instance.GetLocalizedString(this.m_GizmoItem.EffectID);
        }

        /// <summary>
        /// Example: a NextDamageBonus of 0.237 becomes 23.7, rounds to 24, and gives "+24% "
        /// followed by the localized damage label.
        /// </summary>
        private string CalculateBonusDamageLevel()
        {
            string text = Mathf.RoundToInt(this.m_GizmoInfo.NextDamageBonus * 100f).ToString();
            return "+" + text + "% " + LocalizationModel.Instance.GetLocalizedString("GIZMO_EFFECT_DAMAGE");
        }
    }
}
