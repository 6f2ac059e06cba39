using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using RenmeNex;
using TapHeroPlayfabDataModel;

namespace Telvano.TapHero
{
    /// <summary>
    /// The player: money (gold, diamonds, fragments), stat bonuses, the hero (PlayerInfo), active skills in use,
    /// play times and the gold earned while away.
    /// </summary>
    public class PlayerModel : Singleton<PlayerModel>
    {
        #region Consts
        private const int START_LEVEL = 1;
        private const double MIN_OFFLINE_SECONDS = 60.0;
        private const double OFFLINE_GOLD_VIDEO_MULTIPLIER = 2.0;
        #endregion

        #region Vars
        private ObscuredDouble m_gold;
        private ObscuredDouble m_fragments;
        private ObscuredDouble m_uncollectedGold;

        private readonly Dictionary<BonusType, double> m_statBonuses = new Dictionary<BonusType, double>();

        // Active skills in use, with the bonus each one added
        private readonly Dictionary<ActiveSkillInfo, double> m_activeSkillBonuses = new Dictionary<ActiveSkillInfo, double>();

        public PlayerInfo PlayerInfoNormal;
        #endregion

        #region Properties
        public PlayerInfo PlayerInfo { get { return PlayerInfoNormal; } }

        public double Gold
        {
            get { return m_gold; }
            set { m_gold = value; }
        }

        public double Fragments
        {
            get { return m_fragments; }
            set { m_fragments = value; }
        }

        public ObscuredInt Diamonds { get; private set; }
        public ObscuredInt UsedDiamonds { get; private set; }

        public ObscuredDouble GoldLostToPrestige { get; set; }
        public ObscuredDouble DpsLostToPrestige { get; set; }

        /// <summary>
        /// Damage per second dealt by the player's taps (measured by the InfoPanel).
        /// </summary>
        public double DPSPlayer { get; set; }

        public double PlayTime { get; set; }
        public double PlayTimeGraduation { get; set; }
        public double PlayTimeLastGraduation { get; set; }
        public DateTime LastReborn { get; set; }
        public DateTime LastActiveTimeNormal { get; set; }

        public bool HasOfflineGold { get; set; }
        public bool SkipOfflineGold { get; set; }

        public double UncollectedGold
        {
            get { return m_uncollectedGold; }
            set
            {
                m_uncollectedGold = value;
                HasOfflineGold = value > 0;
            }
        }

        /// <summary>
        /// Seconds between the device clock and the server clock when the player first played.
        /// </summary>
        public double OriginalTimeOffset { get; set; }

        public bool IsCheater { get; private set; }

        public IEnumerable<ActiveSkillInfo> ActiveActiveSkills { get { return m_activeSkillBonuses.Keys; } }

        // Plain copies for the save
        public double GoldNormal { get { return m_gold; } }
        public double FragmentsNormal { get { return m_fragments; } }
        public double UncollectedGoldNormal { get { return m_uncollectedGold; } }
        public double GoldLostToGraduation { get { return GoldLostToPrestige; } }
        public double DpsLostToGraduation { get { return DpsLostToPrestige; } }
        #endregion

        #region Unity
        private void Awake()
        {
            m_instance = this;
            GameController.UpdateAllDamageDelegate += UpdateAllDamage;
        }

        // The player's hero comes with the game, once the scene has started (the profile takes no player for no game yet)
        private void Start()
        {
            PlayerInfoNormal = new PlayerInfo(HeroID.Player, (int)HeroID.Player, string.Empty, 0, 0, 0);
        }

        private void OnDestroy()
        {
            GameController.UpdateAllDamageDelegate -= UpdateAllDamage;
        }

        private void Update()
        {
            if (GameController.Instance == null || !GameController.Instance.IsGameLoaded)
                return;

            PlayTime += Time.deltaTime;
            PlayTimeLastGraduation += Time.deltaTime;
            LastActiveTimeNormal = GameController.Instance.GetCurrentLocalTime();

            foreach (ActiveSkillInfo skill in m_activeSkillBonuses.Keys.ToList())
            {
                if (!skill.IsSkillActivated())
                    EndActiveSkill(skill);
            }
        }
        #endregion

