/*
 * Holds the game's tuning constants as static fields and fills them from the server config when it
 * arrives. Awake subscribes InitializeGameVars to PlayfabValues.OnConfigLoadedCallback. That
 * method parses TapHeroValues.GameVars as a map from name to number, writes each entry into the
 * matching public field or property by reflection, then passes three of the results to the
 * player's base info. A separate handler moves the mail password into an ObscuredString once the
 * game has loaded.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using UnityEngine;
using System.Reflection;

namespace Telvano.TapHero
{
public class GameVarsModel : Singleton<GameVarsModel>
{
    public static float TapDamageBase;
    public static int InitialPlayerCostOffset;
    public static float HeroUpgradeBase;
    public static float CriticalDamageBaseMultiplier;
    public static float CriticalHitChanceBase;
    public static int TapCostSlowDownLevel;
    public static float PlayerUpgradeBase;
    public static float MonsterHPBase1;
    public static float MonsterHPBase2;
    public static float MonsterHPMultiplier;
    public static float MonsterHPLevelOff;
    public static float MonsterGoldMultiplier;
    public static float MonsterGoldSlope;
    public static float NoMoreMonsterGoldSlope;
    public static int NumberOfMonstersInWave;
    public static int FirstStageToShowFragment;
    public static int StageNumToShowTreasureBox;
    public static float PinhataChance;
    public static float PinhataGoldMultiplier;
    public static ObscuredInt GetMaxStage;
    /// <summary>
    /// Writes land in GetMaxStage; the getter's int type is what InitializeGameVars uses to choose
    /// what to convert the config number into.
    /// </summary>
    public static int MaxStage { get { return 0; } set
        {
            GetMaxStage = value;
        }
    }
    
    public static ObscuredInt GetMaxDiamonds;
    public static int MaxDiamonds
    {
        get { return 0;}
        set
        {
            GetMaxDiamonds = value;
        }
    }

    public static ObscuredDouble GetMaxFragments;
    public static double MaxFragments
    {
        get { return 0;}
        set
        {
            GetMaxFragments = value;
        }
    }
    public static float BossGoldMultiplier;
    public static float ActiveSkillCostMultiplier;
    public static float PassiveSkillCostMultiplier;
    public static float SkillResetCostMultiplier;

    public static int AllyEvolveLevel;
    public static float EvolveCostMultiplier;

    public static float LevelIneffiency;
    public static float HeroInefficiency;
    public static float DMGScaleDown;
    public static float HeroInefficiencySlowDown;

    public static float WeaponUpgradeBonusDamage;

    public static float GizmoCostBase;
    public static float GizmoRefundPowerBase;
    public static float GizmoRefundLogBase;
    public static float GizmoRefundCostBaseScale;
    public static float MinimumRefundCost;
    public static int UnlockGraduationLevel;
    public static int PowerHoldingHitCount;
    public static int BonusCashStorkFund;

    public static float MonsterDeathAnimationTime;
    public static float MinFlyingRewardsSeconds;
    public static float MaxFlyingRewardsSeconds;
    public static int MinStageForFlyingRewards;
    public static float ChanceToSpawnFlyingReward;
    public static float BonusChancePerFlyingRewardFail;

    public static float UIMultiplier;

    public static ObscuredString MailPassword;

    #region INITIALIZATION

    private void Awake()
    {
        m_instance = this;
        
        PlayfabValues.OnConfigLoadedCallback += InitializeGameVars;
        GameController.GameLoadedDelegate += GameLoadedHandler;
    }

    /// <summary>
    /// Removes both handlers so the static events stop calling into this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        PlayfabValues.OnConfigLoadedCallback -= InitializeGameVars;
        GameController.GameLoadedDelegate -= GameLoadedHandler;
    }

    private void InitializeGameVars()
    {
        UIMultiplier = 1.0f;
        
        fsData data = fsJsonParser.Parse(TapHeroValues.GameVars);
        fsSerializer serializer = new fsSerializer();
        Dictionary<string,double> gameVars = null; 
        serializer.TryDeserialize(data, ref gameVars).AssertSuccessWithoutWarnings();
        
        // Keys with no public field or property of that name are skipped. The current value's
        // runtime type picks the target: a float field turns 1.5 into 1.5f. The MaxDiamonds
        // property's getter returns int 0, so 5000.0 becomes 5000 and its setter stores it in
        // GetMaxDiamonds. Conversion to an integer rounds halves to even, so 2.5 becomes 2.
        foreach (var item in gameVars)
        {
            if (GetType().GetField(item.Key) != null)
            {
                Type t = GetType().GetField(item.Key).GetValue(this).GetType();

                GetType().GetField(item.Key).SetValue(this, Convert.ChangeType(item.Value, t));
            }
            else if (GetType().GetProperty(item.Key) != null)
            {
                Type t = GetType().GetProperty(item.Key).GetValue(this, null).GetType();

                GetType().GetProperty(item.Key).SetValue(this, Convert.ChangeType(item.Value, t), null);
            }
        }
        
        // Runs after the loop, so PlayerInfoNormal receives the values just loaded.
        PlayerModel.Instance.PlayerInfoNormal.SetPlayerInfoWithGameVars(InitialPlayerCostOffset, TapDamageBase, HeroUpgradeBase);
    }
    
    #endregion

    #region HANDLERS

    /// <summary>
    /// Runs on every GameLoadedDelegate call; the source string in TapHeroValues is blanked after
    /// it is copied.
    /// </summary>
    void GameLoadedHandler()
    {
        MailPassword = TapHeroValues.MailPassword;
        TapHeroValues.MailPassword = String.Empty;
    }

    #endregion
}
}
