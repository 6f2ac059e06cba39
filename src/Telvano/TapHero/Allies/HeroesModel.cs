using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// The allies: built from the title data (TapHeroValues.Allies), hired and levelled with gold, saved to the cloud.
    /// </summary>
    public class HeroesModel : Singleton<HeroesModel>
    {
        #region Title data

        /// <summary>
        /// One ally of the title data list.
        /// </summary>
        private class AllyCloudInfo
        {
            public string HeroID;
            public int SpriteID;
            public string Squad;
            public string Name;
            public double CostMultiplier;
            public double AttackDamage;
            public double AttackTime;
            public double PurchaseCost;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Info of all the allies
        /// </summary>
        public Dictionary<HeroID, HeroInfo> AllHeroInfoBoy = new Dictionary<HeroID, HeroInfo>();

        public Dictionary<HeroID, HeroInfo> AllHeroInfo => AllHeroInfoBoy;

        /// <summary>
        /// How many allies are hired (HeroInfo.UnlockHero counts them up).
        /// </summary>
        public int UnlockedHeroes;

        /// <summary>
        /// Sum of the DPS of the hired allies alive.
        /// </summary>
        public ObscuredFloat CurrentAllHeroDPS { get; private set; }

        /// <summary>
        /// Damage multiplier for every full weapon set (each ally with one more weapon upgrade); 0 while no set is complete.
        /// </summary>
        public double CurrentFullWeaponSetBonus { get; private set; }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            m_instance = this;
            GameController.SaveLoadedDelegate += SaveLoadedHandler;
            GameController.ModelsLoadedDelegate += ModelsLoadedHandler;
            GameController.SkillStateChangedDelegate += SkillStateChangedHandler;
        }

        private void OnDestroy()
        {
            GameController.SaveLoadedDelegate -= SaveLoadedHandler;
            GameController.ModelsLoadedDelegate -= ModelsLoadedHandler;
            GameController.SkillStateChangedDelegate -= SkillStateChangedHandler;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the allies from the title data. SkillModel calls it when the config is loaded, before it gives the allies their skills.
        /// </summary>
        public void InitializeAllHeroInfo()
        {
            AllHeroInfoBoy = new Dictionary<HeroID, HeroInfo>();
            UnlockedHeroes = 0;

            fsData alliesData = fsJsonParser.Parse(TapHeroValues.Allies);
            List<AllyCloudInfo> allyList = null;
            fsSerializer serializer = new fsSerializer();
            serializer.TryDeserialize(alliesData, ref allyList).AssertSuccessWithoutWarnings();

            foreach (AllyCloudInfo ally in allyList)
            {
                HeroID heroID = (HeroID)Enum.Parse(typeof(HeroID), ally.HeroID);
                SquadID squadID = (SquadID)Enum.Parse(typeof(SquadID), ally.Squad);
                AllHeroInfoBoy[heroID] = new HeroInfo(heroID, ally.SpriteID, squadID, ally.Name, ally.CostMultiplier, ally.AttackDamage, ally.AttackTime, ally.PurchaseCost);
            }
        }

        #endregion

        #region Allies

        /// <summary>
        /// Hires the ally, paying its price in gold.
        /// </summary>
        public void UnlockHero(HeroID heroID)
        {
            HeroInfo hero = AllHeroInfo[heroID];
            if (hero.IsUnlocked())
                return;

            if (!PlayerModel.Instance.SpendGold(hero.GetUpgradeCostByLevel(hero.HeroLevel), "UnlockAlly"))
                return;

            hero.UnlockHero();
            AchievementsModel.AddAchieveMetric(Metrics.Allies, 1);
            AchievementsModel.AddAchieveMetric(Metrics.AlliesLevel, 1);
            UpdateAllDPS();
        }

        /// <summary>
        /// Levels up a hired ally, paying the levels in gold.
        /// </summary>
        public void UpgradeHero(HeroID heroID, int levels = 1)
        {
            HeroInfo hero = AllHeroInfo[heroID];
            if (!hero.IsUnlocked() || levels < 1)
                return;

            if (!PlayerModel.Instance.SpendGold(hero.GetUpgradeCostByMultiLevels(levels), "UpgradeAlly"))
                return;

            hero.UpgradeHero(levels);
            AchievementsModel.AddAchieveMetric(Metrics.AlliesLevel, levels);
            UpdateAllDPS();
        }

        public void AddHeroWeaponUpgrade(HeroID heroID)
        {
            AllHeroInfo[heroID].AddWeaponUpgrade();
            UpdateFullWeaponSetBonus();
            UpdateAllDPS();
        }

        /// <summary>
        /// Graduation: every ally back to level 0 (weapons are kept).
        /// </summary>
        public void ResetHeroes()
        {
            foreach (HeroInfo hero in AllHeroInfo.Values)
                hero.ResetHero();

            UnlockedHeroes = 0;
            UpdateAllDPS();
        }

        public int getAllAlliesLevel()
        {
            int levels = 0;
            foreach (HeroInfo hero in AllHeroInfo.Values)
                levels += (int)hero.HeroLevel;
            return levels;
        }

        /// <summary>
        /// Refreshes the stats of every ally and the DPS of them all.
        /// </summary>
        public void UpdateAllDPS()
        {
            double dps = 0;
            foreach (HeroInfo hero in AllHeroInfo.Values)
            {
                hero.UpdateHeroStats();
                if (hero.IsUnlocked() && !hero.IsDead)
                    dps += hero.CurrentDPS;
            }

            CurrentAllHeroDPS = (float)dps;

            if (dps > AchievementsModel.Counts[(int)Metrics.AlliesDPS])
                AchievementsModel.SetAchieveMetric(Metrics.AlliesDPS, dps);

            // The tap damage takes a share of the allies' DPS
            PlayerModel.Instance.PlayerInfo.UpdatePlayerStats();

            if (GameController.AllHeroesDPSUpdatedDelegate != null)
                GameController.AllHeroesDPSUpdatedDelegate();
        }

        private void UpdateFullWeaponSetBonus()
        {
            int fullSets = int.MaxValue;
            foreach (HeroInfo hero in AllHeroInfo.Values)
                fullSets = Math.Min(fullSets, (int)hero.WeaponUpgradeAmount);

            if (AllHeroInfo.Count == 0 || fullSets <= 0)
                CurrentFullWeaponSetBonus = 0;
            else
                CurrentFullWeaponSetBonus = 1 + fullSets * GameVarsModel.WeaponUpgradeBonusDamage;
        }

        #endregion

        #region Handlers

        private void SaveLoadedHandler()
        {
            UnlockedHeroes = 0;
            foreach (HeroInfo hero in AllHeroInfo.Values)
            {
                if (hero.IsUnlocked())
                    UnlockedHeroes++;
                hero.UpdateCurrentPassiveThisHeroDamage();
                hero.UpdateNextToBeBoughtSkill();
            }
        }

        /// <summary>
        /// Every model has its save (and the skills their bonuses): the allies' damage can be worked out.
        /// </summary>
        private void ModelsLoadedHandler()
        {
            UpdateFullWeaponSetBonus();
            UpdateAllDPS();
        }

        /// <summary>
        /// A global passive skill changes every ally's damage.
        /// </summary>
        private void SkillStateChangedHandler(SkillInfo skill)
        {
            if (!skill.IsActive && skill.IsGlobal && GameController.Instance != null && GameController.Instance.IsGameLoaded)
                UpdateAllDPS();
        }

        #endregion

        #region Save

        public Dictionary<string, object> GetSaveDictionary()
        {
            Dictionary<string, int> heroLevels = new Dictionary<string, int>();
            Dictionary<string, int> weaponUpgrades = new Dictionary<string, int>();

            foreach (HeroInfo hero in AllHeroInfo.Values)
            {
                heroLevels[hero.HeroID.ToString()] = hero.HeroLevel;
                weaponUpgrades[hero.HeroID.ToString()] = hero.WeaponUpgradeAmount;
            }

            Dictionary<string, object> saveDict = new Dictionary<string, object>();
            saveDict["HeroLevels"] = heroLevels;
            saveDict["HeroWeaponUpgrades"] = weaponUpgrades;
            return saveDict;
        }

        public void SetModel(TapHeroPlayfabDataModel.PlayfabHeroModel model)
        {
            foreach (var item in model.HeroLevels)
            {
                HeroID heroID = (HeroID)Enum.Parse(typeof(HeroID), item.Key);
                if (AllHeroInfo.ContainsKey(heroID))
                    AllHeroInfo[heroID].LoadHeroFromSave(item.Value);
            }

            foreach (var item in model.HeroWeaponUpgrades)
            {
                HeroID heroID = (HeroID)Enum.Parse(typeof(HeroID), item.Key);
                if (AllHeroInfo.ContainsKey(heroID))
                    AllHeroInfo[heroID].LoadWeaponUpgradeLevel(item.Value);
            }
        }

        #endregion

        #region QA

        public void QA_ForceUnlockHero(HeroID heroID)
        {
            HeroInfo hero = AllHeroInfo[heroID];
            if (hero.IsUnlocked())
                return;

            hero.UnlockHero();
            UpdateAllDPS();
        }

        public void QA_ForceResetHeroes()
        {
            ResetHeroes();
        }

        #endregion
    }
}
