/*
 * Tracks achievement progress as one running count per Metrics value, indexed by the enum's
 * integer value. It also holds a flat list of achievement tiers, built from the cloud config once
 * PlayfabValues reports the config loaded. Each config entry expands into five tiers, each with
 * its own goal, reward and per-platform store IDs. Metric updates raise AchievementsChanged and
 * complete any unfinished tier of that metric whose goal is now reached, alerting the panel unless
 * USE_ONLY_MODEL is set. Save data pairs the counts with claim flags in tier order, so the tier
 * list must be built before saving or loading.
 */
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

namespace Telvano.TapHero
{
	/// <summary>
	/// One achievement tier: Id is the tier index 0 to 4 within its metric, and Cost is the count
	/// needed to complete it.
	/// </summary>
	public class AchieveInfo
	{
		public string GPGId;
		public string GCId;
		public int Id;
		public Metrics Metric;
		public double Cost;
		public int Reward;
		public bool Completed;
		public bool Claimed;
		public bool HasOnline;
		
		public AchieveInfo(Metrics metric, int id, string gcId, string gpgId, double cost, int reward, bool hasOnline)
		{
			Id = id;
			HasOnline = hasOnline;
			GCId = gcId;
			GPGId = gpgId;
			Metric = metric;
			Cost = cost;
			Reward = reward;
			Claimed = false;
			Completed = false;
		}

		/// <summary>
		/// Only sets Completed; Claimed is set by the load and reset paths.
		/// </summary>
		public void Complete()
		{
			Completed = true;
		}
	}

	public class AchievementsModel : Singleton<AchievementsModel>
	{
		private const int MAX_ACHIEVEMENTS_PER_METRIC = 5;

		/// <summary>
		/// When true, completing a tier updates only this model and skips the alert panel.
		/// </summary>
		public bool USE_ONLY_MODEL;

		/// <summary>
		/// Every tier of every configured metric, in config order and then tier order; claim flags
		/// are saved and restored by position in this list.
		/// </summary>
		public static List<AchieveInfo> Achieves;
		/// <summary>
		/// Running total per metric, indexed by (int)Metrics, so its length has to match the enum.
		/// </summary>
		public static double[] Counts;

		public static System.Action AchievementsChanged;

		#region Initialization

		private void Awake()
		{
			// Registers itself directly so Instance needs no scene search, then waits for the
			// config load to build the tier list.
			m_instance = this;

			PlayfabValues.OnConfigLoadedCallback += InitializeAchievementsInfo;
		}

		public string GetAchievementName(Metrics metric, int id) 
		{
			// Tier ids are 0-based but localization keys are 1-based: Kills tier 0 looks up
			// "ACH_KILLS_1".
			id++;
			return Singleton<LocalizationModel>.Instance.GetLocalizedString("ACH_" + metric.ToString().ToUpper() + "_" + id.ToString());
		}

		public string GetAchievementDescription(Metrics metric, string value)
		{
			// The metric-wide key is a format string whose {0} receives the given value.
			return string.Format (Singleton<LocalizationModel>.Instance.GetLocalizedString ("ACH_" + metric.ToString().ToUpper()), value);
		}

		#region GPGServices MARKET IDs

