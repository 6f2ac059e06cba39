using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
	/// <summary>
	/// The perks (bought with diamonds) and the rewards (videos and flying rewards) from the title data (TapHeroValues.PowerUps),
	/// the perks the player keeps in stock, and what each gives when used.
	/// </summary>
	public class PowerUpModel : Singleton<PowerUpModel>
	{
		// TITLE DATA ====================================================================================================================
		private class PowerUpCloudInfo
		{
			public string PowerUpID;
			public int SkillID;
			public float Magnitude;
			public int PurchaseCost;
			public double ActiveTime;
			public bool FlyingReward;
			public bool Video;
			public float Chance;
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// PROPERTIES ====================================================================================================================
		private const float TIMER_STEP = 0.25f;
		private const int REWARD_GOLD_COINS = 20;

		public Dictionary<PowerUpID, PowerUpInfo> PerksPowerUpInfo { get; private set; }
		public Dictionary<PowerUpID, PowerUpInfo> RewardPowerUpInfo { get; private set; }

		/// <summary>
		/// Raised when the stock of a power-up changes.
		/// </summary>
		public Action<PowerUpID> PowerUpEarnedDelegate;

		private Dictionary<PowerUpID, ObscuredInt> m_inventory = new Dictionary<PowerUpID, ObscuredInt>();
		private Dictionary<PowerUpID, Coroutine> m_timers = new Dictionary<PowerUpID, Coroutine>();
		// ---------------------------------------------------------------------------------------------------------------------------------




		// INITIALIZATION ================================================================================================================
		private void Awake()
		{
			m_instance = this;
			PerksPowerUpInfo = new Dictionary<PowerUpID, PowerUpInfo>();
			RewardPowerUpInfo = new Dictionary<PowerUpID, PowerUpInfo>();
			PlayfabValues.OnConfigLoadedCallback += LoadAllPowerUps;
			GameController.SaveLoadedDelegate += SaveLoadedHandler;
			GameController.ActiveSkillActivatedDelegate += ActiveSkillActivatedHandler;
		}

		private void OnDestroy()
		{
			PlayfabValues.OnConfigLoadedCallback -= LoadAllPowerUps;
			GameController.SaveLoadedDelegate -= SaveLoadedHandler;
			GameController.ActiveSkillActivatedDelegate -= ActiveSkillActivatedHandler;
		}

		void LoadAllPowerUps()
		{
			fsData fsJson = fsJsonParser.Parse(TapHeroValues.PowerUps);
			List<PowerUpCloudInfo> powerUpsCloudInfo = null;
			fsSerializer serializer = new fsSerializer();
			serializer.TryDeserialize(fsJson, ref powerUpsCloudInfo).AssertSuccessWithoutWarnings();

			PerksPowerUpInfo = new Dictionary<PowerUpID, PowerUpInfo>();
			RewardPowerUpInfo = new Dictionary<PowerUpID, PowerUpInfo>();

			foreach (PowerUpCloudInfo info in powerUpsCloudInfo)
			{
				PowerUpID powerUpID = (PowerUpID)Enum.Parse(typeof(PowerUpID), info.PowerUpID);
				PowerUpInfo powerUp = new PowerUpInfo(powerUpID, info.SkillID, info.Magnitude, info.PurchaseCost, info.ActiveTime, info.FlyingReward, info.Video, info.Chance);

				// Rewards come from videos and flying rewards, perks are bought
				if (info.FlyingReward || info.Video)
					RewardPowerUpInfo[powerUpID] = powerUp;
				else
					PerksPowerUpInfo[powerUpID] = powerUp;
			}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// PERKS ========================================================================================================================
		public PowerUpInfo GetPerkInfo(PowerUpID powerUpID)
		{
			return PerksPowerUpInfo[powerUpID];
		}

		public int PowerUpCost(PowerUpID powerUpID)
		{
			return PerksPowerUpInfo[powerUpID].PurchaseCost;
		}

		public int GetPowerUpInventoryCount(PowerUpID powerUpID)
		{
			ObscuredInt count;
			return m_inventory.TryGetValue(powerUpID, out count) ? (int)count : 0;
		}

		/// <summary>
		/// Pays a perk: one from the stock when there is, else its price in diamonds.
		/// False when the perk's skill is still running or cooling down, or the diamonds are not enough.
		/// </summary>
		public bool TrySpendPowerUp(PowerUpID powerUpID)
		{
			PowerUpInfo powerUp = GetPerkInfo(powerUpID);
			if (IsSkillBusy(powerUp))
				return false;

			int count = GetPowerUpInventoryCount(powerUpID);
			if (count > 0)
			{
				m_inventory[powerUpID] = count - 1;
				if (PowerUpEarnedDelegate != null)
					PowerUpEarnedDelegate(powerUpID);
				return true;
			}

			int cost = PowerUpCost(powerUpID);
			if (!PlayerModel.Instance.CheckIfEnoughDiamond(cost, "Perk." + powerUpID))
				return false;

			PlayerModel.Instance.AddDiamond(-cost);
			PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", -cost, "Perk." + powerUpID);
			return true;
		}

		private bool IsSkillBusy(PowerUpInfo powerUp)
		{
			SkillInfo skill;
			if (!SkillModel.Instance.AllSkillInfo.TryGetValue(powerUp.SkillID, out skill))
				return false;

			ActiveSkillInfo activeSkill = (ActiveSkillInfo)skill;
			return activeSkill.IsSkillActivated() || !activeSkill.NegativeCoolDown();
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// ACTIVATION =====================================================================================================================
		public void PowerUpActivated(PowerUpInfo powerUp)
		{
			PowerUpActivated(powerUp, Vector3.up * 2f);
		}

		/// <summary>
		/// Gives what the power-up gives: diamonds, gold, or its skill (else it runs on its own timer).
		/// </summary>
		public void PowerUpActivated(PowerUpInfo powerUp, Vector3 position)
		{
			switch (powerUp.PowerUpID)
			{
				case PowerUpID.RewardDiamond:
				case PowerUpID.RewardExtraDiamond:
				case PowerUpID.FTUEReward:
					UseDiamondPowerUp((int)powerUp.Magnitude, position, false, SortingLayer.WorldDrops, 1);
					PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", (int)powerUp.Magnitude, "Reward." + powerUp.PowerUpID);
					break;

				case PowerUpID.RewardGoldMonster:
					UseGoldPowerUp(GetRewardGoldBonus(powerUp), position, REWARD_GOLD_COINS, false);
					break;

				default:
					if (powerUp.SkillID != 0)
						PlayerModel.Instance.ActivateActiveSkill(powerUp.SkillID);
					else
						powerUp.ActivatePowerUp();
					break;
			}

			if (RewardPowerUpInfo.ContainsKey(powerUp.PowerUpID))
				AchievementsModel.AddAchieveMetric(Metrics.Rewards, 1);
		}

		/// <summary>
		/// Counts down the active time of a power-up running on its own timer.
		/// </summary>
		public void RunPowerUpModelTimer(PowerUpInfo powerUp)
		{
			Coroutine running;
			if (m_timers.TryGetValue(powerUp.PowerUpID, out running) && running != null)
				StopCoroutine(running);

			m_timers[powerUp.PowerUpID] = StartCoroutine(RunPowerUpTimer(powerUp));
		}

		private IEnumerator RunPowerUpTimer(PowerUpInfo powerUp)
		{
			while (powerUp.IsPowerUpActivated())
			{
				yield return new WaitForSeconds(TIMER_STEP);
				powerUp.DecreaseFromActiveTimer(TIMER_STEP);
			}
			m_timers.Remove(powerUp.PowerUpID);
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// GOLD AND DIAMONDS ==============================================================================================================
		/// <summary>
		/// Cash of a reward: some monsters' gold of the current stage (GameVarsModel.BonusCashStorkFund of them), raised by the bonus of its kind.
		/// </summary>
		public double GetCashByBonusType(BonusType bonusType)
		{
			double stageGold = StageModel.Instance.GetStageBaseGold(StageModel.Instance.CurrentStage);
			return stageGold * GameVarsModel.BonusCashStorkFund * (1 + PlayerModel.Instance.GetStatBonus(bonusType));
		}

		/// <summary>
		/// What the Stork Fund perk pays.
		/// </summary>
		public double GetPerkBonusCashAmount()
		{
			return GetCashByBonusType(BonusType.GoldDrop);
		}

		/// <summary>
		/// Gold of a gold reward: its magnitude in monsters' gold of the current stage.
		/// </summary>
		public double GetRewardGoldBonus(PowerUpInfo powerUp)
		{
			return StageModel.Instance.GetStageBaseGold(StageModel.Instance.CurrentStage) * powerUp.Magnitude;
		}

		/// <summary>
		/// Drops the gold as coins (the player gets it when they are collected).
		/// </summary>
		public void UseGoldPowerUp(double amount, Vector3 position, int coins, bool offlineGold)
		{
			if (coins < 1)
				coins = 1;

			double coinValue = amount / coins;
			for (int i = 0; i < coins; i++)
				DroppedCoin.ShowCoin(coinValue, position, offlineGold);
		}

		/// <summary>
		/// Drops diamonds worth value each (the player gets them when they are collected).
		/// </summary>
		public void UseDiamondPowerUp(int diamonds, Vector3 position, bool skipFirstSteps, SortingLayer dropLayer, int value)
		{
			for (int i = 0; i < diamonds; i++)
				DroppedItemsController.Instance.ShowDiamond(position, skipFirstSteps, dropLayer, value);
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// HANDLERS =======================================================================================================================
		/// <summary>
		/// The skills of the power-ups are always at hand: unlocked once the save is in.
		/// </summary>
		private void SaveLoadedHandler()
		{
			foreach (PowerUpInfo powerUp in AllPowerUps())
			{
				SkillInfo skill;
				if (powerUp.SkillID != 0 && SkillModel.Instance.AllSkillInfo.TryGetValue(powerUp.SkillID, out skill) && !skill.IsUnlocked)
					SkillModel.Instance.UnlockSkill(powerUp.SkillID);
			}
		}

		/// <summary>
		/// A gold drop skill (the Stork Fund's) brings the gold reward on stage.
		/// </summary>
		private void ActiveSkillActivatedHandler(ActiveSkillInfo skill)
		{
			if (skill.BonusType == BonusType.GoldDrop)
				RewardController.Instance.ActivateBonusGold(BonusType.GoldDrop);
		}

		private IEnumerable<PowerUpInfo> AllPowerUps()
		{
			foreach (PowerUpInfo powerUp in PerksPowerUpInfo.Values)
				yield return powerUp;
			foreach (PowerUpInfo powerUp in RewardPowerUpInfo.Values)
				yield return powerUp;
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// SAVE ===========================================================================================================================
		public Dictionary<PowerUpID, int> GetSaveDictionary()
		{
			Dictionary<PowerUpID, int> saveDict = new Dictionary<PowerUpID, int>();
			foreach (KeyValuePair<PowerUpID, ObscuredInt> item in m_inventory)
				saveDict[item.Key] = item.Value;
			return saveDict;
		}

		public void SetModel(TapHeroPlayfabDataModel.PlayfabPowerUpModel model)
		{
			m_inventory = new Dictionary<PowerUpID, ObscuredInt>();
			foreach (KeyValuePair<PowerUpID, int> item in model.PowerUps)
			{
				m_inventory[item.Key] = item.Value;
				if (PowerUpEarnedDelegate != null)
					PowerUpEarnedDelegate(item.Key);
			}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------
	}
}
