using CodeStage.AntiCheat.ObscuredTypes;

namespace Telvano.TapHero
{
    /// <summary>
    /// A skill: the passive skills of the allies (title data PassiveSkills) and, through ActiveSkillInfo, the active ones.
    /// </summary>
    public class SkillInfo
    {
        #region Properties

        public ObscuredInt SkillID { get; protected set; }
        public HeroID OwnerID { get; protected set; }
        public string Name { get; protected set; }
        public int IconID { get; protected set; }
        public BonusType BonusType { get; protected set; }
        public ObscuredInt RequiredLevel { get; protected set; }
        public ObscuredInt SkillLevel { get; protected set; }
        public ObscuredBool IsUnlocked { get; protected set; }

        /// <summary>
        /// Active skills are used by the player and run on timers (ActiveSkillInfo).
        /// </summary>
        public bool IsActive { get; protected set; }

        /// <summary>
        /// A global skill boosts a player stat; a local one (ThisHeroDamage) boosts only its owner.
        /// </summary>
        public bool IsGlobal { get; protected set; }

        protected ObscuredFloat m_magnitude;

        #endregion

        #region Initialization

        public SkillInfo(int skillID, HeroID ownerID, string name, int iconID, BonusType bonusType, float magnitude, int requiredLevel)
        {
            SkillID = skillID;
            OwnerID = ownerID;
            Name = name;
            IconID = iconID;
            BonusType = bonusType;
            m_magnitude = magnitude;
            RequiredLevel = requiredLevel;
            SkillLevel = 0;
            IsUnlocked = false;
            IsActive = false;
            IsGlobal = bonusType != BonusType.ThisHeroDamage;
        }

        #endregion

        #region State

        public void UnlockSkill()
        {
            IsUnlocked = true;
            if (SkillLevel < 1)
                SkillLevel = 1;
        }

        public void LockSkill()
        {
            IsUnlocked = false;
            SkillLevel = 0;
        }

        /// <summary>
        /// Restores the saved level (0 is locked).
        /// </summary>
        public void LoadSave(int level)
        {
            SkillLevel = level;
            IsUnlocked = level > 0;
        }

        #endregion

        #region Values and texts

        public virtual float GetMagnitude()
        {
            return m_magnitude;
        }

        public string GetLocalizedName()
        {
            LocalizationModel localization = LocalizationModel.Instance;
            return localization.LocalizedStringExists(Name) ? localization.GetLocalizedString(Name) : Name;
        }

        /// <summary>
        /// The description, with {0} standing for the magnitude in percent.
        /// </summary>
        public string GetDescription()
        {
            string description = LocalizationModel.Instance.GetLocalizedString(Name + "_DESCRIPTION");
            return string.Format(description, System.Math.Round(GetMagnitude() * 100f, 2));
        }

        public string GetAnalyticsName()
        {
            return LocalizationModel.Instance.GetLocalizedStringForAnalytics(Name);
        }

        public override string ToString()
        {
            return "Skill " + SkillID + " (" + Name + ", " + OwnerID + ", " + BonusType + " " + GetMagnitude() + ", level " + SkillLevel + ")";
        }

        #endregion
    }
}
