namespace Telvano.TapHero
{
    #region Stats

    /// <summary>
    /// Every stat a skill, gizmo, equipment or perk can boost. Title data names them as strings.
    /// </summary>
    public enum BonusType
    {
        None,
        // Damage
        ThisHeroDamage,
        AllDamage,
        AllDamageCustomization,
        AllDamageGizmo,
        AllBossDamage,
        GizmoDamageBoost,
        TapDamagePassive,
        TapDamageFromDPS,
        TapDamageGizmo,
        TapDamageActive,
        CritChance,
        CritDamagePassive,
        CritDamageGizmo,
        HeroAttackSpeedActive,
        BurstDamage,
        ConstantDamage,
        HoldButtonDamage,
        InstaKill,
        // Gold and progress
        GoldAll,
        GoldBoss,
        GoldMinion,
        GoldTap,
        GoldDrop,
        Gold10xChance,
        GoldPinhataPassive,
        GoldPinhataGizmo,
        PinhataChance,
        BossLife,
        BossTime,
        MonstersRequiredToAdvance,
        AllUpgradeCost,
        GraduationFragment,
        // Active skills cooldowns and durations
        SkillConstantDamageCD,
        SkillCriticalChanceBoostCD,
        SkillHeroesAttackSpeedIncreaseCD,
        SkillTapGoldCD,
        SkillTapDamageIncreaseCD,
        SkillBurstDamageCD,
        SkillConstantDamageDuration,
        SkillCriticalChanceBoostDuration,
        SkillHeroesAttackSpeedIncreaseDuration,
        SKillTapGoldDuration,
        SkillTapDamageIncreaseDuration
    }

    /// <summary>
    /// Achievement metrics. AchievementsModel keeps one count per value (indexed by the int value)
    /// and the title data gives each metric its Order, which is this value.
    /// </summary>
    public enum Metrics
    {
        Kills,
        Gold,
        Allies,
        AlliesDPS,
        BossKills,
        Hits,
        AlliesLevel,
        Rewards,
        ActiveSkills,
        Equipment,
        Graduations,
        Gizmos,
        Stage,
        Fragments,
        CriticalHits,
        HeroLevelUp,
        Pinatas,
        BurningPunches
    }

    #endregion

    #region Characters

    /// <summary>
    /// The player (0) and the allies (1..33): HeroInstances and the balance tool index by the int value.
    /// </summary>
    public enum HeroID
    {
        Player,
        Hero1, Hero2, Hero3, Hero4, Hero5, Hero6, Hero7, Hero8, Hero9, Hero10,
        Hero11, Hero12, Hero13, Hero14, Hero15, Hero16, Hero17, Hero18, Hero19, Hero20,
        Hero21, Hero22, Hero23, Hero24, Hero25, Hero26, Hero27, Hero28, Hero29, Hero30,
        Hero31, Hero32, Hero33
    }

    /// <summary>
    /// The squads the allies stand in on stage (StageController places them by squad).
    /// </summary>
    public enum SquadID
    {
        FreeAgents,
        ModerateFour,
        Doorkeepers,
        XDudes
    }

    /// <summary>
    /// One weapon per ally.
    /// </summary>
    public enum AllyWeaponID
    {
        Weapon1, Weapon2, Weapon3, Weapon4, Weapon5, Weapon6, Weapon7, Weapon8, Weapon9, Weapon10,
        Weapon11, Weapon12, Weapon13, Weapon14, Weapon15, Weapon16, Weapon17, Weapon18, Weapon19, Weapon20,
        Weapon21, Weapon22, Weapon23, Weapon24, Weapon25, Weapon26, Weapon27, Weapon28, Weapon29, Weapon30,
        Weapon31, Weapon32, Weapon33
    }

    #endregion

    #region Skills

    /// <summary>
    /// Skill ids are plain ints (SkillModel keys its dictionary by int). The first of the player's six active skills.
    /// </summary>
    public static class SkillID
    {
        public const int TapDamageBoost = ActiveSkillID.TapDamage;
    }

    /// <summary>
    /// Ids of the active skills (the same ints as the title data's ActiveSkills SkillID).
    /// The player's six skills run from Click to AllSkills - 1; FingerOfGod is the perk skill right after them.
    /// </summary>
    public static class ActiveSkillID
    {
        public const int Click = 1001;
        public const int TapDamage = 1001;
        public const int FaithBlessing = 1002;
        public const int RageCrown = 1003;
        public const int GoldenClick = 1004;
        public const int TitansLegacy = 1005;
        public const int DeadlyStrike = 1006;
        public const int AllSkills = 1007;
        public const int FingerOfGod = 1007;
        public const int FingerOfGodTimer = 1008;
    }

    #endregion

    #region Items

    public enum GizmoID
    {
        Gizmo1, Gizmo2, Gizmo3, Gizmo4, Gizmo5, Gizmo6, Gizmo7, Gizmo8,
        Gizmo9, Gizmo10, Gizmo11, Gizmo12, Gizmo13, Gizmo14, Gizmo15, Gizmo16
    }

    /// <summary>
    /// Perks bought with diamonds and rewards given by videos and flying rewards.
    /// </summary>
    public enum PowerUpID
    {
        StorkFund,
        InstaKill,
        FingerOfGod,
        GuardianShield,
        RewardDiamond,
        RewardExtraDiamond,
        RewardFingerOfGod,
        RewardGoldMonster,
        FTUEReward
    }

    /// <summary>
    /// Equipment slots, in the order the saved customization strings keep them (6 slots).
    /// </summary>
    public enum EquipmentGroupID
    {
        Head,
        Cape,
        Suit,
        Weapon,
        Trail,
        Aura
    }

    public enum EquipmentCostumeID
    {
        None,
        Student,
        Knight,
        Ninja,
        Pirate
    }

    public enum EquipmentHeadID
    {
        Default, Cap, Helmet, Bandana, Crown, Hood, Tricorn
    }

    public enum EquipmentSuitID
    {
        Default, Uniform, Armor, Gi, Coat, Robe
    }

    public enum EquipmentWeaponID
    {
        Default, Ruler, Sword, Katana, Cutlass, Staff
    }

    public enum EquipmentTrailID
    {
        Default, Sparks, Fire, Ice, Stars, Rainbow
    }

    public enum EquipmentUnlockType
    {
        None,
        Level,
        Stage,
        Graduation,
        Diamonds
    }

    #endregion

    #region Stages and enemies

    public enum ThemeID
    {
        None,
        Forest,
        Desert,
        Snow,
        Volcano,
        Castle
    }

    public enum StageSwitchAnimation
    {
        Enter,
        Exit
    }

    public enum EnemyType
    {
        Normal,
        Boss,
        Pinhata
    }

    public enum EnemyAnimations
    {
        Hit
    }

    #endregion

    #region Shop

    public enum IAPItem
    {
        _150Diamonds,
        _500Diamonds
    }

    public enum IAPItemType
    {
        Diamond
    }

    #endregion
}
