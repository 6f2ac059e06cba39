/*
 * Models one ally hero's progression: level, evolution, death and respawn, weapon upgrades and
 * passive skills. It also holds the economy math that turns GameVarsModel constants and
 * PlayerModel stat bonuses into upgrade costs and DPS. Calls that change the level or weapons
 * recompute cached stats through UpdateHeroStats, which notifies
 * GameController.HeroStatsUpdatedDelegate. UpdateNextToBeBoughtSkill picks the next purchasable
 * passive skill from HeroSkills, and skill state changes come back in through
 * HandleSkillStateChanged. Costs follow a geometric series in HeroUpgradeBase, so multi-level
 * prices and affordable level counts use closed forms instead of loops.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class HeroInfo
    {
        /// <summary>
        /// Skill IDs in assignment order. UpdateNextToBeBoughtSkill offers the first eligible
        /// locked one, so this order is the purchase order.
        /// </summary>
        public List<int> HeroSkills = new List<int>();

        public HeroID HeroID { get; private set; }
        public int HeroSpriteID { get; private set; }
        public SquadID SquadID { get; private set; }
        public string Name { get; private set; }
        public ObscuredDouble CostMultiplier { get; private set; }
        public ObscuredDouble AttackDamage { get; private set; }
        public ObscuredDouble AttackTime { get; private set; }
        public ObscuredInt HeroLevel { get; private set; }
        public ObscuredBool IsDead { get; private set; }
        public DateTime RespawnTime { get; private set; }
        public ObscuredInt WeaponUpgradeAmount { get; private set; }
        /// <summary>
        /// Base price from the constructor; every level-upgrade and passive-skill price scales from
        /// it.
        /// </summary>
        private ObscuredDouble m_purchaseCost;

        /// <summary>
        /// CurrentDPS and the other cached values through Next100LevelDPSDiff are refreshed by
        /// UpdateHeroStats and stay unchanged until it runs again after a level or bonus change.
        /// </summary>
        public ObscuredDouble CurrentDPS;
        public ObscuredDouble CurrentDamage;
        public ObscuredDouble CurrentCoolDown;
        public ObscuredDouble NextUpgradeCost;
        public ObscuredDouble NextLevelDPSDiff;
        public ObscuredDouble Next10LevelDPSDiff;
        public ObscuredDouble Next100LevelDPSDiff;
        public SkillInfo NextToBeBoughtSkill;
        public ObscuredDouble NextToBeBoughtSkillCost;
        public double DeadDPSDebuff { get; private set; }
        public double DeadTapDebuff { get; private set; }

        /// <summary>
        /// Sum of the magnitudes of unlocked ThisHeroDamage skills. It is rebuilt by
        /// UpdateCurrentPassiveThisHeroDamage and added into the damage bonus in GetDPSByLevel.
        /// </summary>
        private ObscuredDouble m_currentPassiveThisHeroDamage;

        public HeroInfo(HeroID heroID, int spriteID, SquadID squadID, string name, double costMultiplier, double attackDamage, double attackTime, double purchaseCost)
        {
            HeroID = heroID;
            SquadID = squadID;
            HeroSpriteID = spriteID;
            Name = name;
            CostMultiplier = costMultiplier;
            AttackDamage = attackDamage;
            AttackTime = attackTime;
            m_purchaseCost = purchaseCost;
            // Level 0 means locked, since IsUnlocked tests HeroLevel > 0.
            HeroLevel = 0;
            IsDead = false;
            RespawnTime = DateTime.MinValue;
            NextToBeBoughtSkill = null;
            WeaponUpgradeAmount = 0;
        }

        public void AssignHeroSkill(SkillInfo skill)
        {
            HeroSkills.Add(skill.SkillID);
        }

        /// <summary>
        /// Sets the level only; cached stats and the next skill stay as they were until
        /// UpdateHeroStats and UpdateNextToBeBoughtSkill run.
        /// </summary>
        public void LoadHeroFromSave(int iLevel)
        {
            HeroLevel = iLevel;
        }

        public void LoadWeaponUpgradeLevel(int upgradeAmount)
        {
            WeaponUpgradeAmount = upgradeAmount;
        }

        public void UnlockHero()
        {
            HeroLevel = 1;
            UpdateNextToBeBoughtSkill();
            UpdateHeroStats();
            Singleton<HeroesModel>.Instance.UnlockedHeroes++;
        }

        public bool UpgradeHero(int levels = 1)
        {
            // Heroes at level 0 are refused here and must go through UnlockHero first.
            if (!IsUnlocked())
                return false;
            // Evolution triggers when the new level reaches AllyEvolveLevel. Stats are not
            // refreshed inside EvolveHero because UpdateHeroStats runs below after the level is
            // raised. With an AllyEvolveLevel of 1000, going from 995 up 5 levels evolves.
            if (!IsEvolved() && HeroLevel + levels >= GameVarsModel.AllyEvolveLevel)
                EvolveHero(false);
            HeroLevel += levels;
            UpdateNextToBeBoughtSkill();
            UpdateHeroStats();
            return true;
        }

        public int GetLevelsToEvolve()
        {
            // Counts the levels left before AllyEvolveLevel - 1, the level from which
            // GetHeroBaseCost applies the evolve multiplier. For example, AllyEvolveLevel 1000 at
            // level 990 gives 1000 - 1 - 990 = 9.
            return GameVarsModel.AllyEvolveLevel - 1 - HeroLevel;
        }

        /// <summary>
        /// Locks every skill in HeroSkills through SkillModel. Afterwards UpdateNextToBeBoughtSkill
        /// offers them again at required levels shifted by AllyEvolveLevel - 1.
        /// </summary>
        private void EvolveHero(bool iNeedToUpdateStats = true)
        {
            foreach (int skill in HeroSkills)
                Singleton<SkillModel>.Instance.LockSkill(skill);
            if (!iNeedToUpdateStats) return;
            UpdateHeroStats();
        }

        public void ResetHero()
        {
            HeroLevel = 0;
            UpdateHeroStats();
            UpdateNextToBeBoughtSkill();
            // Also resets the scene-side hero in HeroesController, so that controller and an entry
            // for this HeroID must exist.
            HeroesController.Instance.Heroes[HeroID].ResetHero();
        }

        public void KillHero(DateTime respawnTime)
        {
            IsDead = true;
            RespawnTime = respawnTime;
        }

        public void RespawnHero()
        {
            IsDead = false;
            RespawnTime = DateTime.MinValue;
        }

        public void AddWeaponUpgrade()
        {
            WeaponUpgradeAmount++;
            UpdateHeroStats();
        }

        public double GetCoolDown()
        {
            // The attack-speed bonus divides the base attack time; a bonus of 0.5 turns an
            // AttackTime of 2 into 2 / 1.5 ≈ 1.33.
            return AttackTime / (1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.HeroAttackSpeedActive));
        }

        private double GetBaseUpgradeCostByLevel(int level)
        {
            // Price of the single step at `level`: the base cost (with the evolve multiplier from
            // AllyEvolveLevel - 1 on) times HeroUpgradeBase^level.
            return GetHeroBaseCost(level) * Math.Pow(GameVarsModel.HeroUpgradeBase, level);
        }

        public double GetUpgradeCostByLevel(int level)
        {
            // The AllUpgradeCost bonus scales the price by 1 + bonus, and the result is rounded up
            // to a whole amount.
            return Math.Ceiling(
                   GetBaseUpgradeCostByLevel(level) *
                   (1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost))
                );
        }

        public double GetUpgradeCostByMultiLevels(int iStartLevel, int iLevels)
        {
            // Closed-form geometric sum of iLevels step prices from iStartLevel: c·b^s·(b^n −
            // 1)/(b − 1). With c = 10, b = 1.1, s = 0, n = 2 that is 10·0.21/0.1 = 21 = 10 + 11.
            // The evolve multiplier is decided by the start level alone.
            return Math.Ceiling(GetHeroBaseCost(iStartLevel) *
                Math.Pow(GameVarsModel.HeroUpgradeBase, iStartLevel) *
                (Math.Pow(GameVarsModel.HeroUpgradeBase, iLevels) - 1) /
                (GameVarsModel.HeroUpgradeBase - 1) *
                (1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost))
            );
        }

        private double GetHeroBaseCost(int level = -1)
        {
            double cost = m_purchaseCost;
            // -1 is the default that stands for the current level.
            if (level == -1) level = HeroLevel;
            // From level AllyEvolveLevel - 1 upward, every price is multiplied by
            // EvolveCostMultiplier.
            if (level >= GameVarsModel.AllyEvolveLevel - 1)
                cost *= GameVarsModel.EvolveCostMultiplier;
            return cost;
        }

        public double GetUpgradeCostByMultiLevels(int iLevels)
        {
            return GetUpgradeCostByMultiLevels(HeroLevel, iLevels);
        }

        public int GetNumLevelsToUnlockByGivenGoldAmount(int iStartLevel, double iGold)
        {
            double itemMultiplier = 1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllUpgradeCost);
            // Inverts the geometric sum: n = log_b(gold·(b−1)/(m·c·b^s) + 1), truncated by the int
            // cast. With c = 10, b = 1.1, s = 0, m = 1 and 21 gold, log_1.1(1.21) = 2 levels. Zero
            // gold gives log(1) = 0 levels.
            return (int)(Math.Log(iGold * (GameVarsModel.HeroUpgradeBase - 1) /
                            (itemMultiplier * GetHeroBaseCost(iStartLevel) * Math.Pow(GameVarsModel.HeroUpgradeBase, iStartLevel)) + 1)
                        / Math.Log(GameVarsModel.HeroUpgradeBase));
        }

        public int GetNumLevelsToUnlockByGivenGoldAmount(double iGold)
        {
            return GetNumLevelsToUnlockByGivenGoldAmount(HeroLevel, iGold);
        }

        public double GetDPSByLevel(int level)
        {
            // Each bonus enters as 1 + stat. The full weapon set bonus is the exception: it is
            // used directly and falls back to 1 when it is not positive.
            double coolDownBonus = 1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.HeroAttackSpeedActive);
            double customizationBonus = 1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllDamageCustomization);
            double thisHeroDamageBonus = 1 + m_currentPassiveThisHeroDamage + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllDamage);
            double gizmoBonus = 1 + Singleton<GizmoModel>.Instance.GizmoDamageBonus;
            double activeWeaponBonus = Singleton<HeroesModel>.Instance.CurrentFullWeaponSetBonus > 0 ? Singleton<HeroesModel>.Instance.CurrentFullWeaponSetBonus : 1;
            // Weapon upgrades add linearly; 3 upgrades at a WeaponUpgradeBonusDamage of 0.1 give
            // ×1.3.
            double weaponUpgradeBonus = 1 + WeaponUpgradeAmount * GameVarsModel.WeaponUpgradeBonusDamage;
            // Previous ineffiency, levelInefficiency * heroInefficiency
            double previousLevelInefficiency = Math.Pow(GameVarsModel.LevelIneffiency, level - 1);
            // The per-hero factor is (1 − HeroInefficiency·min(id, HeroInefficiencySlowDown))^id,
            // so HeroID 0 always gets a factor of 1.
            double heroInefficiency = Math.Pow(1 - GameVarsModel.HeroInefficiency * Math.Min((int)HeroID, GameVarsModel.HeroInefficiencySlowDown), (int)HeroID);
            double previousIneffiency = previousLevelInefficiency * heroInefficiency;
            // Post evolve ineffiency
            double postLevelInefficiency = Math.Pow(GameVarsModel.LevelIneffiency, level - GameVarsModel.AllyEvolveLevel);
            double postHeroIneffiency = Math.Pow(1 - GameVarsModel.HeroInefficiency * GameVarsModel.HeroInefficiencySlowDown, (int)HeroID + 33);
            double postIneffiency = postLevelInefficiency * postHeroIneffiency;
            // The evolved branch restarts level decay at AllyEvolveLevel instead of level 1.
            double ineffiency = IsEvolved(level) ? postIneffiency : previousIneffiency;
            // Clamped to 1e-308 so deep decay near the double underflow limit cannot collapse DPS
            // to zero.
            if (ineffiency < 1e-308) ineffiency = 1e-308;
            // Before evolution, DPS is the step price at level - 1 times the geometric sum
            // (b^level − 1)/(b − 1), scaled by DMGScaleDown and inefficiency.
            double previousDPSByLevel = ineffiency * GameVarsModel.DMGScaleDown * GetBaseUpgradeCostByLevel(level - 1) * (Math.Pow(GameVarsModel.HeroUpgradeBase, level) - 1) / (GameVarsModel.HeroUpgradeBase - 1);
            // After evolution, the geometric sum counts only the levels past AllyEvolveLevel - 1.
            double postDPSByLevel = ineffiency * GameVarsModel.DMGScaleDown * GetBaseUpgradeCostByLevel(level - 1) * (Math.Pow(GameVarsModel.HeroUpgradeBase, level - (GameVarsModel.AllyEvolveLevel - 1)) - 1) / (GameVarsModel.HeroUpgradeBase - 1);
            double DPSByLevel = IsEvolved(level) ? postDPSByLevel : previousDPSByLevel;
            return DPSByLevel * thisHeroDamageBonus * gizmoBonus * customizationBonus * coolDownBonus * weaponUpgradeBonus * activeWeaponBonus;
        }

        public bool IsUnlocked()
        {
            return (HeroLevel > 0);
        }

        public bool IsEvolved()
        {
            return IsEvolved(HeroLevel);
        }

        public bool IsEvolved(int iLevel)
        {
            return (iLevel >= GameVarsModel.AllyEvolveLevel);
        }

        public void UnlockNextSkill()
        {
            if (NextToBeBoughtSkill == null)
            {
                // Reached when no locked skill has its level requirement met, or all skills are
                // already unlocked; nothing is charged.
                Debug.LogError("¡No hay más habilidades pasivas para desbloquear! (No se alcanza el nivel o todas las habilidades fueron desbloqueadas)");
                return;
            }

            // Returns quietly when gold is short. Gold is spent before UnlockSkill, using the cost
            // computed before the skill state changes.
            if (Singleton<PlayerModel>.Instance.Gold < NextToBeBoughtSkillCost) return;
            Singleton<PlayerModel>.Instance.SpendGold(NextToBeBoughtSkillCost, "UnlockPassiveSkill");
            Singleton<SkillModel>.Instance.UnlockSkill(NextToBeBoughtSkill.SkillID);
            // Recomputed right after the purchase so NextToBeBoughtSkill moves past the skill just
            // bought.
            UpdateNextToBeBoughtSkill();
            if (HeroesController.Instance != null)
                HeroesController.Instance.HandleHeroUpgrade(HeroID);
        }

        /// <summary>
        /// Rebuilds every cached stat from the current level; the 1, 10 and 100-level DPS deltas
        /// are each a separate GetDPSByLevel call. Passing false skips the HeroStatsUpdatedDelegate
        /// notification.
        /// </summary>
        public void UpdateHeroStats(bool iNeedToCallDelegate = true)
        {
            CurrentDPS = GetDPSByLevel(HeroLevel);
            NextLevelDPSDiff = GetDPSByLevel(HeroLevel + 1) - CurrentDPS;
            Next10LevelDPSDiff = GetDPSByLevel(HeroLevel + 10) - CurrentDPS;
            Next100LevelDPSDiff = GetDPSByLevel(HeroLevel + 100) - CurrentDPS;
            CurrentCoolDown = GetCoolDown();
            // Damage per hit is DPS times cooldown; 50 DPS with a cooldown of 2 gives 100.
            CurrentDamage = CurrentDPS * CurrentCoolDown;
            NextUpgradeCost = GetUpgradeCostByLevel(HeroLevel);
            if (iNeedToCallDelegate && GameController.HeroStatsUpdatedDelegate != null)
                GameController.HeroStatsUpdatedDelegate(this);
        }

        public double NextLevelsDPSDiff(int levels)
        {
            return GetDPSByLevel(HeroLevel + levels) - CurrentDPS;
        }

        public void UpdateNextToBeBoughtSkill()
        {
            NextToBeBoughtSkill = null;
            int addRequiredLevel = 0;
            // Once evolved, skill thresholds move up by AllyEvolveLevel - 1, matching the relock
            // in EvolveHero. A required level of 10 with AllyEvolveLevel 1000 becomes 1009.
            if (IsEvolved()) addRequiredLevel += GameVarsModel.AllyEvolveLevel - 1;
            foreach (int skillID in HeroSkills)
            {
                SkillInfo skill = Singleton<SkillModel>.Instance.AllSkillInfo[skillID];
                // Takes the first locked skill in HeroSkills order whose threshold is met. When
                // none qualifies, the field stays null and the cost is set to 0.
                if (skill.IsUnlocked == false && skill.RequiredLevel + addRequiredLevel <= HeroLevel)
                {
                    NextToBeBoughtSkill = skill;
                    break;
                }
            }

            if (NextToBeBoughtSkill != null)
            {
                int level = NextToBeBoughtSkill.RequiredLevel;
                if (IsEvolved()) level += GameVarsModel.AllyEvolveLevel - 1;
                // The price follows the purchase cost curve at the threshold level times
                // PassiveSkillCostMultiplier, without the evolve multiplier or the AllUpgradeCost
                // bonus.
                NextToBeBoughtSkillCost = m_purchaseCost * Math.Pow(GameVarsModel.HeroUpgradeBase, level) * GameVarsModel.PassiveSkillCostMultiplier;
            }
            else
                NextToBeBoughtSkillCost = 0;
        }

        public void UpdateCurrentPassiveThisHeroDamage()
        {
            double tmpThisHeroDamage = 0;
            for (int i = 0; i < HeroSkills.Count; i++)
            {
                SkillInfo skill = Singleton<SkillModel>.Instance.AllSkillInfo[HeroSkills[i]];
                if (skill.IsUnlocked && skill.BonusType == BonusType.ThisHeroDamage)
                    tmpThisHeroDamage += skill.GetMagnitude();
            }

            m_currentPassiveThisHeroDamage = tmpThisHeroDamage;
        }

        /// <summary>
        /// For a ThisHeroDamage skill, stats are rebuilt with notification suppressed, so listeners
        /// get exactly one HeroStatsUpdatedDelegate call either way.
        /// </summary>
        public void HandleSkillStateChanged(SkillInfo iSkillInfo)
        {
            UpdateNextToBeBoughtSkill();
            if (iSkillInfo.BonusType == BonusType.ThisHeroDamage)
            {
                UpdateCurrentPassiveThisHeroDamage();
                UpdateHeroStats(false);
            }
            if (GameController.HeroStatsUpdatedDelegate != null)
                GameController.HeroStatsUpdatedDelegate(this);
        }

        /// <summary>
        /// Debug summary. It refreshes the next skill and stats first, which fires
        /// HeroStatsUpdatedDelegate as a side effect.
        /// </summary>
        public override string ToString()
        {
            UpdateNextToBeBoughtSkill();
            UpdateHeroStats();
            double gold = Singleton<PlayerModel>.Instance.Gold;
            return "===== " + HeroID + "(" + HeroLevel +") info =====" +
                "\n" + Utils.ShowDoubleInShortString(gold) + " gold can buy " + GetNumLevelsToUnlockByGivenGoldAmount(HeroLevel, gold) + " levels" +
                "\nthisHeroDamageBonust:" + m_currentPassiveThisHeroDamage +
                "\nnext skill:" + NextToBeBoughtSkill +
                "\ncurrentUpgradeCost:" + NextUpgradeCost +
                "\nupgrade 10 level cost:" + Utils.ShowDoubleInShortString(GetUpgradeCostByMultiLevels(10)) +
                "\nDPS:" + CurrentDPS +
                "\nnext level DPS diff:" + NextLevelDPSDiff;
        }

        public string GetlocalizedName()
        {
            // The localization key is the numeric HeroID followed by _NAME, for example 3_NAME.
            return LocalizationModel.Instance.GetLocalizedString(((int)HeroID).ToString() + "_NAME");
        }
    }
}
