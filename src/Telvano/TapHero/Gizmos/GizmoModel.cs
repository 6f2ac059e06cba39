/*
 * Keeps the player's gizmos: the catalog of gizmo definitions parsed from remote config, each
 * gizmo's level, and the fragments spent levelling it. It turns these into stat bonuses on
 * PlayerModel. LoadAllGizmos must fill the catalog before save data arrives, because
 * SetGizmoLevels and SetGizmoFragmentsSpent keep only IDs the catalog knows. Buying draws a random
 * unowned gizmo and charges fragments by a cost that grows with the owned count. Levelling up
 * removes the gizmo's bonus before changing its level and adds it back after, and converting
 * removes it and sets the level to zero. Each purchase, upgrade and dismantle is logged as a
 * Firebase Analytics event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Analytics;
using FullSerializer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telvano.TapHero
{
	public class GizmoModel : Singleton<GizmoModel>
	{
		// PROPERTIES ====================================================================================================================

		private void Awake() {
                // Registers as the singleton instance, then subscribes to the save-load and
                // config-load events; OnDestroy removes both subscriptions.
                m_instance = this;
                GameController.SaveLoadedDelegate += GameLoadedHandler;
                PlayfabValues.OnConfigLoadedCallback += LoadAllGizmos;
            }


        /// <summary>
        /// Catalog of gizmo definitions keyed by ID, filled by LoadAllGizmos. Its keys decide which
        /// IDs the setters accept and which gizmos BuyGizmo can draw.
        /// </summary>
        private Dictionary<GizmoID, GizmoInfo> m_gizmoInfos = new Dictionary<GizmoID, GizmoInfo>();
		private Dictionary<GizmoID, GizmoInfo> GizmoInfos { get { return m_gizmoInfos; } set { m_gizmoInfos = value; } }

		/// <summary>
		/// Level per gizmo. A level of 0 and an absent key both mean not owned, since ownership
		/// checks test Value &gt; 0.
		/// </summary>
		private Dictionary<GizmoID, ObscuredInt> m_gizmoLevels = new Dictionary<GizmoID, ObscuredInt>();
		public Dictionary<GizmoID, ObscuredInt> GizmoLevels { get { return m_gizmoLevels; } set { m_gizmoLevels = value; } }

		/// <summary>
		/// Fragments spent on level-ups per gizmo. Only LevelUp adds to it, through
		/// TrackGizmoFragmentsSpent, and Convert sets it back to 0; the purchase price is never
		/// recorded here.
		/// </summary>
		private Dictionary<GizmoID, ObscuredDouble> m_gizmoFragmentsSpent = new Dictionary<GizmoID, ObscuredDouble>();
		public Dictionary<GizmoID, ObscuredDouble> GizmoFragmentsSpent{ get { return m_gizmoFragmentsSpent; } set { m_gizmoFragmentsSpent = value; } }

		public int OwnedGizmoCount { get { return GizmoLevels.Where(x => x.Value > 0).Count(); } }

		public int GizmoCount { get { return m_gizmoInfos.Count; } }

		public GizmoID[] OwnedGizmos { get { return GizmoLevels.Where(x => x.Value > 0).Select(x => x.Key).ToArray(); } }

		/// <summary>
		/// Seed for the next purchase draw. 0 means no seed is set, so BuyGizmo draws from the
		/// current Random state; a positive value reseeds Random first, which makes the pick
		/// repeatable. SetModel restores it from the cloud model.
		/// </summary>
		public int NextGizmoSeed = 0;

		/// <summary>
		/// Price of the next purchase is floor(n * base^n) with n = owned + 1. With two gizmos
		/// owned and GizmoCostBase 1.5, n = 3, and 3 * 3.375 = 10.125 floors to 10.
		/// </summary>
		public double NextGizmoCost {
			get {
				int currentOwnedGizmo = OwnedGizmoCount + 1;
				var gizmoCostBase = GameVarsModel.GizmoCostBase;

				return Math.Floor(currentOwnedGizmo * Math.Pow(gizmoCostBase, currentOwnedGizmo));
			}	
		}

		/// <summary>
		/// Same formula with n equal to the owned count, so with none owned it gives 0 * base^0 =
		/// 0.
		/// </summary>
		public double CurrentGizmoCost {
			get {
				int currentOwnedGizmo = OwnedGizmoCount;
				var gizmoCostBase = GameVarsModel.GizmoCostBase;

				return Math.Floor(currentOwnedGizmo * Math.Pow(gizmoCostBase, currentOwnedGizmo));
			}	
		}

		/// <summary>
		/// The summed gizmo damage bonus is scaled by the boost stat: an AllDamageGizmo of 0.5 with
		/// a GizmoDamageBoost of 0.2 gives 0.5 * 1.2 = 0.6.
		/// </summary>
		public double GizmoDamageBonus {
			get { return PlayerModel.Instance.GetStatBonus(BonusType.AllDamageGizmo) * (1f + PlayerModel.Instance.GetStatBonus(BonusType.GizmoDamageBoost)); }
		}
		// ---------------------------------------------------------------------------------------------------------------------------------











		// INITIALIZATION ================================================================================================================

		private void OnDestroy() {
                // remove listener when game is restarted to avoid multiple calls
                GameController.SaveLoadedDelegate -= GameLoadedHandler;
                PlayfabValues.OnConfigLoadedCallback -= LoadAllGizmos;
            }


        /// <summary>
        /// Rebuilds the levels from save data and drops IDs absent from the catalog, so it must run
        /// after LoadAllGizmos or every entry is discarded.
        /// </summary>
        public void SetGizmoLevels(Dictionary<GizmoID, ObscuredInt> levelDict) {
			m_gizmoLevels = new Dictionary<GizmoID, ObscuredInt>();

			// copy the values by hand - probably not needed and slower but safer that way
			foreach (KeyValuePair<GizmoID, ObscuredInt> kvp in levelDict){
				if (m_gizmoInfos.ContainsKey(kvp.Key)){
					m_gizmoLevels.Add(kvp.Key, kvp.Value);
				}
			}
		}

		/// <summary>
		/// Applies the same catalog filter as SetGizmoLevels and turns each plain double into an
		/// ObscuredDouble.
		/// </summary>
		public void SetGizmoFragmentsSpent(Dictionary<GizmoID, double> fragmentsSpentDict) {
			m_gizmoFragmentsSpent = new Dictionary<GizmoID, ObscuredDouble>();
			foreach (KeyValuePair<GizmoID, double> kvp in fragmentsSpentDict){
				GizmoID gizmoID = kvp.Key;
				var fragmentsSpent = (ObscuredDouble)kvp.Value;

				// copy the values by hand - probably not needed and slower but safer that way
				if (m_gizmoInfos.ContainsKey(gizmoID)){
					m_gizmoFragmentsSpent.Add(gizmoID, fragmentsSpent);
				}
			}
		}

		/// <summary>
		/// Recomputes fragments spent from the levels alone by summing GetLevelCost from level 2 up
		/// to the current level. A gizmo at level 3 totals GetLevelCost(2) + GetLevelCost(3), and a
		/// gizmo at level 0 or 1 gets no entry. Every key in the level map must be in the catalog,
		/// because the indexer throws on a missing one.
		/// </summary>
		public void FixGizmoRelicsSpent() {
			m_gizmoFragmentsSpent = new Dictionary<GizmoID, ObscuredDouble>();
			foreach (KeyValuePair<GizmoID,ObscuredInt> kvp in m_gizmoLevels){ //loop through those that player owns
				double spentRelics = 0;
				for (int i=2;i<= kvp.Value;i++){ //loop through LEVELS
					spentRelics += m_gizmoInfos[kvp.Key].GetLevelCost(i);
				}
				if (spentRelics >0)
					m_gizmoFragmentsSpent.Add(kvp.Key,spentRelics);
			}
		}

		// With online games, GameController.SaveLoadedDelegate can be executed multiple times.
		// This flag records whether it has already run once.
		private bool m_modelInitialized = false;
		/// <summary>
		/// Runs on each save load and adds the stat bonus of every owned gizmo; the flag only tells
		/// the first run apart from later ones.
		/// </summary>
		private void GameLoadedHandler() {
			ApplyAllGizmoBonuses();

			if (m_modelInitialized) {
				var currFragments = PlayerModel.Instance.Fragments;
				foreach(ObscuredDouble fragments in m_gizmoFragmentsSpent.Values) {
					currFragments += fragments;
				}
			} else {
				m_modelInitialized = true;
			}
		}











		// MODULE DATA FROM AND TO CLOUD ======================================================================================

		public void SetModel(TapHeroPlayfabDataModel.PlayfabGizmoModel model) {
			// Needs to be formatted for obscured types
			GizmoLevels = new Dictionary<GizmoID, ObscuredInt>(); //empty the current collection.
			// Copies plain ints from the cloud model into obscured values; unlike SetGizmoLevels,
			// this applies no catalog filter.
			foreach (KeyValuePair<GizmoID, int> kvp in model.GizmoLevels){
				GizmoLevels.Add(kvp.Key, kvp.Value);
			}

			NextGizmoSeed = model.NextGizmoSeed;

			GizmoFragmentsSpent = new Dictionary<GizmoID, ObscuredDouble>();
			foreach (GizmoID key in model.GizmoFragmentsSpent.Keys) {
				// Each stored spent amount goes through Utils.ShowShortStringInDouble before it is
				// kept as an obscured double.
				GizmoFragmentsSpent[key] = Utils.ShowShortStringInDouble(model.GizmoFragmentsSpent[key]);
			}


			if (m_gizmoLevels == null)
				m_gizmoLevels = new Dictionary<GizmoID, ObscuredInt>();
			if (m_gizmoInfos == null)
				m_gizmoInfos = new Dictionary<GizmoID, GizmoInfo>();
		}
		// ---------------------------------------------------------------------------------------------------------------------------------











		// ACTIONS ===========================================================================================================


		public void ApplyAllGizmoBonuses() {
			// Skips gizmos at level 0 and IDs the catalog lacks, for which GetGizmoInfo returns
			// null.
			foreach(KeyValuePair<GizmoID, ObscuredInt> gizmo in m_gizmoLevels) {
				if (gizmo.Value != 0) {
					GizmoInfo gizmoInfo = GetGizmoInfo(gizmo.Key);
					if (gizmoInfo != null) {
						AddBonus(gizmoInfo);
					}
				}
			}
		}

		/// <summary>
		/// Mirror of ApplyAllGizmoBonuses: it removes the same two contributions for each owned
		/// gizmo.
		/// </summary>
		public void RemoveAllAmuletBonuses() {
			foreach (KeyValuePair<GizmoID, ObscuredInt> gizmo in m_gizmoLevels) {
				if (gizmo.Value != 0) {
					GizmoInfo gizmoInfo = GetGizmoInfo(gizmo.Key);
					if (gizmoInfo != null) {
						RemoveBonus(gizmoInfo);
					}
				}
			}
		}

		/// <summary>
		/// Reading a missing ID inserts it at level 0 as a side effect, so calling it while
		/// enumerating m_gizmoLevels would modify the collection during the loop.
		/// </summary>
		public int GetGizmoLevel(GizmoID gizmoID) {
			if (!m_gizmoLevels.ContainsKey(gizmoID)) {
				m_gizmoLevels[gizmoID] = 0;
			}
			return m_gizmoLevels[gizmoID];
		}

		/// <summary>
		/// Returns null for an unknown ID and logs a warning only in test mode; callers that
		/// dereference the result need the ID to be in the catalog.
		/// </summary>
		public GizmoInfo GetGizmoInfo(GizmoID gizmoID) {
			if (GizmoInfos.ContainsKey(gizmoID)) {
				return GizmoInfos[gizmoID];
			}
			else {
				if (GameModel.IsTestMode) {
					Debug.LogWarning(gizmoID.ToString() + " not found in allAmuletsInfo.");
				}
				return null;
			}
		}

		/// <summary>
		/// Accumulates level-up costs; the first call for an ID starts from 0.
		/// </summary>
		private void TrackGizmoFragmentsSpent(GizmoID gizmoID, double amount) {
			if (!m_gizmoFragmentsSpent.ContainsKey(gizmoID)) {
				m_gizmoFragmentsSpent[gizmoID] = 0;
			}
			m_gizmoFragmentsSpent[gizmoID] = m_gizmoFragmentsSpent[gizmoID] + amount;
		}

		/// <summary>
		/// Like GetGizmoLevel, this inserts a 0 entry for an unknown ID.
		/// </summary>
		public double GetGizmoFragmentsSpent(GizmoID gizmoID) {
			if (!m_gizmoFragmentsSpent.ContainsKey(gizmoID)) {
				m_gizmoFragmentsSpent[gizmoID] = 0;
			}
			return m_gizmoFragmentsSpent[gizmoID];
		}


		// ---------------------------------------------------------------------------------------------------------------------------
		// ACTIONS:: Amulet BUY ==================================================================================

		public bool BuyGizmo() {

			var cost = NextGizmoCost;

			// The fragment check comes first, so a purchase the player cannot afford changes no
			// state.
			if (PlayerModel.Instance.Fragments < cost) {
				Debug.LogError("Not enough Fragments to buy gizmo!");
				NotificationsPanel.Instance.ShowLocalizedText("NOTIFICATION_FRAGMENTS_POOR", NotificationType.Error);
				SoundModel.Instance.Play(SoundEnum.UIError);
				return false;
			}

			// find all gizmos that is not owned
			GizmoID[] allGizmos = GizmoInfos.Select(x => x.Key).ToArray();
			// The unowned set is the catalog keys minus the owned IDs: a dictionary is filled with
			// every key, then each owned one is removed.
			GizmoID[] alreadyBoughtGizmos = OwnedGizmos;

			var tempDict = new Dictionary<GizmoID,GizmoID>();

			for (int i=0 ; i< allGizmos.Length ; i++) {
				tempDict[allGizmos[i]] = allGizmos[i];
			}
			for (int i=0 ; i< alreadyBoughtGizmos.Length ; i++) {
				tempDict.Remove(alreadyBoughtGizmos[i]);
			}

			var unownedGizmos = new List<GizmoID>();
			foreach (GizmoID gID in tempDict.Keys)
				unownedGizmos.Add(gID);


			// When every catalog gizmo is already owned, the method returns false before any
			// fragments are taken.
			if (unownedGizmos.Count <= 0) {
				return false;
			}

			// get a random description from gizmo from the temp list (not owned yet)
			if(NextGizmoSeed > 0)
				UnityEngine.Random.InitState(NextGizmoSeed);

			// Random.Range with int arguments excludes the upper bound, so the index falls in
			// 0..Count-1.
			GizmoInfo unownedGizmoInfo = GetGizmoInfo(unownedGizmos[UnityEngine.Random.Range(0, unownedGizmos.Count)]);

			// The next seed is drawn from the just-seeded sequence in 1..9999, so it is never 0.
			// Random is then reseeded from the tick count, so later randomness does not follow the
			// seeded sequence.
			NextGizmoSeed = UnityEngine.Random.Range(1,10000);
			UnityEngine.Random.InitState(Environment.TickCount);

			
			PlayerModel.Instance.AddFragment(-cost);
			PlayerModel.Instance.FirebaseCurrencyEvents("Fragments", -cost, "BuyGizmo");

			// The level is set to 1 before AddBonus runs; the purchase cost is not recorded in
			// fragments spent.
			m_gizmoLevels[unownedGizmoInfo.GizmoID] = 1;
			AddBonus(unownedGizmoInfo);

			// The achievement metric receives the new owned count.
			AchievementsModel.HigherAchieveMetric(Metrics.Gizmos, OwnedGizmos.Count());

			ModalPanelModel.Instance.CreateGizmoPresentationModalPanel(unownedGizmoInfo.GizmoID);

			// For a purchase, price carries the fragment cost and value is 0.
			FirebaseEventGizmosChanged((int)unownedGizmoInfo.GizmoID,unownedGizmoInfo.GetGizmoAnalyticsName(),unownedGizmoInfo.Level,unownedGizmoInfo.BonusType.ToString(),cost,0,AllGizmoBonusReadable(),"purchase");

			return true;
		}



		// ---------------------------------------------------------------------------------------------------------------------------
		// ACTIONS:: Amulet LEVEL UP ===============================================================================

		public void LevelUp(GizmoID gizmoID) {
			GizmoInfo gizmoInfo = GetGizmoInfo(gizmoID);

			// The upgrade is rejected when fragments are short or the gizmo is at max level. The
			// info is dereferenced at once, so the ID must be in the catalog.
			if (PlayerModel.Instance.Fragments < gizmoInfo.LevelUpCost) {
				Debug.LogError("Not enough fragments to level up gizmo!");
				return;
			}

			if (gizmoInfo.AtMaxLevel) {
				Debug.LogError("Gizmo at max level");
				return;
			}

			// Removing before the level rises and adding after means the amount taken out is
			// whatever GizmoInfo reports before the upgrade, and the amount put back is what it
			// reports after.
			RemoveBonus(gizmoInfo);

			// The cost is truncated to int only for the analytics event; the fragment deduction
			// uses the full double.
			int cost = (int)(gizmoInfo.LevelUpCost);
			
			PlayerModel.Instance.AddFragment(-gizmoInfo.LevelUpCost);
			PlayerModel.Instance.FirebaseCurrencyEvents("Fragments", -gizmoInfo.LevelUpCost, "LevelUpGizmo");
			TrackGizmoFragmentsSpent(gizmoInfo.GizmoID, gizmoInfo.LevelUpCost);
			// GetGizmoLevel returns 0 for an ID with no entry, so such a gizmo ends at level 1.
			m_gizmoLevels[gizmoID] = GetGizmoLevel(gizmoID) + 1;

			AddBonus(gizmoInfo);

			FirebaseEventGizmosChanged((int)gizmoInfo.GizmoID,gizmoInfo.GetGizmoAnalyticsName(),gizmoInfo.Level,gizmoInfo.BonusType.ToString(),cost,0,AllGizmoBonusReadable(),"upgrade");

		}
		// ---------------------------------------------------------------------------------------------------------------------------


		// ---------------------------------------------------------------------------------------------------------------------------
		// ACTIONS:: Amulet CONVERT ====================================================================================================

		public void Convert(GizmoID gizmoID) {
			// Only owned gizmos can be converted. The check itself inserts a 0 level for an
			// unknown ID.
			if (GetGizmoLevel(gizmoID) == 0) {
				Debug.LogError("Attempt to convert an gizmo not owned!");
				return;
			}

			GizmoInfo gizmoInfo = GetGizmoInfo(gizmoID);

			int amuletRefundCost = gizmoInfo.RefundCost;

			// Diamonds are checked and paid first; the fragment refund is added only after that.
			if (!PlayerModel.Instance.CheckIfEnoughDiamond(amuletRefundCost, "Convert." + gizmoID)) {
				Debug.LogError("Not enough diamonds to convert gizmo!");
				return;
			}

			PlayerModel.Instance.AddDiamond(-amuletRefundCost);

			double fragmentRefund = gizmoInfo.RefundAmount;
			PlayerModel.Instance.AddFragment(fragmentRefund);
			PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", -amuletRefundCost, "DismantleGizmo");
			PlayerModel.Instance.FirebaseCurrencyEvents("Fragments", fragmentRefund, "DismantleGizmo");


			var convertedMessage = LocalizationModel.Instance.GetLocalizedString("CONVERTED_MESSAGE");

			// The plural text is chosen only when the refund exceeds 1, so a refund of exactly 1
			// uses the singular text.
			if (fragmentRefund > 1)
				convertedMessage = LocalizationModel.Instance.GetLocalizedString("CONVERTED_MESSAGE_PLURAL");


			Debug.Log("TODO: show notification: "+ String.Format(convertedMessage, gizmoInfo.GetGizmoLocalizedName(),fragmentRefund) );



			// Spent fragments are cleared and the bonus is removed before the level drops to 0,
			// the same remove-then-change order LevelUp uses.
			GizmoFragmentsSpent[gizmoID] = 0;

			RemoveBonus(gizmoInfo);
			m_gizmoLevels[gizmoID] = 0;

			SoundModel.Instance.Play(SoundEnum.CollectDiamond);

			// Removes this gizmo's entry from the panel list.
			MenuInstances.Instance.GizmosPanel.RemoveItemByAmuletID(gizmoID);

			// For a dismantle, price carries the fragment refund and value carries the diamond
			// cost.
			FirebaseEventGizmosChanged((int)gizmoInfo.GizmoID,gizmoInfo.GetGizmoAnalyticsName(),gizmoInfo.Level,gizmoInfo.BonusType.ToString(),fragmentRefund,amuletRefundCost,AllGizmoBonusReadable(),"dismantle");
		}
		// ---------------------------------------------------------------------------------------------------------------------------


		private void AddBonus(BonusType bonusType, float magnitude) {
			PlayerModel.Instance.AddStatBonus(bonusType, magnitude);
		}

		/// <summary>
		/// Each gizmo contributes twice: TotalBonus to its own bonus type, and
		/// TotalDamageBonusWithoutBoost to AllDamageGizmo, which GizmoDamageBonus then scales by
		/// the boost. RemoveBonus subtracts the same pair.
		/// </summary>
		private void AddBonus(GizmoInfo gizmoInfo) {
			AddBonus(gizmoInfo.BonusType, gizmoInfo.TotalBonus);
			AddBonus(BonusType.AllDamageGizmo, gizmoInfo.TotalDamageBonusWithoutBoost);
		}
		private void RemoveBonus(BonusType bonusType, float magnitude) {
			PlayerModel.Instance.RemoveStatBonus(bonusType, magnitude);
		}

		private void RemoveBonus(GizmoInfo gizmoInfo) {
			RemoveBonus(gizmoInfo.BonusType, gizmoInfo.TotalBonus);
			RemoveBonus(BonusType.AllDamageGizmo, gizmoInfo.TotalDamageBonusWithoutBoost);
		}

		/// <summary>
		/// Replaces both maps with empty ones and rebuilds the panel list. It touches no stat bonus
		/// on PlayerModel, so RemoveAllAmuletBonuses has to run first if those should go too.
		/// </summary>
		public void ResetGizmos() {
			m_gizmoLevels = new Dictionary<GizmoID, ObscuredInt>();
			m_gizmoFragmentsSpent = new Dictionary<GizmoID, ObscuredDouble>();
			MenuInstances.Instance.GizmosPanel.LoadScrollList(true);
		}

		/// <summary>
		/// Builds one "Type_value_" entry per distinct bonus type among owned gizmos. Two owned
		/// GoldDrop gizmos yield a single GoldDrop entry, whose value is the player's total stat
		/// bonus for that type rather than either gizmo's share. The result is empty when nothing
		/// is owned.
		/// </summary>
		public string AllGizmoBonusReadable(){
			string allBonus = string.Empty;
			GizmoID[] allGizmos = OwnedGizmos;
			var listedBonuses = new List<BonusType>();
			for (int i=0;i<allGizmos.Length;i++){
				BonusType bonus = GizmoInfos[allGizmos[i]].BonusType;
				if (!listedBonuses.Contains(bonus)){
					listedBonuses.Add(bonus);
					double val = PlayerModel.Instance.GetStatBonus(bonus);
					allBonus += bonus.ToString()+"_"+Utils.DoubleToFloat(val).ToString()+"_";
				}
			}

			return allBonus;
		}
		// ---------------------------------------------------------------------------------------------------------------------------






		// GIZMOS DATA FROM PLAYFAB ==============================================================================



		void LoadAllGizmos() {

			// Parses the remote JSON list with FullSerializer; AssertSuccessWithoutWarnings throws
			// on any failure or warning.
			fsData fsJson = fsJsonParser.Parse(TapHeroValues.Gizmos);
            List<GizmosCloudInfo> gizmosCloudInfo = null;
            fsSerializer serializer = new fsSerializer();
            serializer.TryDeserialize(fsJson, ref gizmosCloudInfo).AssertSuccessWithoutWarnings();


			//for each gizmo in cloud, create its info and add it to m_gizmoInfos
			foreach (GizmosCloudInfo cloudGizmo in gizmosCloudInfo) {
				// Utils.GetEnum maps the gizmo and bonus type names to their enums.
				GizmoID gizmoID = (GizmoID)Utils.GetEnum(typeof(GizmoID), cloudGizmo.Gizmo);
				BonusType bonusType = (BonusType)Utils.GetEnum(typeof(BonusType), cloudGizmo.BonusType);
				
				var gizmoInfo = new GizmoInfo(gizmoID, cloudGizmo.MaxLevel, bonusType, cloudGizmo.Effect, cloudGizmo.DamageBonus, cloudGizmo.CostMultiplier, cloudGizmo.CostExpo);

				// Dictionary.Add throws on a repeated GizmoID, so each gizmo name may appear only
				// once in the config.
				this.m_gizmoInfos.Add(gizmoID,gizmoInfo);
			}
		}

		/// <summary>
		/// Shape of one JSON entry; the field names must match the JSON keys for FullSerializer to
		/// fill them.
		/// </summary>
		class GizmosCloudInfo
		{
			public string Gizmo;
			public int MaxLevel;
			public string BonusType;
			public float Effect;
			public float DamageBonus;
			public float CostMultiplier;
			public float CostExpo;
		}






		// ==================================================================================================
		// Firebase Analytics




		/**
		* @param index						= the item id, level = owned index, price - the price of the gizmo action
		*/
		public void FirebaseEventGizmosChanged(int index, string itemName, int level, string bonus, double price, float value,string gizmos, string action)
		{

			Parameter[] FirebaseEventParameters = {
				new Parameter("PlayfabID", RenmeNex.PlayfabManager.Instance.PlayfabId),
				new Parameter(FirebaseAnalytics.ParameterIndex, index),
				new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
				new Parameter(FirebaseAnalytics.ParameterLevel, level),
				new Parameter("Bonus", bonus),
				new Parameter(FirebaseAnalytics.ParameterPrice, price),
				new Parameter(FirebaseAnalytics.ParameterValue, value),
				new Parameter("Gizmos",gizmos),
				new Parameter("Action",action)
			};

			// Sends the parameters under one event name, with the Action parameter telling
			// purchase, upgrade and dismantle apart.
			FirebaseAnalytics.LogEvent("Event_Gizmos_Changed",FirebaseEventParameters);

		}

		








		#pragma warning restore 0618



	}
}
