using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class GizmoListItem : MonoBehaviour
    {
        #region Editor Properties
        public Image IconSprite;
        public MeshText NameText;
        public MeshText DescriptionText;
        public MeshText LevelText;
        public MeshText AmuletBonuses;
        public MeshText Cost;
        public MeshText ButtonText;
        public Button LevelUpButton;
        #endregion

        #region Public Properties
        /// <summary>
		/// Gets the bonus type 1 percentage of the amulet.
		/// </summary>
        public string  Bonus1 { get; private set; }

        /// <summary>
		/// Gets the bonus type 2 percentage of the amulet.
		/// </summary>
        public string  Bonus2 { get; private set; }
        
        /// <summary>
		/// Gets the percentage of all the bonuses.
		/// </summary>
        public string  AllBonuses { get; private set; }

        /// <summary>
        /// Gets the gizmoID.
        /// </summary>
        public GizmoID GizmoID { get; private set; }

        /// <summary>
        /// Gets the gizmo info.
        /// </summary>
        public GizmoInfo GizmoInfo { get; private set; }

        /// <summary>
		/// Gets the ID for the gizmo based on their type.
		/// </summary>
        public string NameID { get; private set; }

        /// <summary>
		/// Gets the gizmo's effect ID.
		/// </summary>
        public string EffectID { get; private set; }
        #endregion

        #region Unity Methods

        private void Awake()
        {
            GameController.FragmentUpdateDelegate += FragmentUpdateHandler;
        }

        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        private void OnDestroy()
        {
            GameController.FragmentUpdateDelegate -= FragmentUpdateHandler;
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        #endregion
        #region Initialize
        /// <summary>
		/// Initialize the Gizmo List Item.
		/// </summary>
		/// <param name="gizmoID">The gizmoID.</param>
        public void Initialize(GizmoID gizmoID)
        {
            this.GizmoID = gizmoID;
            IconSprite.sprite = EquipmentModel.Instance.EquipmentAtlas.GetSprite(gizmoID.ToString());
            GizmoInfo = GizmoModel.Instance.GetGizmoInfo(GizmoID);
            NameID = "GIZMO_NAME_" + GizmoID.ToString();
            EffectID = "GIZMO_EFFECT_" + GizmoInfo.BonusType.ToString();
            UpdateLanguage();
        }
        #endregion

        #region Handlers
        void UpdateLanguage()
        {
            Refresh();
        }

        void FragmentUpdateHandler()
        {
            Refresh();
        }
        #endregion

        #region Update method

        /// <summary>
        /// Refresh the bonus UI and level up button.
        /// </summary>
        private void Refresh()
        {
            UpdateBonus();
            UpdateUI();
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        private void UpdateUI()
        {
            NameText.Text = LocalizationModel.Instance.LocalizedStringExists(NameID) ? LocalizationModel.Instance.GetLocalizedString(NameID) : GizmoID.ToString();
            LevelText.Text = GizmoInfo.Level.ToString();
            AmuletBonuses.Text = AllBonuses;
            ButtonText.Text = LocalizationModel.Instance.GetLocalizedString("UPGRADE_BUTTON_LEVEL_UP");


            Cost.Text = Utils.ShowDoubleInShortString(GizmoInfo.LevelUpCost);

            if (GizmoInfo.AtMaxLevel)
            {
                LevelUpButton.interactable = false;
                ButtonText.Text = LocalizationModel.Instance.GetLocalizedString("UPGRADE_BUTTON_LEVEL_MAX");
                Cost.Text = "0";
            }
            else
            {
                RefreshButton();
            }
        }

        /// <summary>
        /// Refreshes the upgrade button.
        /// </summary>
        private void RefreshButton()
        {
            if (GizmoInfo != null && !GizmoInfo.AtMaxLevel && GizmoInfo.LevelUpCost <= PlayerModel.Instance.Fragments)
            {
                LevelUpButton.interactable = true;
            }
            else
            {
                LevelUpButton.interactable = false;
            }
        }

        /// <summary>
        /// Method activated when player presses the level up button of the amulet.
        /// </summary>
        public void LevelUpButtonPressed()
        {
            GizmoModel.Instance.LevelUp(GizmoID);
            SoundModel.Instance.Play(SoundEnum.LevelUp, true);
            Refresh();
        }

        public void InfoButtonPressed()
        {
            ModalPanelModel.Instance.CreateAmuletModalPanel(this);
        }

        /// <summary>
		/// Updates the bonuses label of the amulet.
		/// </summary>
        public void UpdateBonus()
        {
            Bonus1 = CalculateBonus1();
            Bonus2 = CalculateBonus2();
            AllBonuses = Bonus1 + Bonus2;
        }

        /// <summary>
		/// Manages the text bonus of the effect of the amulet.
		/// </summary>
		/// <returns>The total text of the effect and its percentage.</returns>
        string CalculateBonus1()
        {
            string bonus = string.Empty;

            bool dontUseSymbol = false;

            float percentage = CalculateBonus1Percentage();
            string numberString = string.Empty;

            // Check to see if the bonus is to reduce container monster required, then don't use a sign
            // but add doesn't use a "%"
            if (GizmoInfo.BonusType == BonusType.MonstersRequiredToAdvance)
            {
                dontUseSymbol = true;
                numberString = percentage.ToString();
            }
            else
            {
                if (Mathf.Abs(percentage) >= 100)
                {
                    numberString = percentage.ToString();
                }
                else if (Mathf.Abs(percentage) >= 10)
                {
                    numberString = percentage.ToString("##.#");
                }
                else
                {
                    numberString = percentage.ToString("0.##");
                }

                if (percentage > 0)
                {
                    numberString = "+" + numberString;
                }
            }

            string percentageSymbol = dontUseSymbol ? " " : "% ";
            

            bonus += LocalizationModel.Instance.LocalizedStringExists(EffectID) ? numberString + percentageSymbol + LocalizationModel.Instance.GetLocalizedString(EffectID) : numberString + percentageSymbol + GizmoInfo.BonusType.ToString();
            bonus += "\n";

            return bonus;
        }



        /// <summary>
		/// Manages the text bonus for the damage dealt of the amulet.
		/// </summary>
		/// <returns>The total text of the damage and its percentage.</returns>
        string CalculateBonus2()
        {
            return "+" + Mathf.Round(GizmoInfo.TotalDamageBonus * 100).ToString() + "% " + LocalizationModel.Instance.GetLocalizedString("GIZMO_EFFECT_DAMAGE");
        }

        /// <summary>
		/// Gets the amount of the accumulated percentage of the effect of the amulet.
		/// </summary>
		/// <returns>The percentage.</returns>
        float CalculateBonus1Percentage()
        {
            float percentage = 0;

            if (GizmoInfo.BonusType == BonusType.MonstersRequiredToAdvance)
            {
                percentage = GizmoInfo.TotalBonus;
            }
            else if (Mathf.Abs((float)GizmoInfo.BonusPerLevel * 100) < 1)
            {
                percentage = GizmoInfo.TotalBonus * 100;
                if (percentage >= 100)
                {
                    percentage = Mathf.Round(percentage);
                }
            }
            else
            {
                percentage = Mathf.Round(GizmoInfo.TotalBonus * 100);
                if (GizmoInfo.BonusType == BonusType.Gold10xChance && percentage > 100)
                {
                    percentage = 100;
                }
            }

            return percentage;
        }
        #endregion
    }
}