        #region Player
        /// <summary>
        /// Builds the player's hero again (the skills are assigned by SkillModel right after), keeping its name and level.
        /// </summary>
        public void InitializePlayerInfo()
        {
            PlayerInfo newInfo = new PlayerInfo(HeroID.Player, (int)HeroID.Player, PlayerInfoNormal.Name,
                GameVarsModel.InitialPlayerCostOffset, GameVarsModel.TapDamageBase, GameVarsModel.HeroUpgradeBase);
            newInfo.LoadPlayerFromSave(PlayerInfoNormal.PlayerLevel);
            PlayerInfoNormal = newInfo;
        }

        public void UpdatePlayerName(string playerName)
        {
            PlayerInfoNormal.UpdatePlayerName(playerName);
        }

        /// <summary>
        /// Buys levels for the hero with gold.
        /// </summary>
        public bool UpgradePlayer(int levels = 1)
        {
            double cost = levels == 1
                ? PlayerInfoNormal.GetUpgradeCostByLevel(PlayerInfoNormal.PlayerLevel)
                : PlayerInfoNormal.GetUpgradeCostByMultiLevels(levels);

            if (!SpendGold(cost, "UpgradePlayer"))
                return false;

            PlayerInfoNormal.UpgradePlayer(levels);
            return true;
        }

        public double GetTapDamage()
        {
            return PlayerInfoNormal.CurrentDamage;
        }

        /// <summary>
        /// Stage where a new game (first install or graduation) begins.
        /// </summary>
        public int GetStartLevel()
        {
            return START_LEVEL;
        }

        public void SaveTimeGraduation()
        {
            PlayTimeGraduation = PlayTime;
            PlayTimeLastGraduation = 0;
        }

        public void SetIsCheater(bool isCheater)
        {
            IsCheater = isCheater;
        }
        #endregion

        #region Gold
        public void AddGold(double amount)
        {
            Gold += amount;

            if (amount > 0)
                AchievementsModel.AddAchieveMetric(Metrics.Gold, amount);

            if (GameController.GoldUpdateDelegate != null)
                GameController.GoldUpdateDelegate();
        }

        public bool SpendGold(double amount, string reason)
        {
            if (Gold < amount)
                return false;

            Gold -= amount;
            FirebaseCurrencyEvents("Gold", -amount, reason);

            if (GameController.GoldUpdateDelegate != null)
                GameController.GoldUpdateDelegate();
            return true;
        }
        #endregion

        #region Diamonds
        public void AddDiamond(int amount)
        {
            Diamonds += amount;

            if (amount < 0)
                UsedDiamonds += -amount;

            if (GameController.DiamondUpdateDelegate != null)
                GameController.DiamondUpdateDelegate();
        }

        public void SetDiamonds(int amount)
        {
            Diamonds = amount;

            if (GameController.DiamondUpdateDelegate != null)
                GameController.DiamondUpdateDelegate();
        }

        /// <summary>
        /// True when the player has the diamonds; otherwise offers the funding modal for the ones missing.
        /// </summary>
        public bool CheckIfEnoughDiamond(int cost, string conversionItem)
        {
            if (Diamonds >= cost)
                return true;

            ModalPanelModel.Instance.CreateFundingPanel(cost - Diamonds, conversionItem);
            return false;
        }
        #endregion

        #region Fragments
        /// <param name="collected">The fragments were collected in play (they count for the achievements).</param>
        public void AddFragment(double amount, bool collected = false)
        {
            Fragments += amount;

            if (collected && amount > 0)
                AchievementsModel.AddAchieveMetric(Metrics.Fragments, amount);

            if (GameController.FragmentUpdateDelegate != null)
                GameController.FragmentUpdateDelegate();
        }
        #endregion

        #region Stat bonuses
        public double GetStatBonus(BonusType bonusType)
        {
            double value;
            return m_statBonuses.TryGetValue(bonusType, out value) ? value : 0;
        }

