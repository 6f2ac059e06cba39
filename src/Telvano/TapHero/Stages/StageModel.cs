/*
 * Holds the player's stage progress and drives the enemy loop. RespawnEnemy creates a normal, boss
 * or piñata enemy for the current stage. DamageCurrentEnemy applies hits and raises the enemy-dead
 * event. EnemyDeadHandler answers that event by counting kills, scheduling the boss, unlocking
 * stages and moving forward. Progress values are kept in anti-cheat obscured types behind plain
 * int and bool properties. Stage data is loaded from JSON when the remote config arrives. With
 * USE_ONLY_MODEL set, controller and visual calls are skipped, and delays are replaced by
 * immediate respawns plus time added to ProgressToolController. The formulae region computes HP,
 * gold, boss HP and estimated clear time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using RenmeNex;

namespace Telvano.TapHero
{

	public class StageModel : Singleton<StageModel>
	{
		// Flag to test features that only require model
		public bool USE_ONLY_MODEL = false;

		/// <summary>
		/// Stored as obscured values; the properties below convert them implicitly to and from int
		/// and bool.
		/// </summary>
		public ObscuredInt currentStage = 1;
		public ObscuredInt unlockedStage = 1;
		public ObscuredBool BeenToLatestStageBoy = true;
		public ObscuredInt KillsInWaveBoy = 0;
		public EnemyInfo CurrentEnemy { get; private set; }
		public int CurrentStage { get { return currentStage; } set { currentStage = value; } }
		public int UnlockedStage { get { return unlockedStage; } set { unlockedStage = value; } }
		public bool BeenToLatestStage { get { return BeenToLatestStageBoy; } set { BeenToLatestStageBoy = value; } }
		public int KillsInWave { get { return KillsInWaveBoy; } set { KillsInWaveBoy = value; } }
		/// <summary>
		/// True once the kills reach the wave size. With a base of 10 and no bonus, the tenth kill
		/// makes it true.
		/// </summary>
		public bool WaveComplete => KillsInWave >= GetNumOfEnemiesInWave();
		public bool NextSpawnIsBoss { get; private set; }
		public bool KillTimerOn = false;
		private Dictionary<int, StageInfo> m_allStageInfos = new Dictionary<int, StageInfo>();

		public void SetNextSpawnIsBoss(bool value) { NextSpawnIsBoss = value; }

		Dictionary<int, StageInfo> AllStageInfos { get { return m_allStageInfos; } }
		public StageInfo CurrentStageInfo { get { return AllStageInfos[StageNumberInLoop(CurrentStage)]; } }
		/// <summary>
		/// Stages come in themes of five: stage 7 gives theme ceil(7 / 5) = 2 and StageInTheme (7 -
		/// 1) % 5 = 1.
		/// </summary>
		public int CurrentTheme => (int)Math.Ceiling((double)CurrentStage / (double)5);
		public int StageInTheme => (CurrentStage - 1) % 5;
		/// <summary>
		/// From the configured first stage onward, only every tenth stage's boss drops a fragment.
		/// </summary>
		bool StageBossDropFragment { get { return (CurrentStage >= GameVarsModel.FirstStageToShowFragment && CurrentStage % 10 == 0); } }
		public bool AtLatestStage { get { return CurrentStage == UnlockedStage; } }

		#region DataReading
		public class StageCloudInfo
		{
			public int Number;
			public string Theme;
			public string Boss;
			public string[] Enemies;
		}
		#endregion

		private void Awake()
		{
			Singleton<StageModel>.m_instance = this;
			if (!USE_ONLY_MODEL)
			{
				Singleton<StageController>.Instance.AwakeController();
			}

			PlayfabValues.OnConfigLoadedCallback += LoadAllStageInfos;
			GameController.EnemyDeadDelegate += EnemyDeadHandler;
			GameController.GameLoadedDelegate += GameLoadedHandler;
		}

		private void OnDestroy()
		{
			PlayfabValues.OnConfigLoadedCallback -= LoadAllStageInfos;
			GameController.EnemyDeadDelegate -= EnemyDeadHandler;
			GameController.GameLoadedDelegate -= GameLoadedHandler;
		}

		public void SetModel(TapHeroPlayfabDataModel.PlayfabStageModel model)
		{
			// Copies the saved Playfab model's values onto this instance by reflection.
			ReflectionUtils.AssignByReflection(model, this);
		}

		public ThemeID GetThemeID(int stageNum)
		{
			return AllStageInfos[StageNumberInLoop(stageNum)].ThemeID;
		}

		/// <summary>
		/// Clears the current enemy.
		/// Usually done before going to the next stage
		/// </summary>
		public void ClearCurrentEnemy()
		{
			// Only a live enemy is cleared through the controller. CurrentEnemy itself is not
			// reset here.
			if (CurrentEnemy != null && !CurrentEnemy.IsDead && !USE_ONLY_MODEL)
			{
				Singleton<EnemyController>.Instance.ClearEnemy();
			}
		}

		public bool IsBossOn()
		{
			return KillTimerOn;
		}

		public float GetBossTimerInSeconds()
		{
			float extraTime = Convert.ToSingle(Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.BossTime));
			// A 30 s base scaled by the boss-time bonus; a bonus of 0.5 gives 45 s.
			return (30f * (1f + extraTime));
		}

		public float GetPinhataSpawnChance()
		{
			float pinhataBonus = Convert.ToSingle(Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.PinhataChance));
			return GameVarsModel.PinhataChance * (1f + pinhataBonus);
		}

		public void RespawnEnemy()
		{
			// The stage's base HP is the default. A pending boss flag is consumed here, so only
			// one boss spawns per flag.
			double respawnHP = GetStageBaseHP(currentStage);
			EnemyType respawnType = EnemyType.Normal;
			KillTimerOn = false;
			if (NextSpawnIsBoss)
			{
				respawnType = EnemyType.Boss;
				SetNextSpawnIsBoss(false);
				respawnHP = GetBossHP(currentStage);
				KillTimerOn = true;

				if (!USE_ONLY_MODEL)
				{
					Singleton<StageController>.Instance.KillTimeLeft = GetBossTimerInSeconds();
				}
			}
			else
			if (currentStage >= GameVarsModel.StageNumToShowTreasureBox && Singleton<GameModel>.Instance.OptionsAutoAdvance && UnityEngine.Random.value < GetPinhataSpawnChance())
			{
				respawnType = EnemyType.Pinhata;
			}

			EnemyInfo enemy = new EnemyInfo(respawnHP, respawnType);
			CurrentEnemy = enemy;
			GameController.EnemySpawnedDelegate?.Invoke(enemy);
		}

		public void DamageCurrentEnemy(double damage, bool isByPlayer = false, int damagePosition = 0)
		{
			DamageCurrentEnemy(damage, damagePosition, 0, isByPlayer);
		}

		public void DamageCurrentEnemy(double damage, int damagePosition = 0, float damageTextSize = 0f, bool isByPlayer = false, bool isByFriend = false, bool friendIsLeft = false, bool isCritic = false, bool isSkill = false)
		{
			// Raised before the null check, so damage listeners are told even when there is no
			// enemy to hit.
			GameController.DeltDamageDelegate?.Invoke(damage, isByPlayer);
			if (CurrentEnemy == null)
			{
				// Actively damaged, but no enemy? No effect.
				return;
			}

			bool isBoss = CurrentEnemy.IsBoss;
			if (isBoss)
			{
				// Boss hits are scaled by 1 + AllBossDamage; a bonus of 0.25 turns 100 into 125.
				damage *= 1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.AllBossDamage);
			}

			CurrentEnemy.Damage(damage);
			bool isEnemyDead = CurrentEnemy.IsDead;

			if (!USE_ONLY_MODEL)
			{
				Singleton<StageController>.Instance.DamageFeedback(isCritic, damagePosition, damage, isSkill);

				if (isBoss && isEnemyDead)
				{
					if (StageBossDropFragment)
					{
						Singleton<DroppedItemsController>.Instance.ShowFragment(Vector3.up * 4, false, 1, false, SortingLayer.UIDrops);
						Singleton<PlayerModel>.Instance.FirebaseCurrencyEvents("Fragment", 1, "EnemyKill");
					}
				}
			}

			if (isEnemyDead)
			{
				EnemyInfo enemy = CurrentEnemy;
				// Cleared before the event is raised, so later hits in the same frame have no
				// target. EnemyDeadHandler runs inside this Invoke, before the analytics call
				// below.
				CurrentEnemy = null;
				GameController.EnemyDeadDelegate?.Invoke(enemy);
				FirebaseEventEnemyDead(CurrentStage, isBoss ? 0 : KillsInWave, GetNumOfEnemiesInWave());
			}
		}

		/// <summary>
		/// Cancels boss battle by turning autoAdvance off
		/// </summary>
		public void CancelBossBattle()
		{
			Singleton<GameModel>.Instance.SetOptionsAutoAdvance(false);
			ClearCurrentEnemy();
			RespawnEnemy();
		}

		/// <summary>
		/// Get's the stage number within it's loop
		/// The loop is determined by the information read from files
		/// When a particular stage info is not available, the reading starts again from the first stage
		/// </summary>
		/// <param name="stageNum">Stage number, greater than 1</param>
		/// <returns></returns>
		public int StageNumberInLoop(int stageNum)
		{
			// Wraps a stage number onto the loaded stage entries. With 60 entries, stage 61 maps
			// to 1 and stage 120 gives 0, which becomes 60. If no entries are loaded, Count is 0
			// and the modulo throws DivideByZeroException.
			int stageLoopedNum = stageNum % AllStageInfos.Count;
			if (stageLoopedNum == 0)	// last stage num % AllStageInfos.Count == 0
			{
				stageLoopedNum = 60;
			}

			return stageLoopedNum;
		}

		public void SetStageProgress()
		{
			SetStageProgress(CurrentStage, UnlockedStage, KillsInWave, BeenToLatestStage);

		}

		public void SetStageProgress(int currentStage, int unlockedStage, int killsInWave, bool beenToLatestStage)
		{
			CurrentStage = currentStage;
			UnlockedStage = unlockedStage;
			KillsInWave = killsInWave;
			BeenToLatestStage = beenToLatestStage;
			// Restoring progress always cancels a pending boss spawn.
			NextSpawnIsBoss = false;
			StageProgressDelegates();
		}

		public void StageProgressDelegates()
		{
			GameController.StageProgressUpdateDelegate?.Invoke();
			GameController.StageChangedDelegate?.Invoke(CurrentStageInfo);

			// Logs currentStage - 1, which is the stage just left, together with graduations
			// rounded to an integer and the current DPS and damage.
			FirebaseEventStageCleared((int)currentStage - 1, (int)Math.Round(AchievementsModel.GetGraduations()), Singleton<HeroesModel>.Instance.CurrentAllHeroDPS, Singleton<PlayerModel>.Instance.PlayerInfo.CurrentDamage);

		}

		public void UnlockNextStage()
		{
			UnlockedStage++;
			KillsInWave = 0;
			// The player has not yet visited the newly unlocked stage.
			BeenToLatestStage = false;
		}

		public int MoveToNextStage()
		{
			// If the player is behind the unlocked stage, they step forward one stage. If they are
			// at the latest stage, they can only advance by beating a boss, so a completed wave
			// here replaces the current enemy with a boss. Otherwise nothing changes.
			if (CurrentStage < UnlockedStage)
			{
				CurrentStage++;
				if (AtLatestStage)
					BeenToLatestStage = true;

				if (!USE_ONLY_MODEL)
				{
					StartCoroutine(RespawnEnemyAfterBoss());
				}
				else
				{
					RespawnEnemy();
					// 0.71 s matches the 0.7 s wait plus the 0.01 s tween delay in
					// RespawnEnemyAfterBoss.
					Singleton<ProgressToolController>.Instance.AddTime(0.71f);
				}
			}
			else if (WaveComplete)
			{
				// Cannot move to next stage without defeating a boss
				ClearCurrentEnemy();
				NextSpawnIsBoss = true;
				RespawnEnemy();
			}

			return CurrentStage;
		}

		public int GetNumOfEnemiesInWave()
		{
			// Convert.ToInt32 rounds the bonus to the nearest integer: base 10 plus a bonus of 1.6
			// gives 12.
			int extraEnemies = Convert.ToInt32(Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.MonstersRequiredToAdvance));
			return GameVarsModel.NumberOfMonstersInWave + extraEnemies;
		}


		IEnumerator RespawnEnemyAfterBoss()
		{
			// Waits for the stage switch, fires the progress and stage-changed events, then
			// respawns one tween tick later.
			yield return new WaitForSeconds(0.7f);
			StageProgressDelegates();
			LeanTween.delayedCall(0.01f, () => RespawnEnemy());
		}

		public void KillBossInTimeFail()
		{
			// Turning auto-advance off stops EnemyDeadHandler from scheduling the boss again
			// straight away. The respawn is then a normal enemy, because RespawnEnemy consumed the
			// boss flag when the boss spawned.
			Singleton<GameModel>.Instance.SetOptionsAutoAdvance(false);
			KillTimerOn = false;
			ClearCurrentEnemy();
			RespawnEnemy();
		}

		private void GameLoadedHandler()
		{
			// Progress is set, and its events raised, before the first enemy is spawned.
			SetStageProgress();
			RespawnEnemy();
			if (!USE_ONLY_MODEL)
			{
				Singleton<StageController>.Instance.GameLoadedHandler();
			}
		}


		/// <summary>
		/// isLoop means "respawn on the current stage after 0.7 s". It is cleared whenever
		/// MoveToNextStage takes over the respawn. At the max stage, kills only respawn. Below the
		/// latest unlocked stage, a kill moves forward only while auto-advance is on.
		/// </summary>
		private void EnemyDeadHandler(EnemyInfo enemy)
		{
			KillTimerOn = false;
			bool isLoop = true;
			bool isEnemyKill = false;

			// Does nothing in case player is at the max stage
			if (CurrentStage >= (int)GameVarsModel.GetMaxStage)
			{
				isLoop = true; // do not do anything
			}
			else
			if (AtLatestStage)
			{
				// For next stages:
				// The boss is spawned when the first stage battle is over. So no spawn here.

				// In case the monster is fought first (like when coming from another stage)
				// do not count as progression unless we need to.
				if (enemy.IsBoss)
				{
					AchievementsModel.AddAchieveMetric(Metrics.BossKills);
					// A boss kill unlocks the next stage and resets the kill count, then moves to
					// it; CurrentStage is now below UnlockedStage, so MoveToNextStage steps
					// forward.
					UnlockNextStage();

					if (!Singleton<GameModel>.Instance.OptionsAutoAdvance)
					{
						Singleton<GameModel>.Instance.SetOptionsAutoAdvance(true);
					}

					// The theme check uses the stage before moving: beating the boss of stage 5
					// switches the theme as the player enters stage 6.
					if (CurrentStage % 5 == 0)
					{
						isLoop = false;
						if (!USE_ONLY_MODEL)
						{
							Singleton<StageController>.Instance.MoveToNextTheme();
						}
						MoveToNextStage();
					}
					else
					{
						isLoop = false;
						MoveToNextStage();
					}
				}
				else
				{
					AchievementsModel.AddAchieveMetric(Metrics.Kills);
					// Kills past the wave size are not counted, so KillsInWave stays at the wave
					// size.
					if (!WaveComplete)
					{
						KillsInWave++;
						isEnemyKill = true;
					}
				}

				if (enemy.IsPinhata)
				{
					AchievementsModel.AddAchieveMetric(Metrics.Pinatas);
				}

				// Example with a wave of 10: the tenth kill sets the boss flag, and the respawn
				// below then creates the boss. Without auto-advance the player keeps fighting
				// normal enemies.
				if (WaveComplete && Singleton<GameModel>.Instance.OptionsAutoAdvance)
				{
					SetNextSpawnIsBoss(true);

					if (!USE_ONLY_MODEL)
					{
						Singleton<BossTextEvent>.Instance.PlayEvent(Singleton<StageModel>.Instance.CurrentStage % 5 == 0);
					}
				}

				if (isEnemyKill)
				{
					GameController.StageProgressUpdateDelegate?.Invoke();
				}
			}
			else
			{
				if (Singleton<GameModel>.Instance.OptionsAutoAdvance)
				{
					isLoop = false;
					Singleton<StageModel>.Instance.MoveToNextStage();
				}
			}

			if (isLoop)
			{
				if (!USE_ONLY_MODEL)
				{
					LeanTween.delayedCall(0.7f, () => RespawnEnemy());
				}
				else
				{
					RespawnEnemy();
					Singleton<ProgressToolController>.Instance.AddTime(0.7f);
				}
			}
		}

		#region StageFormulae
		public double GetStageTotalHP(int stage)
		{
			double allMonsterHP = 0;
			// Always counts ten normal enemies plus the boss, whatever the configured wave size.
			for (int i = 0; i < 10; i++)
				allMonsterHP += GetStageBaseHP(stage);
			allMonsterHP += GetBossHP(stage);
			return allMonsterHP;
		}

		/// <summary>
		/// Stage Base Monster HP up to the given stage number
		///
		/// Normal monster hp grows up to the level-off stage, then is multiplied with a lower growth.
		/// </summary>
		/// <param name="stage">Stage number</param>
		/// <returns></returns>
		public double GetStageBaseHP(int stage)
		{
			// Growth switches base after the level-off stage. With a level-off of 100, stage 120
			// gives MonsterHPBase1^100 * MonsterHPBase2^20, and stage 50 gives MonsterHPBase1^50.
			return
							   GameVarsModel.MonsterHPMultiplier *
				Math.Pow(GameVarsModel.MonsterHPBase1, Math.Min(stage, GameVarsModel.MonsterHPLevelOff)) *
				Math.Pow(GameVarsModel.MonsterHPBase2, Math.Max(stage - GameVarsModel.MonsterHPLevelOff, 0));
		}

		public double GetStageBaseGold(int stage)
		{
			// The gold factor grows linearly with stage until NoMoreMonsterGoldSlope. The gold
			// bonus is rounded up, so a bonus of 0.3 doubles the gold (ceil(1.3) = 2).
			return
				GetStageBaseHP(stage) *
				(GameVarsModel.MonsterGoldMultiplier + (GameVarsModel.MonsterGoldSlope * Math.Min(stage, GameVarsModel.NoMoreMonsterGoldSlope))) *
				(Math.Ceiling(1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GoldAll)));
		}

		public double GetStageBaseGoldNoMult(int stage)
		{
			return
				GetStageBaseHP(stage) *
				(GameVarsModel.MonsterGoldMultiplier + (GameVarsModel.MonsterGoldSlope * Math.Min(stage, GameVarsModel.NoMoreMonsterGoldSlope)));
		}

		public double GetStageBaseMultiplier()
		{
			// The multiplier doubles with the position in the theme: positions 1 to 5 give 2, 4,
			// 6, 7 and 10, because 8 is lowered to 7.
			float stageInTheme = StageInTheme + 1;
			float bossStageXMultiplier = stageInTheme * 2;
			if (bossStageXMultiplier == 8)
				bossStageXMultiplier = 7;
			return bossStageXMultiplier;
		}

		/// <summary>
		/// Boss HP for the given stage: base stage HP times the stage multiplier
		/// within the theme and the boss life bonus
		/// </summary>
		/// <returns>Boss HP for the given stage</returns>
		public double GetBossHP(int stage)
		{
			double baseHP = GetStageBaseHP(stage);
			// The multiplier comes from CurrentStage's position in its theme, not from the stage
			// argument.
			return baseHP * GetStageBaseMultiplier() *
				(1 + Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.BossLife));
		}

		/// <summary>
		/// Calculates the time it would take for the player to clear the current stage, 
		/// not counting any time cheats
		/// </summary>
		/// <returns>Time, in seconds</returns>
		public float TimeToFinishCurrentStage(int stageOffset = 0, bool forgetCurrentStage = false)
		{
			double dps = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
			double monsterDeathAnimationTime = GameVarsModel.MonsterDeathAnimationTime;

			double totalHP = 0;
			double totalTime = 0;
			// With forgetCurrentStage, stageOffset is used as an absolute stage number instead of
			// an offset.
			if (forgetCurrentStage)
			{
				totalHP = GetStageBaseHP(stageOffset) * 10;
				totalHP += GetBossHP(stageOffset);
			}
			else
			{
				totalHP = GetStageBaseHP(CurrentStage + stageOffset) * 10;
				totalHP += GetBossHP(CurrentStage + stageOffset);
			}
			if (dps == 0 && Singleton<PlayerModel>.Instance.DPSPlayer == 0)
				return float.MaxValue;
			// Time equals total HP over combined hero and player DPS, plus twelve death
			// animations. For example, 1200 HP at 100 DPS gives 12 s plus 12 *
			// MonsterDeathAnimationTime.
			totalTime = totalHP / (dps + Singleton<PlayerModel>.Instance.DPSPlayer) + monsterDeathAnimationTime + 11 * monsterDeathAnimationTime;

			return (float)totalTime;
		}

		/// <summary>
		/// Gets a string formatted version of the time it takes to overcome the current stage.
		/// </summary>
		/// <param name="stageOffset">Stage offset.</param>
		/// <returns>The time to finish stage.</returns>
		public string StringTimeToFinishCurrentStage(int stageOffset = 0)
		{
			float timeSec = TimeToFinishCurrentStage(stageOffset);
			return Utils.ShowTimeSpan(timeSec);
		}
		#endregion

		#region Utility
		private void LoadAllStageInfos()
		{
			fsData data = fsJsonParser.Parse(TapHeroValues.Stages);
			fsSerializer serializer = new fsSerializer();
			StageCloudInfo[] loadedStages = null;
			// Throws if deserialization fails or reports warnings; the stage table is then left as
			// it was.
			serializer.TryDeserialize(data, ref loadedStages).AssertSuccessWithoutWarnings();

			m_allStageInfos = new Dictionary<int, StageInfo>();

			foreach (var stageData in loadedStages)
			{
				// Enum.Parse throws on an unknown theme name, and Dictionary.Add throws on a
				// repeated stage number. The table is rebuilt from scratch on every config load.
				StageInfo info = new StageInfo((ThemeID)Enum.Parse(typeof(ThemeID), stageData.Theme), stageData.Boss, stageData.Enemies);
				m_allStageInfos.Add(stageData.Number, info);
			}
		}
		#endregion

		void FirebaseEventEnemyDead(int stage, int index, int quantity)
		{
			Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[] {
					new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
					new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, stage),
					new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterIndex, index),
					new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterQuantity, quantity)
			};
			Firebase.Analytics.FirebaseAnalytics.LogEvent(
			"Event_Enemy_Dead",
			parameters);
		}

		void FirebaseEventStageCleared(int stage, int graduation, double currentDps, double currentDmg)
		{
			Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[] {
					new Firebase.Analytics.Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
					new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, stage),
					new Firebase.Analytics.Parameter("Graduation", graduation),
					new Firebase.Analytics.Parameter("CurrentDPS", currentDps),
					new Firebase.Analytics.Parameter("CurrentDMG", currentDmg),
			};
			Firebase.Analytics.FirebaseAnalytics.LogEvent(
			"Event_Stage_Cleared",
			parameters);
		}
	}
}
