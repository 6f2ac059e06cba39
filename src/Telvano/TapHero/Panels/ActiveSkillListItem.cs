using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The row of one of the player's active skills: unlocks it once the hero reaches its level, then levels it up, with gold.
    /// </summary>
    public class ActiveSkillListItem : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        public Image skillIcon;
        public MeshText skillName;
        public MeshText skillLevel;
        public MeshText skillDescription;
        public MeshText upgradeCost;
        public MeshText levelUpLabel;
        public Animator animator;
        public Button Button;
        public GameObject NewIcon;

        #endregion

        #region PUBLIC_PROPERTIES

        public int SkillID { get; private set; }

        #endregion

        #region PRIVATE_FIELDS

        private bool m_NewIconState;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            m_NewIconState = false;
            Singleton<UIAlertPlayerPanel>.Instance.SetSkillAlert(NewIcon, false);
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= RefreshListItem;
        }

        #endregion

        #region PUBLIC_METHODS

        public void InitializeListItem(int skillID)
        {
            SkillID = skillID;
            skillIcon.sprite = Singleton<IconsCache>.Instance.PlayerBoy.SkillIcon[Skill.GetIconID()];

            LocalizationModel.LanguageChangedDelegate -= RefreshListItem;
            LocalizationModel.LanguageChangedDelegate += RefreshListItem;

            RefreshListItem();
        }

        public void RefreshListItem()
        {
            ActiveSkillInfo skill = Skill;
            LocalizationModel lm = Singleton<LocalizationModel>.Instance;

            skillName.Text = skill.GetLocalizedName();
            skillLevel.Text = lm.GetLocalizedString("LEVEL") + " " + skill.SkillLevel;
            skillDescription.Text = skill.GetDescription();
            upgradeCost.Text = Utils.ShowDoubleInShortString(skill.GetNextUpgradeCost() * GameVarsModel.UIMultiplier);

            if (!HasRequiredLevel)
            {
                levelUpLabel.Text = string.Format(lm.GetLocalizedString("UNLOCK_AT_LEVEL"), (int)skill.RequiredLevel);
            }
            else if (skill.IsUnlocked)
            {
                levelUpLabel.Text = lm.GetLocalizedString("UPGRADE_BUTTON_LEVEL_UP");
            }
            else
            {
                levelUpLabel.Text = lm.GetLocalizedString("UPGRADE_BUTTON_UNLOCK_SKILL");
            }

            RefreshButtonAnimation();
        }

        /// <summary>
        /// The button is pressable once the hero has the skill's level and the gold pays the price;
        /// a skill that can be unlocked shows the new icon.
        /// </summary>
        public void RefreshButtonAnimation()
        {
            ActiveSkillInfo skill = Skill;
            bool canBuy = HasRequiredLevel && Singleton<PlayerModel>.Instance.Gold >= skill.GetNextUpgradeCost();

            animator.SetTrigger(canBuy ? (skill.IsUnlocked ? "Normal" : "NormalSpecial") : "Disabled");
            Button.interactable = canBuy;

            ShowNewIcon(canBuy && !skill.IsUnlocked);
        }

        /// <summary>
        /// Called by the buy button.
        /// </summary>
        public void HandleLevelUpButton()
        {
            animator.SetTrigger("Pressed");

            ActiveSkillInfo skill = Skill;
            if (!HasRequiredLevel || !Singleton<PlayerModel>.Instance.SpendGold(skill.GetNextUpgradeCost(), "UpgradeSkill"))
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
                return;
            }

            skill.UpgradeSkill();
            SoundModel.Instance.Play(SoundEnum.LevelUp);
            RefreshListItem();
        }

        /// <summary>
        /// Called by the row's body: the skill's details.
        /// </summary>
        public void ItemBodyPressed()
        {
            Singleton<ModalPanelModel>.Instance.CreateActiveSkillModalPanel(SkillID);
        }

        #endregion

        #region PRIVATE_METHODS

        private ActiveSkillInfo Skill
        {
            get { return (ActiveSkillInfo)Singleton<SkillModel>.Instance.AllSkillInfo[SkillID]; }
        }

        private bool HasRequiredLevel
        {
            get { return Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel >= Skill.RequiredLevel; }
        }

        private void ShowNewIcon(bool show)
        {
            if (show == m_NewIconState)
                return;

            m_NewIconState = show;
            Singleton<UIAlertPlayerPanel>.Instance.SetSkillAlert(NewIcon, show);
        }

        #endregion
    }
}