        public void AddStatBonus(BonusType bonusType, double amount, bool callDelegate = true)
        {
            m_statBonuses[bonusType] = GetStatBonus(bonusType) + amount;
            UpdatePlayerStats(callDelegate);
        }

        public void RemoveStatBonus(BonusType bonusType, double amount, bool callDelegate = true)
        {
            m_statBonuses[bonusType] = GetStatBonus(bonusType) - amount;
            UpdatePlayerStats(callDelegate);
        }

        /// <summary>
        /// Removes the bonuses of what a graduation resets; the unlocked equipment goes on giving its bonus (the gizmos'
        /// come back with GameController.SaveLoadedDelegate).
        /// </summary>
        public void RemoveAllStatBonus()
        {
            m_statBonuses.Clear();
            m_activeSkillBonuses.Clear();
            foreach (EquipmentGroupID group in Enum.GetValues(typeof(EquipmentGroupID)))
                foreach (EquipmentInfo info in EquipmentModel.Instance.GetEquipmentInfoList(group).Where(i => i.IsUnlocked))
                    AddStatBonus(EquipmentModel.Instance.GetBonusType(group), info.Percent, false);
            UpdatePlayerStats(true);
        }

        public string GetAllBonusStats()
        {
            StringBuilder text = new StringBuilder();
            foreach (var bonus in m_statBonuses)
                text.Append(bonus.Key).Append(": ").Append(bonus.Value).Append('\n');
            return text.ToString();
        }

        /// <summary>
        /// Recomputes the allies' DPS and the player's damage and critical stats after the bonuses changed.
        /// </summary>
        public void UpdateAllDamage()
        {
            if (GameController.Instance != null && GameController.Instance.IsGameLoaded)
                HeroesModel.Instance.UpdateAllDPS();

            UpdatePlayerStats(true);
        }

        private void UpdatePlayerStats(bool callDelegate)
        {
            PlayerInfoNormal.UpdateCriticalChance();
            PlayerInfoNormal.UpdateCriticalDamageMultiplier();
            PlayerInfoNormal.UpdatePlayerStats(callDelegate);
        }
        #endregion

        #region Active skills
        public bool ActivateActiveSkill(int skillID)
        {
            ActiveSkillInfo skill = (ActiveSkillInfo)SkillModel.Instance.AllSkillInfo[skillID];

            if (!skill.ActivateSkill())
                return false;

            StartActiveSkill(skill);
            return true;
        }

        /// <summary>
        /// Puts a skill back in use with the timers it has (loaded from the save).
        /// </summary>
        public void ForceActivateActiveSkillWithoutAffectingTimers(int skillID)
        {
            ActiveSkillInfo skill = (ActiveSkillInfo)SkillModel.Instance.AllSkillInfo[skillID];

            skill.ActivateSkillWithoutAffectingTimers();
            StartActiveSkill(skill);
        }

        public void DeactivateAllActiveSkills()
        {
            foreach (ActiveSkillInfo skill in m_activeSkillBonuses.Keys.ToList())
            {
                skill.SetActiveTimer(0);
                EndActiveSkill(skill);
            }
        }

        private void StartActiveSkill(ActiveSkillInfo skill)
        {
            double appliedBonus;
            if (m_activeSkillBonuses.TryGetValue(skill, out appliedBonus))
                RemoveStatBonus(skill.BonusType, appliedBonus, false);

            double bonus = skill.ActivatedMagnitude;
            m_activeSkillBonuses[skill] = bonus;
            AddStatBonus(skill.BonusType, bonus, false);
            UpdateAllDamage();

            if (GameController.ActiveSkillActivatedDelegate != null)
                GameController.ActiveSkillActivatedDelegate(skill);
        }

        private void EndActiveSkill(ActiveSkillInfo skill)
        {
            double appliedBonus = m_activeSkillBonuses[skill];
            m_activeSkillBonuses.Remove(skill);
            RemoveStatBonus(skill.BonusType, appliedBonus, false);
            UpdateAllDamage();

            if (GameController.ActiveSkillDeactivatedDelegate != null)
                GameController.ActiveSkillDeactivatedDelegate(skill);
        }
        #endregion

