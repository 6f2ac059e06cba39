/*
 * Holds the player's tap state: level, name, skill IDs, upgrade cost parameters, critical stats
 * and cached damage figures, with most numbers kept in obscured anti-cheat types. UpgradePlayer
 * raises the level, records the achievement metric and fires the level-up delegate, then
 * UpdatePlayerStats recomputes damage and the next upgrade cost. Upgrade cost follows two curves:
 * below a threshold level each level is priced on its own, and past it a geometric series is
 * summed in closed form. GetNumLevelsToUnlockByGivenGoldAmount inverts that split. All formulas
 * read bonuses from the PlayerModel singleton, so cached values stay stale until UpdatePlayerStats
 * runs again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

namespace Telvano.TapHero
{
    public class PlayerInfo
    {
        public HeroID HeroID { get; private set; }
        public int IntID { get; private set; }
        public string Name { get; private set; }

        public ObscuredDouble CostMultiplier { get; private set; }
        public ObscuredDouble PurchaseCost { get; private set; }

        public ObscuredDouble NextLevelDMGDiff { get; private set; }
        public ObscuredDouble Next10LevelDMGDiff { get; private set; }
        public ObscuredDouble Next100LevelDMGDiff { get; private set; }
        public ObscuredDouble NextUpgradeCost { get; private set; }

        public ObscuredDouble CriticalDamageMultiplier { get; private set; }
        public ObscuredDouble CriticalChance { get; private set; }

        public double CurrentDamage { get; private set; }
        public ObscuredInt PlayerLevel { get; private set; }

        #region Vars
        public List<int> HeroSkills;
        #endregion

        #region Funcs
        #region Constructor
        /// <summary>
        /// The level starts at 0, and the derived damage, cost and critical properties keep their
        /// defaults until UpdatePlayerStats and the Update methods for critical stats are called.
        /// </summary>
        public PlayerInfo(HeroID heroID, int intID, string name, double costMultiplier, double attackDamage, double purchaseCost)
        {
            HeroSkills = new List<int>();
            HeroID = heroID;
            IntID = intID;
            Name = name;
            CostMultiplier = costMultiplier;
            PurchaseCost = purchaseCost;

            PlayerLevel = 0;
        }
        #endregion
        #region Setter
        /// <summary>
        /// Replaces only the two cost parameters; the level, name and skill list are kept.
        /// </summary>
        public void SetPlayerInfoWithGameVars(double costMultiplier, double attackDamage, double purchaseCost)
        {
            CostMultiplier = costMultiplier;
            PurchaseCost = purchaseCost;
        }

        public void AssignPlayerSkill(SkillInfo skill)
        {
            // IDs are appended without a check, so the same skill can appear twice.
            HeroSkills.Add(skill.SkillID);
        }

        /// <summary>
        /// Sets the level directly, without metrics, delegates or a stat recompute, so
        /// UpdatePlayerStats must follow before CurrentDamage and NextUpgradeCost match the new
        /// level.
        /// </summary>
        public void LoadPlayerFromSave(int iLevel)
        {
            PlayerLevel = iLevel;
        }

        public void UpdatePlayerName(string playerName)
        {
            Name = playerName;
        }

        public void UpgradePlayer(int quantity = 1)
        {
            // The quantity is added as given; zero or a negative value is not rejected.
            PlayerLevel += quantity;
            AchievementsModel.AddAchieveMetric(Metrics.HeroLevelUp, quantity);

            // Level-up listeners run before UpdatePlayerStats, so they still see the damage and
            // cost of the old level.
            if (GameController.PlayerLevelUpgradedDelegate != null)
                GameController.PlayerLevelUpgradedDelegate();

            UpdatePlayerStats();
        }
        #endregion

        #region Utils
        public double GetUpgradeCostByLevel(int level)
        {
            double levelPow = Math.Pow(GameVarsModel.PlayerUpgradeBase, level);
            double bonus = 1.0 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost);
            // The multiplier grows as InitialPlayerCostOffset + level until it is capped at
            // TapCostSlowDownLevel. With an offset of 5 and a cap of 20, level 3 uses 8, and level
            // 30 uses 20.
            return Math.Ceiling(Math.Min(GameVarsModel.TapCostSlowDownLevel, GameVarsModel.InitialPlayerCostOffset + level) * levelPow * bonus);
        }

        public int LevelTo2ndCurveUpgradeCost()
        {
            // This is the first level at which offset + level reaches the cap, where the second
            // curve begins.
            return GameVarsModel.TapCostSlowDownLevel - GameVarsModel.InitialPlayerCostOffset;
        }

        public double GetUpgradeCostByMultiLevels(int iStartLevel, int iLevels)
        {
            double cost = 0.0;
            // The threshold depends only on game variables, so reading it through the singleton's
            // PlayerInfo gives the same value as this instance.
            int secondCurveLevel = Singleton<PlayerModel>.Instance.PlayerInfo.LevelTo2ndCurveUpgradeCost();
            int iCurLevel = iStartLevel;
            if (iStartLevel < secondCurveLevel)
            {
                bool iReachedLimit = false;
                // Prices each level below the threshold on its own, and iCurLevel ends at the
                // first level left unpriced.
                for (int i = iStartLevel; i < iLevels + iStartLevel && !iReachedLimit; i++)
                {
                    if(i < secondCurveLevel)
                    {
                        cost += GetUpgradeCostByLevel(i);
                        iCurLevel++;
                    }
                    else
                    {
                        iReachedLimit = true;
                    }
                }

                // Leaves the count of levels still to price. Starting at 10 and buying 10 with a
                // threshold of 15 prices levels 10 to 14, sets iCurLevel to 15 and leaves 5.
                iLevels = iStartLevel + iLevels - iCurLevel;
            }

            if(iLevels > 0)
            {
                double currentLevelPowTimes = Math.Pow(GameVarsModel.PlayerUpgradeBase, iCurLevel);
                // Closed-form sum of base^0 through base^(n-1), so the product below equals the
                // cap times base^k summed over the remaining levels. It needs PlayerUpgradeBase
                // not equal to 1, and the single Ceiling rounds the total once rather than per
                // level.
                double levelPow = (Math.Pow(GameVarsModel.PlayerUpgradeBase, iLevels) - 1) / (GameVarsModel.PlayerUpgradeBase - 1);
                double bonus = 1.0 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost);
                cost += Math.Ceiling(GameVarsModel.TapCostSlowDownLevel * currentLevelPowTimes * levelPow * bonus);
            }

            return cost;
        }

        public double GetUpgradeCostByMultiLevels(int iLevels)
        {
            return GetUpgradeCostByMultiLevels(PlayerLevel, iLevels);
        }

        public int GetNumLevelsToUnlockByGivenGoldAmount(int iStartLevel, double iGold)
        {
            // Below the second cost curve each level is priced on its own, as GetUpgradeCostByMultiLevels does
            int firstCurveLevels = 0;
            int secondCurveLevel = LevelTo2ndCurveUpgradeCost();
            // Pays level by level while below the threshold. iStartLevel advances, so afterwards
            // it is the first second-curve level.
            for (; iStartLevel < secondCurveLevel; iStartLevel++, firstCurveLevels++)
            {
                double levelCost = GetUpgradeCostByLevel(iStartLevel);
                if (iGold < levelCost)
                    return firstCurveLevels;
                iGold -= levelCost;
            }

            double bonus = 1.0 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost);
            // Solves the series sum above for n and truncates it to whole levels. With base 2,
            // bonus factor 1, a cap of 1 and base^start of 1, 7 gold gives log2(8) = 3 levels,
            // costing 1 + 2 + 4.
            int numOfLevels = firstCurveLevels + (int)(Math.Log(iGold * (GameVarsModel.PlayerUpgradeBase - 1) / (bonus * GameVarsModel.TapCostSlowDownLevel * Math.Pow(GameVarsModel.PlayerUpgradeBase, iStartLevel)) + 1) / Math.Log(GameVarsModel.PlayerUpgradeBase));
            return numOfLevels;
        }

        public int GetNumLevelsToUnlockByGivenGoldAmount(double iGold)
        {
            return GetNumLevelsToUnlockByGivenGoldAmount(PlayerLevel, iGold);
        }
        #endregion

        #region Getter/Update
        private double GetAttackDamageByLevel(int iLevel)
        {
            // Level 0 gives a base of 0, so only the DPS term or the floor below keeps damage
            // positive.
            double baseDamage = iLevel * Math.Pow(GameVarsModel.TapDamageBase, iLevel);
            double passiveDamageBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.TapDamagePassive);
            double allDamageBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllDamage);
            // Divides the active attack speed factor out of the total hero DPS before taking the
            // TapDamageFromDPS share.
            double dpsDamageBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.TapDamageFromDPS) * (Singleton<HeroesModel>.Instance.CurrentAllHeroDPS / (1.0 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.HeroAttackSpeedActive)));
            double activeDamageBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.TapDamageActive);
            double allDamageCustomizationBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllDamageCustomization);
            double gizmoTapBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.TapDamageGizmo);

            double gizmoDamageBonus = Singleton<GizmoModel>.Instance.GizmoDamageBonus;

            // The DPS share is added after the AllDamage multiplier but before the passive,
            // active, gizmo and customization multipliers.
            double currentDamage = (baseDamage * (1.0 + allDamageBonus) + dpsDamageBonus) * (1.0 + passiveDamageBonus) * (1.0 + activeDamageBonus) * (1.0 + gizmoDamageBonus) * (1.0 + gizmoTapBonus) * (1.0 + allDamageCustomizationBonus);

            // Damage never drops below 1.
            if (currentDamage <= 1.0)
                currentDamage = 1.0;

            return currentDamage;
        }

        public void UpdateCriticalDamageMultiplier()
        {
            double gizmoCritBonus = 1.0 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.CritDamageGizmo);
            // The passive bonus adds to the base multiplier, and the gizmo bonus scales the sum.
            CriticalDamageMultiplier = (GameVarsModel.CriticalDamageBaseMultiplier + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.CritDamagePassive)) * gizmoCritBonus;
        }

        public void UpdateCriticalChance()
        {
            // Additive with no upper clamp, so bonuses can push the value past 1.
            CriticalChance = GameVarsModel.CriticalHitChanceBase + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.CritChance);
        }

        /// <summary>
        /// Passing false skips the stats delegate, so callers can batch several recomputes.
        /// </summary>
        public void UpdatePlayerStats(bool callDelegate = true)
        {
            CurrentDamage = GetAttackDamageByLevel(PlayerLevel);
            NextLevelDMGDiff = GetAttackDamageByLevel(PlayerLevel + 1) - CurrentDamage;
            Next10LevelDMGDiff = GetAttackDamageByLevel(PlayerLevel + 10) - CurrentDamage;
            Next100LevelDMGDiff = GetAttackDamageByLevel(PlayerLevel + 100) - CurrentDamage;

            // Prices the step from the current level to the next one.
            NextUpgradeCost = GetUpgradeCostByLevel(PlayerLevel);

            if (callDelegate && GameController.PlayerStatsUpdatedDelegate != null)
                GameController.PlayerStatsUpdatedDelegate();
        }
        #endregion

        public double NextLevelsDMGDiff(int levels)
        {
            // Uses the cached CurrentDamage, so it is only accurate after UpdatePlayerStats has
            // run for the current level and bonuses.
            return GetAttackDamageByLevel(PlayerLevel + levels) - CurrentDamage;
        }


        #endregion

        #region Override
        public override string ToString()
        {
            double debugG = Singleton<PlayerModel>.Instance.Gold;

            return "DEBUG PLAYERINFO";
        }
        #endregion
    }
}
