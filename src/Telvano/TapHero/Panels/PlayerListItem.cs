using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The hero's row in the PlayerPanel: its level and damage, and the button buying levels with gold (x1, x10, x100 or max).
    /// </summary>
    public class PlayerListItem : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        public int MultiplyFactor;
        public bool MultiplyIsMax;

        public Image playerAvatar;
        public MeshText playerName;
        public MeshText playerLevel;
        public MeshText damageAmount;
        public MeshText upgradeCost;
        public MeshText levelUpLabel;
        public MeshText levelUpDescription;
        public Animator animator;
        public Button Button;
        public GameObject NewIcon;

        #endregion

        #region PUBLIC_PROPERTIES

        public bool IsShowingNewIcon { get; private set; }

        #endregion

        #region PRIVATE_FIELDS

        private PlayerPanel m_panel;
        private int m_levelsToBuy = 1;
        private double m_cost;
        private bool m_canBuy;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            IsShowingNewIcon = false;
            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerLvlAlert(NewIcon, false);
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= RefreshPlayerListItem;
        }

        #endregion

        #region PUBLIC_METHODS

        public void InitializePlayerListItem(PlayerPanel panel)
        {
            m_panel = panel;
            MultiplyFactor = panel.Multiplicator.Factor;
            MultiplyIsMax = panel.Multiplicator.IsMax;

            playerAvatar.sprite = Singleton<IconsCache>.Instance.PlayerBoy.Avatar;

            LocalizationModel.LanguageChangedDelegate -= RefreshPlayerListItem;
            LocalizationModel.LanguageChangedDelegate += RefreshPlayerListItem;

            RefreshPlayerListItem();
        }

        public void RefreshPlayerListItem()
        {
            PlayerInfo info = Singleton<PlayerModel>.Instance.PlayerInfo;

            playerName.Text = string.IsNullOrEmpty(info.Name) ? Singleton<LocalizationModel>.Instance.GetLocalizedString("PLAYER") : info.Name;
            playerLevel.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("LEVEL") + " " + info.PlayerLevel;
            damageAmount.Text = Utils.ShowDoubleInShortString(info.CurrentDamage * GameVarsModel.UIMultiplier) + " "
                + Singleton<LocalizationModel>.Instance.GetLocalizedString("DAMAGE_SHORT");

            RefreshButtonPriceFactored();
        }

        /// <summary>
        /// Works out the levels one press buys with the current factor and their price.
        /// </summary>
        public void RefreshButtonPriceFactored()
        {
            PlayerInfo info = Singleton<PlayerModel>.Instance.PlayerInfo;
            double gold = Singleton<PlayerModel>.Instance.Gold;
            double damageIncrease;

            if (MultiplyIsMax)
            {
                m_levelsToBuy = info.GetNumLevelsToUnlockByGivenGoldAmount(gold);
                if (m_levelsToBuy < 1)
                    m_levelsToBuy = 1;
            }
            else
            {
                m_levelsToBuy = MultiplyFactor < 1 ? 1 : MultiplyFactor;
            }

            if (m_levelsToBuy == 1)
            {
                m_cost = info.NextUpgradeCost;
                damageIncrease = info.NextLevelDMGDiff;
            }
            else if (m_levelsToBuy == 10 && !MultiplyIsMax)
            {
                m_cost = info.GetUpgradeCostByMultiLevels(10);
                damageIncrease = info.Next10LevelDMGDiff;
            }
            else if (m_levelsToBuy == 100 && !MultiplyIsMax)
            {
                m_cost = info.GetUpgradeCostByMultiLevels(100);
                damageIncrease = info.Next100LevelDMGDiff;
            }
            else
            {
                m_cost = info.GetUpgradeCostByMultiLevels(m_levelsToBuy);
                damageIncrease = info.NextLevelsDMGDiff(m_levelsToBuy);
            }

            string multString = m_levelsToBuy > 1 || MultiplyIsMax ? " X " + m_levelsToBuy : string.Empty;
            levelUpLabel.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("UPGRADE_BUTTON_LEVEL_UP") + multString;
            levelUpDescription.Text = "+ " + Utils.ShowDoubleInShortString(damageIncrease * GameVarsModel.UIMultiplier) + " "
                + Singleton<LocalizationModel>.Instance.GetLocalizedString("DAMAGE_SHORT");
            upgradeCost.Text = Utils.ShowDoubleInShortString(m_cost * GameVarsModel.UIMultiplier);

            RefreshButtonAnimation();
        }

        /// <summary>
        /// The buy button is pressable while the gold pays the price.
        /// </summary>
        public void RefreshButtonAnimation()
        {
            bool canBuy = Singleton<PlayerModel>.Instance.Gold >= m_cost;
            if (canBuy == m_canBuy && Button.interactable == canBuy)
                return;

            m_canBuy = canBuy;
            animator.SetTrigger(canBuy ? "Normal" : "Disabled");
            Button.interactable = canBuy;
        }

        public void UpdateGoldAndCheck(double gold)
        {
            // With max the levels bought depend on the gold.
            if (MultiplyIsMax)
            {
                RefreshButtonPriceFactored();
            }
            else
            {
                RefreshButtonAnimation();
            }
        }

        public void ShowNewIcon(bool show)
        {
            if (show == IsShowingNewIcon)
                return;

            IsShowingNewIcon = show;
            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerLvlAlert(NewIcon, show);
        }

        /// <summary>
        /// Called by the buy button.
        /// </summary>
        public void HandleLevelUpButton()
        {
            animator.SetTrigger("Pressed");

            if (!Singleton<PlayerModel>.Instance.UpgradePlayer(m_levelsToBuy))
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
                return;
            }

            SoundModel.Instance.Play(SoundEnum.LevelUp);
            RefreshButtonPriceFactored();
            PlayerMainPanel.Instance.CheckFTUEWithFirstSkill();
        }

        #endregion
    }
}