        #region Offline gold
        /// <summary>
        /// Seconds since the player was last in the game (0 when never).
        /// </summary>
        public double GetSecondsAway()
        {
            if (LastActiveTimeNormal == DateTime.MinValue)
                return 0;

            return Math.Max(0, (GameController.Instance.GetCurrentLocalTime() - LastActiveTimeNormal).TotalSeconds);
        }

        /// <summary>
        /// Adds the gold the allies earned in the current stage while the player was away and offers it,
        /// together with any gold left uncollected.
        /// </summary>
        public void CheckOfflineGold(double secondsAway)
        {
            if (SkipOfflineGold)
                SkipOfflineGold = false;
            else if (secondsAway >= MIN_OFFLINE_SECONDS)
                UncollectedGold += GetOfflineGold(secondsAway);

            LastActiveTimeNormal = GameController.Instance.GetCurrentLocalTime();

            if (HasOfflineGold)
                ModalPanelModel.Instance.CreateOfflineGoldVideoRewardModalPanel(secondsAway, UncollectedGold, UncollectedGold * OFFLINE_GOLD_VIDEO_MULTIPLIER);
        }

        private double GetOfflineGold(double seconds)
        {
            double dps = HeroesModel.Instance.CurrentAllHeroDPS;
            if (dps <= 0)
                return 0;

            int stage = StageModel.Instance.CurrentStage;
            double secondsPerKill = StageModel.Instance.GetStageBaseHP(stage) / dps + GameVarsModel.MonsterDeathAnimationTime;
            double kills = Math.Floor(seconds / secondsPerKill);

            return kills * StageModel.Instance.GetStageBaseGold(stage);
        }
        #endregion

        #region Save
        public void SetModel(PlayfabPlayerModel model)
        {
            PlayerInfoNormal.LoadPlayerFromSave(model.PlayerLevel);

            Diamonds = model.Diamonds;
            UsedDiamonds = model.UsedDiamonds;
            LastActiveTimeNormal = model.LastActiveTimeNormal;
            IsCheater = model.IsCheater;
            PlayTime = model.PlayTime;
            PlayTimeGraduation = model.PlayTimeGraduation;
            PlayTimeLastGraduation = model.PlayTimeLastGraduation;
            LastReborn = model.LastReborn;

            Gold = Utils.ShowShortStringInDouble(model.GoldNormal);
            Fragments = Utils.ShowShortStringInDouble(model.FragmentsNormal);
            OriginalTimeOffset = Utils.ShowShortStringInDouble(model.OriginalTimeOffset);
            GoldLostToPrestige = Utils.ShowShortStringInDouble(model.GoldLostToGraduation);
            DpsLostToPrestige = Utils.ShowShortStringInDouble(model.DpsLostToGraduation);
            UncollectedGold = Utils.ShowShortStringInDouble(model.UncollectedGoldNormal);

            HasOfflineGold = model.HasOfflineGold;
            SkipOfflineGold = model.SkipOfflineGold;

            if (OriginalTimeOffset == 0)
                OriginalTimeOffset = (DateTime.UtcNow - GameController.Instance.GetCurrentLocalTime()).TotalSeconds;

            if (GameController.DiamondUpdateDelegate != null)
                GameController.DiamondUpdateDelegate();
        }
        #endregion

        #region Analytics
        public void FirebaseCurrencyEvents(string currency, double amount, string source)
        {
            Firebase.Analytics.Parameter[] data =
            {
                new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
                new Firebase.Analytics.Parameter("Currency", currency),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, amount),
                new Firebase.Analytics.Parameter("Source", source)
            };
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Event_Currency", data);
        }

        public void FireBaseEventEquipmentEquipped(string group, int equipmentID, int unlockCost, string unlockType)
        {
            Firebase.Analytics.Parameter[] data =
            {
                new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
                new Firebase.Analytics.Parameter("Group", group),
                new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterItemName, equipmentID),
                new Firebase.Analytics.Parameter("UnlockCost", unlockCost),
                new Firebase.Analytics.Parameter("UnlockType", unlockType)
            };
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Event_Equipment_Equipped", data);
        }
        #endregion
    }
}