		/// <summary>
		/// Each table holds one store ID per tier, indexed by tier id 0 to 4; gc tables are read
		/// when ios is true, gpg tables otherwise.
		/// </summary>
		private static string[] gpgIDsKills = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsKills = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsGold = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsGold = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsHeroes = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsHeroes = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsHeroesDPS = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsHeroesDPS = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsBossKills = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsBossKills = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsHits = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsHits = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsHeroesLevel = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsHeroesLevel = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gpgIDsRewards = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		private static string[] gcIDsRewards = new string[]	{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        private static string[] gpgIDsActiveSkills = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsActiveSkills = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gpgIDsEquipment = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsEquipment = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gpgIDsGraduations = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsGraduations = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gpgIDsAmulets = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsAmulets = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        private static string[] gpgIDsStage = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsStage = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        private static string[] gpgIDsFragments = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsFragments = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        
        private static string[] gpgIDsCriticalHits = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsCriticalHits = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        private static string[] gpgIDsHeroLevelUp = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsHeroLevelUp = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        
        private static string[] gpgIDsPinatas = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsPinatas = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        
        private static string[] gpgIDsBurningPunches = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        private static string[] gcIDsBurningPunches = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        #endregion

        /// <summary>
        /// Parses the metric name back into Metrics and picks the matching table, so metrics
        /// without a table get string.Empty; id outside 0 to 4 throws on the array index.
        /// </summary>
        private string GetMarketsID(string metricstr, int id, bool ios)
		{
			Metrics metric = (Metrics)Utils.GetEnum(typeof(Metrics), metricstr);

            switch (metric)
			{
                default:
                    return string.Empty;

				case Metrics.Kills:
					return ios ? gcIDsKills[id] : gpgIDsKills[id];
				case Metrics.Gold:
					return ios ? gcIDsGold[id] : gpgIDsGold[id];
				case Metrics.Allies:
					return ios ? gcIDsHeroes[id] : gpgIDsHeroes[id];
				case Metrics.AlliesDPS:
                    return ios ? gcIDsHeroesDPS[id] : gpgIDsHeroesDPS[id];
				case Metrics.BossKills:
					return ios ? gcIDsBossKills[id] : gpgIDsBossKills[id];
				case Metrics.Hits:
					return ios ? gcIDsHits[id] : gpgIDsHits[id];
				case Metrics.AlliesLevel:
					return ios ? gcIDsHeroesLevel[id] : gpgIDsHeroesLevel[id];
				case Metrics.Rewards:
					return ios ? gcIDsRewards[id] : gpgIDsRewards[id];
                case Metrics.ActiveSkills:
                    return ios ? gcIDsActiveSkills[id] : gpgIDsActiveSkills[id];
                case Metrics.Equipment:
                    return ios ? gcIDsEquipment[id] : gpgIDsEquipment[id];
                case Metrics.Graduations:
                    return ios ? gcIDsGraduations[id] : gpgIDsGraduations[id];
                case Metrics.Gizmos:
                    return ios ? gcIDsAmulets[id] : gpgIDsAmulets[id];

                case Metrics.Stage:
                    return ios ? gcIDsStage[id] : gpgIDsStage[id];

                case Metrics.Fragments:
                    return ios ? gcIDsFragments[id] : gpgIDsFragments[id];

                case Metrics.CriticalHits:
                    return ios ? gcIDsCriticalHits[id] : gpgIDsCriticalHits[id];

                case Metrics.HeroLevelUp:
                    return ios ? gcIDsHeroLevelUp[id] : gpgIDsHeroLevelUp[id];

                case Metrics.Pinatas:
                    return ios ? gcIDsPinatas[id] : gpgIDsPinatas[id];

                case Metrics.BurningPunches:
                    return ios ? gcIDsBurningPunches[id] : gpgIDsBurningPunches[id];
            }
		}
		#endregion

		/// <summary>
		/// Replaces any earlier counts with a fresh zeroed array, one slot per metric, and returns
		/// that same array.
		/// </summary>
		public static double[] GetSetEmptyAchievements()
		{
			int lenght = System.Enum.GetValues(typeof(Metrics)).Length;
			Counts = new double[lenght];

			for (int i = 0; i < lenght;)
			{
				Counts[i++] = 0;
			}

			return GetAchievements();
		}

		/// <summary>
		/// True once any tier is completed or claimed; Achieves must already be built.
		/// </summary>
		public static bool AnyAchieveCompleted()
		{
			foreach (AchieveInfo achieve in Achieves)
			{
				if (achieve.Completed || achieve.Claimed)
				{
					return true;
				}
			}

			return false;
		}

		public static double[] GetAchievements()
		{
			return Counts;
		}

		/// <summary>
		/// Zeroes one metric and notifies listeners, but leaves the Completed flags untouched.
		/// </summary>
		public static void ResetAchieveMetric(Metrics metric)
		{
			int index = (int)metric;
			Counts[index] = 0;

			if (AchievementsChanged != null) AchievementsChanged();
		}

		/// <summary>
		/// Adds value to the running count, notifies listeners, then completes each unfinished tier
		/// of this metric whose Cost is now reached: with Cost 100, adding 30 to a count of 80
		/// gives 110 and completes it.
		/// </summary>
		public static void AddAchieveMetric(Metrics metric, double value = 1)
		{
			int index = (int)metric;
			Counts[index] += value;

			double metricValue = Counts[index];

			if(AchievementsChanged != null) AchievementsChanged();

			foreach( AchieveInfo achieve in Achieves )
			{
				// Several tiers can complete in one call, and each one raises its own alert.
				if(!achieve.Completed && achieve.Metric == metric &&  metricValue >= achieve.Cost )
				{
					achieve.Complete();

					if( !Singleton<AchievementsModel>.Instance.USE_ONLY_MODEL )
					{
						Singleton<UIAlertPlayerPanel>.Instance.UnknownAchieveUnlocked();
					}
				}
			}
		}

		/// <summary>
		/// Keeps the highest value seen instead of a sum: a count of 50 ignores 40 and becomes 60
		/// when given 60; listeners and tier checks run only when the value rises.
		/// </summary>
		public static void HigherAchieveMetric(Metrics metric, double value)
		{
			int index = (int)metric;

			if (value > Counts [index]) {

				Counts [index] = value;

				double metricValue = Counts [index];

				if (AchievementsChanged != null) AchievementsChanged ();

				foreach (AchieveInfo achieve in Achieves) {
					if (!achieve.Completed && achieve.Metric == metric && metricValue >= achieve.Cost) {
						achieve.Complete ();

						if (!Singleton<AchievementsModel>.Instance.USE_ONLY_MODEL) {
							Singleton<UIAlertPlayerPanel>.Instance.UnknownAchieveUnlocked ();
						}
					}
				}
			}
		}

		/// <summary>
		/// Restores counts from their short-string form. Metrics beyond the model's count array
		/// stay 0, and extra saved entries are ignored.
		/// </summary>
		internal void SetModel(TapHeroPlayfabDataModel.PlayfabAchievementsModel model)
		{
			int lenght = System.Enum.GetValues(typeof(Metrics)).Length;
			Counts = new double[lenght];
			
			for (int i = 0; i < lenght; i++)
			{
				if(i < model.Counts.Length)
					Counts[i] = Utils.ShowShortStringInDouble(model.Counts[i]);
				else
					Counts[i] = 0;
			}

			// Claims are matched to Achieves by position; tiers past the end of the saved list
			// become unclaimed.
			int j = 0;
			
			foreach (var  achieve in Achieves)
			{
				if (model.Claims.Count > j)
				{
					achieve.Claimed = model.Claims[j];
				}
				else
				{
					achieve.Claimed = false;
				}
				j++;
			}
			
			// Invoked without a null check, so a listener must be subscribed; Completed flags are
			// not recomputed from the restored counts.
			AchievementsChanged();
		}

		/// <summary>
		/// Resets and then adds, so the count ends at exactly value and listeners fire twice; tiers
		/// already completed stay completed even if value is lower.
		/// </summary>
		public static void SetAchieveMetric(Metrics metric, double value)
		{
			ResetAchieveMetric(metric);
			AddAchieveMetric(metric, value);
		}

		public static double GetGold()
		{
			return Counts[((int)Metrics.Gold)];
		}

		public static double GetHits()
		{
			return Counts [(int)Metrics.Hits];
		}

        public static double GetCriticalHits()
        {
            return Counts[(int)Metrics.CriticalHits];
        }

        public static double GetKills()
		{
			return Counts [(int)Metrics.Kills];
		}

		public static double GetBossKills()
		{
			return Counts [(int)Metrics.BossKills];
		}

        public static double GetPinatas()
        {
            return Counts[(int)Metrics.Pinatas];
        }

        public static double GetAlliesLevel()
		{
			return Counts [(int)Metrics.AlliesLevel];
		}

        public static double GetHighestLevel()
        {
            return Counts[(int)Metrics.Stage];
        }

        public static double GetGraduations()
        {
            return Counts[(int)Metrics.Graduations];
        }

        public static double GetFragments()
        {
            return Counts[(int)Metrics.Fragments];
        }

        public static double GetGizmos()
        {
            return Counts[(int)Metrics.Gizmos];
        }

        public static double GetRewards()
        {
            return Counts[(int)Metrics.Rewards];
        }

        /// <summary>
        /// Completes every tier whose GPGId or GCId equals the given ID, without changing counts or
        /// showing an alert.
        /// </summary>
        public static void AchieveCompleted(string achieveId)
		{
			foreach (AchieveInfo achieve in AchievementsModel.Achieves)
			{
				if (string.Equals( achieveId, achieve.GPGId ) || string.Equals( achieveId, achieve.GCId ))
				{
					achieve.Complete();
				}
			}
		}

		#region Save / Load

		/// <summary>
		/// Counts go out as short strings and claims as one flag per tier in Achieves order, which
		/// is the layout SetModel reads back.
		/// </summary>
		public TapHeroPlayfabDataModel.PlayfabAchievementsModel GetSaveData()
		{
			var model = new TapHeroPlayfabDataModel.PlayfabAchievementsModel(Counts.Length);


			for (int i = 0; i < Counts.Length; i++)
			{
				model.Counts[i] = Utils.ShowDoubleInShortString(Counts[i]);
			}

			foreach (var achieve in Achieves)
			{
				model.Claims.Add(achieve.Claimed);
			}

			return model;
		}

		/// <summary>
		/// Entries are unboxed with direct casts, so counts must be boxed doubles and claims boxed
		/// bools; metrics past the loaded counts stay 0.
		/// </summary>
		public void LoadSaveData(List<object> counts)
		{
			Counts = new double[System.Enum.GetValues(typeof(Metrics)).Length];

			int index = 0;
			for ( index = 0; index < 14; index++ ) // this list holds 14 counts, then the claims
			{
				Counts[index] = (double)counts[index];
			}

			foreach (var achieve in Achieves)
			{
				achieve.Claimed = (bool)counts[index];
				index++;
			}

			AchievementsChanged();
		}

		#endregion

		/// <summary>
		/// Clears counts and completion like ResetAchievementsInfo, and also clears claims, which
		/// that method keeps.
		/// </summary>
		public void HardReset()
		{
			ResetAchievementsInfo();

			foreach (var achieve in Achieves)
				achieve.Claimed = false;
		}

		/// <summary>
		/// Zeroes every count and every Completed flag but keeps Claimed.
		/// </summary>
		public void ResetAchievementsInfo()
		{
			Counts = new double[System.Enum.GetValues(typeof(Metrics)).Length];
			for ( int i = 0; i < Counts.Length; )
			{
				Counts[i++] = 0;
			}

			foreach (var achieve in Achieves)
				achieve.Completed = false;
		}


		/// <summary>
		/// Shape of one config entry: Order gives the Metrics value, Metric its name, and Goal1-5
		/// with Reward1-5 the five tiers.
		/// </summary>
		private class AchievementsCloudInfo
		{
			public int Order;
			public string Metric;
			public double Goal1, Goal2, Goal3, Goal4, Goal5;
			public int Reward1, Reward2, Reward3, Reward4, Reward5;
			public bool HasOnline;
		}

		/// <summary>
		/// Maps tier id 0 to 4 onto Goal1 to Goal5; any other id yields 0.
		/// </summary>
		private double GetGoalTier(AchievementsCloudInfo achievement, int id)
		{
			switch (id)
			{
				case 0: return achievement.Goal1;
				case 1: return achievement.Goal2;
				case 2: return achievement.Goal3;
				case 3: return achievement.Goal4;
				case 4: return achievement.Goal5;
				default: return 0;
			}
		}

		/// <summary>
		/// Same mapping as GetGoalTier, for Reward1 to Reward5.
		/// </summary>
		private int GetRewardTier(AchievementsCloudInfo achievement, int id)
		{
			switch (id)
			{
				case 0: return achievement.Reward1;
				case 1: return achievement.Reward2;
				case 2: return achievement.Reward3;
				case 3: return achievement.Reward4;
				case 4: return achievement.Reward5;
				default: return 0;
			}
		}

		public void InitializeAchievementsInfo()
		{
			// Reads the achievements JSON from TapHeroValues; AssertSuccessWithoutWarnings throws
			// if deserialization fails or reports warnings.
			fsData data = fsJsonParser.Parse(TapHeroValues.Achievements);

			List<AchievementsCloudInfo> achievements = null;

			fsSerializer serializer = new fsSerializer();

			serializer.TryDeserialize(data, ref achievements).AssertSuccessWithoutWarnings();


			// Rebuilds the tier list and zeroes all counts, so saved progress has to be applied
			// after this runs.
			Achieves = new List<AchieveInfo>();
			GetSetEmptyAchievements();

			foreach (AchievementsCloudInfo info in achievements)
			{
				//If the metric doesn't exist in the code, ignore it.
				if (!System.Enum.IsDefined(typeof(Metrics), info.Metric)) continue;

				// The tier's Metrics value comes from Order, while the Metric name only decides
				// inclusion and the store IDs, so the two must agree.
				int metricOrder = info.Order;
				
				// Five tiers per entry: an entry with Goal1 10 and Goal2 50 yields tiers 0 and 1
				// with costs 10 and 50.
				for (int i = 0; i < MAX_ACHIEVEMENTS_PER_METRIC; i++)
				{
					string gcId = GetMarketsID(info.Metric, i, true);
					string gpgId = GetMarketsID(info.Metric, i, false);
					double goal = GetGoalTier(info, i);
					int reward = GetRewardTier(info, i);

					AchieveInfo achieve = new AchieveInfo((Metrics)metricOrder, i, gcId, gpgId, goal, reward, info.HasOnline);
					Achieves.Add(achieve);
				}
			}
		}
	}
}
