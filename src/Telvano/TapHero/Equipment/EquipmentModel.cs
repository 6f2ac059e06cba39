/*
 * Keeps the catalog of Head, Suit, Weapon and Trail equipment, each a dictionary from item id to
 * EquipmentInfo, plus costume sets, and turns unlocks into player stat bonuses. LoadEquipmentInfo
 * fills the catalogs from the equipment JSON when the remote config finishes loading. The unlock,
 * lookup and save-parsing methods all index those dictionaries, so they only work after it has
 * run. Level-up, stage-change and save-loaded events from GameController lead to UnlockByCount,
 * which unlocks each locked item of the matching unlock type whose threshold is met and adds its
 * bonus through PlayerModel. Unlocked items and equipped ids are saved and restored as
 * slash-separated strings, and static delegates announce unlocks and equipment changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.U2D;
using FullSerializer;
using System;

namespace Telvano.TapHero
{
    public class EquipmentModel : Singleton<EquipmentModel>
    {
        #region Delegates
        /// <summary>
        /// Raised at most once per UnlockByCount pass, after all four catalogs are scanned, and
        /// only if at least one item was unlocked in that pass. Direct UnlockEquipment calls do not
        /// raise it.
        /// </summary>
        public static Action UnlockedEquipmentDelegate;
        /// <summary>
        /// Raised by ApplyCustomization with the group and id on every call that has a listener,
        /// whether or not the stored id changed, and also for groups that have no stored field
        /// there.
        /// </summary>
        public static Action<EquipmentGroupID, int> EquipmentChangedDelegate;
        #endregion

        #region Inspector Data
        /// <summary>
        /// Equipped ids per group. 0 is the value after a reset and is the only id
        /// LockGroupEquipment leaves unlocked. Cape and Aura ids are written only by save parsing
        /// and resets, and no catalog exists for them here.
        /// </summary>
        public int CurrentAuraID;
        public int CurrentCapeID;
        public int CurrentHeadID;
        public int CurrentSuitID;
        public int CurrentTrailID;
        public int CurrentWeaponID;
        /// <summary>
        /// Awake replaces the Head, Suit, Trail and Weapon lists with empty ones, and
        /// IndexOfNewNumberOfNewEquipments reads only those four. NewAura and NewCape keep whatever
        /// value was serialized on the object.
        /// </summary>
        public List<int> NewAura;
        public List<int> NewCape;
        public List<int> NewHead;
        public List<int> NewSuit;
        public List<int> NewTrail;
        public List<int> NewWeapon;

        public SpriteAtlas EquipmentAtlas;
        #endregion

        #region Equipment Logic Variables
        /// <summary>
        /// Catalogs keyed by the integer value of the per-group id enum (EquipmentHeadID and so
        /// on), filled only by LoadEquipmentInfo. The EquipmentInfo objects are shared: unlocking
        /// or locking changes them in place, and GetEquipmentInfoList hands out these same objects.
        /// </summary>
        public Dictionary<int, EquipmentInfo> HeadInfo { get; private set; }
        public Dictionary<int, EquipmentInfo> SuitInfo { get; private set; }
        public Dictionary<int, EquipmentInfo> TrailInfo { get; private set; }
        public Dictionary<int, EquipmentInfo> WeaponInfo { get; private set; }

        /// <summary>
        /// Maps each costume set to six item ids indexed by (int)EquipmentGroupID. A slot stays -1
        /// when no catalog entry of that group belongs to the set.
        /// </summary>
        public Dictionary<EquipmentCostumeID, int[]> SetInfo { get; private set; }

        /// <summary>
        /// Counts of items flagged new per group, changed only by ModifyNewEquipment and never
        /// below zero. They are kept apart from the NewHead, NewSuit, NewWeapon and NewTrail lists,
        /// which IndexOfNewNumberOfNewEquipments uses instead.
        /// </summary>
        public int NewHeads { get; private set; }
        public int NewSuits { get; private set; }
        public int NewWeapons { get; private set; }
        public int NewTrails { get; private set; }

        /// <summary>
        /// Running sum of Percent for each group's unlocks, indexed by (int)EquipmentGroupID, so
        /// the enum values must run from 0 to count minus 1. Each UnlockEquipment adds to it and
        /// ResetBonusApplied zeroes it. CalculateTotalBonus does not read it.
        /// </summary>
        private float[] m_totalBonuses = new float[Enum.GetNames(typeof (EquipmentGroupID)).Length];
        #endregion

        #region Unity API
        /// <summary>
        /// Creates the catalogs before subscribing to OnConfigLoadedCallback because
        /// LoadEquipmentInfo adds straight into them and would fail on null dictionaries.
        /// </summary>
        void Awake()
        {
            m_instance = this;

            HeadInfo = new Dictionary<int, EquipmentInfo>();
            SuitInfo = new Dictionary<int, EquipmentInfo>();
            TrailInfo = new Dictionary<int, EquipmentInfo>();
            WeaponInfo = new Dictionary<int, EquipmentInfo>();

            NewHead = new List<int>();
            NewSuit = new List<int>();
            NewTrail = new List<int>();
            NewWeapon = new List<int>();

            SetInfo = new Dictionary<EquipmentCostumeID, int[]>();

            LoadEquipmentLayout();

            // Handlers on static events outlive this object, so OnDestroy removes each of these
            // four subscriptions again.
            GameController.SaveLoadedDelegate += GameLoadedHandler;
            GameController.PlayerLevelUpgradedDelegate += UnlockLevelEquipment;
            GameController.StageChangedDelegate += StageChangeHandler;

            PlayfabValues.OnConfigLoadedCallback += LoadEquipmentInfo;
        }

        /// <summary>
        /// Re-applies the stored ids of the four catalog groups with the change check bypassed,
        /// which raises EquipmentChangedDelegate once per group so that listeners can refresh.
        /// </summary>
        private void InitPlayerEquipments()
        {
            ApplyCustomization(EquipmentGroupID.Head, CurrentHeadID, true);
            ApplyCustomization(EquipmentGroupID.Suit, CurrentSuitID, true);
            ApplyCustomization(EquipmentGroupID.Weapon, CurrentWeaponID, true);
            ApplyCustomization(EquipmentGroupID.Trail, CurrentTrailID, true);
        }

        void OnDestroy()
        {
            GameController.PlayerLevelUpgradedDelegate -= UnlockLevelEquipment;
            GameController.StageChangedDelegate -= StageChangeHandler;
            GameController.SaveLoadedDelegate -= GameLoadedHandler;

            PlayfabValues.OnConfigLoadedCallback -= LoadEquipmentInfo;
        }
        #endregion

        /// <summary>
        /// Once a save is loaded, level and graduation thresholds may already be met, so both
        /// unlock passes run. Stage-based unlocks are not checked here; they run on
        /// StageChangedDelegate.
        /// </summary>
        void GameLoadedHandler()
        {
            UnlockLevelEquipment();
            UnlockRebornEquipment();
        }

        /// <summary>
        /// Fixed mapping from a group to the single stat its items boost. Cape, Aura and any other
        /// group get BonusType.None.
        /// </summary>
        public BonusType GetBonusType(EquipmentGroupID equip)
        {
            BonusType type;
            switch (equip)
            {
                case EquipmentGroupID.Head:
                    type = BonusType.GoldAll;
                    break;
                case EquipmentGroupID.Suit:
                    type = BonusType.CritChance;
                    break;
                case EquipmentGroupID.Weapon:
                    type = BonusType.AllDamageCustomization;
                    break;
                case EquipmentGroupID.Trail:
                    type = BonusType.TapDamagePassive;
                    break;
                default:
                    type = BonusType.None;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Passes one item's Percent to PlayerModel with the flag set to true. ResetBonusApplied
        /// uses the same flag with 0 for each of the four bonus types.
        /// </summary>
        public void UpdatePlayerBonusStats(EquipmentGroupID equipmentGroupID, double amount)
        {
            var bonusType = GetBonusType(equipmentGroupID);
            Singleton<PlayerModel>.Instance.AddStatBonus(bonusType, amount, true);
        }

        public void UnlockRebornEquipment()
        {
            // The graduation count is truncated to int before it is compared with UnlockCost. With
            // zero or fewer graduations the pass is skipped entirely.
            var graduations = (int) AchievementsModel.GetGraduations();
            if (graduations <= 0)
                return;
            UnlockByCount(EquipmentUnlockType.Graduation, graduations);            
        }

        /// <summary>
        /// Unlocks each still-locked item, in Head, Suit, Weapon, Trail order, whose UnlockType
        /// equals iType and whose UnlockCost is at most iCount. Example: with iCount 12 and Level
        /// items costing 5, 12 and 13, the first two unlock and the third stays locked. The
        /// IsUnlocked check comes first, so this pass never unlocks an item twice and adds its
        /// bonus only once. Each unlock also asks MenuInstances to recheck that group's panel.
        /// </summary>
        private void UnlockByCount(EquipmentUnlockType iType, int iCount)
        {

            var changed = false;
            foreach (var info in HeadInfo)
            {
                if (!info.Value.IsUnlocked)
                {
                    if (info.Value.UnlockType == iType)
                    {
                        if (info.Value.UnlockCost <= iCount)
                        {
                            // Items are changed in place, not added to or removed from the
                            // dictionary, so changing them inside the foreach is allowed.
                            UnlockEquipment(info.Value.GroupID, info.Value.EquipmentID);
                            AddNewEquipments(info.Value.GroupID, info.Value.EquipmentID);
                            Singleton<MenuInstances>.Instance.CheckEquipmentForStageUnlock(info.Value.GroupID);
                            changed = true;
                        }
                    }
                }
            }

            foreach (var info in SuitInfo)
            {
                if (!info.Value.IsUnlocked)
                {
                    if (info.Value.UnlockType == iType)
                    {
                        if (info.Value.UnlockCost <= iCount)
                        {
                            UnlockEquipment(info.Value.GroupID, info.Value.EquipmentID);
                            AddNewEquipments(info.Value.GroupID, info.Value.EquipmentID);
                            Singleton<MenuInstances>.Instance.CheckEquipmentForStageUnlock(info.Value.GroupID);
                            changed = true;
                        }
                    }
                }
            }

            foreach (var info in WeaponInfo)
            {
                if (!info.Value.IsUnlocked)
                {
                    if (info.Value.UnlockType == iType)
                    {
                        if (info.Value.UnlockCost <= iCount)
                        {
                            UnlockEquipment(info.Value.GroupID, info.Value.EquipmentID);
                            AddNewEquipments(info.Value.GroupID, info.Value.EquipmentID);
                            Singleton<MenuInstances>.Instance.CheckEquipmentForStageUnlock(info.Value.GroupID);
                            changed = true;
                        }
                    }
                }
            }

            foreach (var info in TrailInfo)
            {
                if (!info.Value.IsUnlocked)
                {
                    if (info.Value.UnlockType == iType)
                    {
                        if (info.Value.UnlockCost <= iCount)
                        {
                            UnlockEquipment(info.Value.GroupID, info.Value.EquipmentID);
                            AddNewEquipments(info.Value.GroupID, info.Value.EquipmentID);
                            Singleton<MenuInstances>.Instance.CheckEquipmentForStageUnlock(info.Value.GroupID);
                            changed = true;
                        }
                    }
                }
            }

            // The delegate is invoked once for the whole pass, and only when a listener is
            // attached.
            if (!changed || UnlockedEquipmentDelegate == null)
                return;

            UnlockedEquipmentDelegate();
        }
        
        /// <summary>
        /// Marks one item unlocked and adds its Percent both to m_totalBonuses and to the player's
        /// stats. It does not check whether the item was already unlocked, so a second call for the
        /// same id adds the bonus again. UnlockByCount guards against this, and other callers must
        /// too. isNew only sets the new flag when it is true; false leaves the previous flag as it
        /// is. An unknown id logs an error and changes nothing. Cape, Aura and other groups fall
        /// through silently.
        /// </summary>
        public void UnlockEquipment(EquipmentGroupID groupID, int id, bool isNew = false)
        {
            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    if (HeadInfo.ContainsKey(id))
                    {
                        HeadInfo[id].SetToUnlock();
                        if (isNew)
                        {
                            HeadInfo[id].SetToNew(isNew);
                        }
                        m_totalBonuses[(int) groupID] += HeadInfo[id].Percent;
                        UpdatePlayerBonusStats(groupID, HeadInfo[id].Percent);
                    }
                    else
                    {
                        Debug.LogError("Traje Custom no contiene la key:" + id);
                    }
                    break;
                case EquipmentGroupID.Suit:
                    if (SuitInfo.ContainsKey(id))
                    {
                        SuitInfo[id].SetToUnlock();
						if (isNew)
						{
							SuitInfo[id].SetToNew(isNew);
						}
                        m_totalBonuses[(int) groupID] += SuitInfo[id].Percent;
                        UpdatePlayerBonusStats(groupID, SuitInfo[id].Percent);
                    }
                    else
                    {
                        Debug.LogError("Traje Custom no contiene la key:" + id);
                    }
                    break;
                case EquipmentGroupID.Weapon:
                    if (WeaponInfo.ContainsKey(id))
                    {
                        WeaponInfo[id].SetToUnlock();
						if (isNew)
						{
							WeaponInfo[id].SetToNew(isNew);
						}
                        m_totalBonuses[(int) groupID] += WeaponInfo[id].Percent;
                        UpdatePlayerBonusStats(groupID, WeaponInfo[id].Percent);
                    }
                    else
                    {
                        Debug.LogError("Traje Custom no contiene la key:" + id);
                    }
                    break;

                case EquipmentGroupID.Trail:
                    if (TrailInfo.ContainsKey(id))
                    {
                        TrailInfo[id].SetToUnlock();
						if (isNew)
						{
							TrailInfo[id].SetToNew(isNew);
						}
                        m_totalBonuses[(int) groupID] += TrailInfo[id].Percent;
                        UpdatePlayerBonusStats(groupID, TrailInfo[id].Percent);
                    }
                    else
                    {
                        Debug.LogError("Traje Custom no contiene la key:" + id);
                    }
                    break;
            }
        }

        /// <summary>
        /// The stage that is passed in is ignored. UnlockStageEquipment reads the current stage
        /// from StageModel instead.
        /// </summary>
        void StageChangeHandler(StageInfo stage)
        {
            UnlockStageEquipment();
        }

        /// <summary>
        /// Looks through weapons that unlock with diamonds at a cost of exactly 5. For each one it
        /// turns on the new icon of the matching weapon panel item, using EquipmentID as the index
        /// into AllItems.
        /// </summary>
        public void UnlockHammerForFTUE()
        {
            Debug.Log("UNLOCKING HAMMER FOR FTUE!");
            foreach (var info in WeaponInfo)
            {
                if (info.Value.UnlockType == EquipmentUnlockType.Diamonds)
                {
                    if (info.Value.UnlockCost == 5)
                    {
                        Singleton<MenuInstances>.Instance.EquipmentPanelWeapon.AllItems[info.Value.EquipmentID].ManageNewIcon(true);
                    }
                }
            }
        }

        /// <summary>
        /// Stage 0 or below unlocks nothing. Otherwise every Stage item with an UnlockCost up to
        /// the current stage number unlocks.
        /// </summary>
        public void UnlockStageEquipment()
        {
            var stage = Singleton<StageModel>.Instance.CurrentStage;
            if (stage <= 0)
                return;
            UnlockByCount(EquipmentUnlockType.Stage, stage);            
        }

        private void UnlockLevelEquipment()
        {
            // PlayerLevel is truncated to int, and a level of 0 or below skips the pass.
            var level = (int) Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel;

            if (level <= 0)
                return;
            UnlockByCount(EquipmentUnlockType.Level, level);            
        }

        /// <summary>
        /// Builds a fresh list on each call, in dictionary enumeration order; the EquipmentInfo
        /// objects inside are the catalog's own. Groups without a catalog return an empty list.
        /// </summary>
        public List<EquipmentInfo> GetEquipmentInfoList(EquipmentGroupID iCatagory)
        {
            var iInfoList = new List<EquipmentInfo>();

            switch (iCatagory)
            {
                case EquipmentGroupID.Head:
                    foreach (var info in HeadInfo)
                    {
                        iInfoList.Add(info.Value);
                    }
                    break;

                case EquipmentGroupID.Suit:
                    foreach (var info in SuitInfo)
                    {
                        iInfoList.Add(info.Value);
                    }
                    break;

                case EquipmentGroupID.Weapon:
                    foreach (var info in WeaponInfo)
                    {
                        iInfoList.Add(info.Value);
                    }
                    break;

				case EquipmentGroupID.Trail:
					foreach (var info in TrailInfo)
					{
						iInfoList.Add(info.Value);
					}
					break;
            }
            return iInfoList;
        }

        /// <summary>
        /// Uses the dictionary indexer, so an id missing from the group's catalog throws
        /// KeyNotFoundException. Groups without a catalog return null.
        /// </summary>
        public EquipmentInfo GetInfo(EquipmentGroupID groupID, int equipmentID)
        {
            EquipmentInfo equipmentInfo = null;

            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    equipmentInfo = HeadInfo[equipmentID];
                    break;
                case EquipmentGroupID.Suit:
                    equipmentInfo = SuitInfo[equipmentID];
                    break;
                case EquipmentGroupID.Trail:
                    equipmentInfo = TrailInfo[equipmentID];
                    break;
                case EquipmentGroupID.Weapon:
                    equipmentInfo = WeaponInfo[equipmentID];
                    break;
            }
            return equipmentInfo;
        }

        /// <summary>
        /// Same lookup rules as GetInfo: an unknown id throws KeyNotFoundException, and groups
        /// without a catalog report false.
        /// </summary>
        public bool IsUnlocked(EquipmentGroupID iCatagory, int iCustomization)
        {
            var isUnlocked = false;
            switch (iCatagory)
            {
                case EquipmentGroupID.Head:
                    isUnlocked = HeadInfo[iCustomization].IsUnlocked;
                    break;
                case EquipmentGroupID.Suit:
                    isUnlocked = SuitInfo[iCustomization].IsUnlocked;
                    break;
                case EquipmentGroupID.Weapon:
                    isUnlocked = WeaponInfo[iCustomization].IsUnlocked;
                    break;
                case EquipmentGroupID.Trail:
                    isUnlocked = TrailInfo[iCustomization].IsUnlocked;
                    break;
            }
            return isUnlocked;
        }

        /// <summary>
        /// Returns 0 for Cape, Aura and any other group, even though Cape and Aura ids are stored
        /// in fields.
        /// </summary>
        public int GetCurrentEquipment(EquipmentGroupID groupID)
        {
            var currentEquipment = 0;

            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    currentEquipment = CurrentHeadID;
                    break;
                case EquipmentGroupID.Suit:
                    currentEquipment = CurrentSuitID;
                    break;
                case EquipmentGroupID.Weapon:
                    currentEquipment = CurrentWeaponID;
                    break;
                case EquipmentGroupID.Trail:
                    currentEquipment = CurrentTrailID;
                    break;
            }
            return currentEquipment;
        }

        /// <summary>
        /// Recomputes the bonus from the current unlock flags rather than from m_totalBonuses, and
        /// scales Percent by 100 for display. Example: unlocked items with Percent 0.05 and 0.1
        /// give 15. Groups without a catalog give 0.
        /// </summary>
        public float CalculateTotalBonus(EquipmentGroupID groupID)
        {
            var totalBonus = 0f;

            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    foreach (var pair in HeadInfo)
                    {
                        if (pair.Value.IsUnlocked)
                        {
                            totalBonus += pair.Value.Percent * 100;
                        }
                    }
                    break;
                case EquipmentGroupID.Suit:
                    foreach (var pair in SuitInfo)
                    {
                        if (pair.Value.IsUnlocked)
                        {
                            totalBonus += pair.Value.Percent * 100;
                        }
                    }
                    break;
                case EquipmentGroupID.Weapon:
                    foreach (var pair in WeaponInfo)
                    {
                       
                        if (pair.Value.IsUnlocked)
                        {
                            totalBonus += pair.Value.Percent * 100;
                        }
                    }
                    break;
                case EquipmentGroupID.Trail:
                    foreach (var pair in TrailInfo)
                    {
                        if (pair.Value.IsUnlocked)
                        {
                            totalBonus += pair.Value.Percent * 100;
                        }
                    }
                    break;
            }
            return totalBonus;
        }

        /// <summary>
        /// Builds a localization key from the group name and the per-group enum name, both
        /// upper-cased and joined by an underscore. An id not defined in the enum prints as its
        /// number, giving for example HEAD_42. Groups without a per-group enum return just the
        /// group prefix, such as CAPE_.
        /// </summary>
        public string GetLocalizableName(EquipmentGroupID iCategory, int iCustomization)
        {
            var prefix = iCategory.ToString().ToUpper() + "_";

            switch (iCategory)
            {
                case EquipmentGroupID.Head:
                    prefix += ((EquipmentHeadID) iCustomization).ToString().ToUpper();
                    break;
                case EquipmentGroupID.Suit:
                    prefix += ((EquipmentSuitID) iCustomization).ToString().ToUpper();
                    break;
                case EquipmentGroupID.Weapon:
                    prefix += ((EquipmentWeaponID) iCustomization).ToString().ToUpper();
                    break;
                case EquipmentGroupID.Trail:
                    prefix += ((EquipmentTrailID) iCustomization).ToString().ToUpper();
                    break;
            }
            
            return prefix;
        }

        #region New Equipment Handling
        public bool IsEquipmentNew(EquipmentGroupID groupID, int iCustomization)
        {
            return false;
        }

        public void AddNewEquipments(EquipmentGroupID groupID, int iCustomization)
        {
        }

        public void RemoveNewEquipment(EquipmentGroupID groupID, int iCustomization)
        {
        }

        /// <summary>
        /// Reads the counters kept by ModifyNewEquipment, not the New lists. Groups without a
        /// counter give 0.
        /// </summary>
        public int NumberOfNewEquipments(EquipmentGroupID groupID)
        {
            var numberOfNew = 0;

            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    numberOfNew = NewHeads;
                    break;

                case EquipmentGroupID.Suit:
                    numberOfNew = NewSuits;
                    break;

                case EquipmentGroupID.Weapon:
                    numberOfNew = NewWeapons;
                    break;

                case EquipmentGroupID.Trail:
                    numberOfNew = NewTrails;
                    break;
            }

            return numberOfNew;
        }

        /// <summary>
        /// Get the sum of new customizations
        /// </summary>
        /// <returns>Sum of all new customizations</returns>
        public int NumberOfNewEquipments()
        {
            // Sums the four ModifyNewEquipment counters, not the lengths of the New lists.
            return NewHeads +
                NewSuits +
                NewWeapons +
                NewTrails;
        }

        /// <summary>
        /// Get an array of the non-zero new customization containers (heads, suits, et cetera)
        /// </summary>
        /// <returns>Array with the index of the containers with new customization (0 means Heads, 1 means Suits, et cetera)</returns>
        public int[] IndexOfNewNumberOfNewEquipments()
        {
            // Slots are filled from the front, and unused ones stay -1. Example: if only NewSuit
            // and NewTrail have entries, the result is {1, 3, -1, -1}. The positions 0 to 3 are
            // this method's own numbering, not EquipmentGroupID values.
            var indexes = new int[]
            {
                -1, -1, -1, -1
            };

            var indexPosition = 0;

            if (NewHead.Count > 0)
            {
                indexes[indexPosition] = 0;
                indexPosition++;
            }

            if (NewSuit.Count > 0)
            {
                indexes[indexPosition] = 1;
                indexPosition++;
            }

            if (NewWeapon.Count > 0)
            {
                indexes[indexPosition] = 2;
                indexPosition++;
            }

            if (NewTrail.Count > 0)
            {
                indexes[indexPosition] = 3;
                indexPosition++;
            }

            return indexes;
        }

        #endregion

        #region Persist
        /// <summary>
        /// Unlocked entries are applied before the equipped ids. Both parsers assume
        /// LoadEquipmentInfo has already filled the catalogs; if it has not, every unlock entry
        /// only logs an error.
        /// </summary>
        public void SetModel(TapHeroPlayfabDataModel.PlayfabEquipmentModel equipmentModel)
        {
            SetupUnlockedCustomizations(equipmentModel.UnlockedPlayerCustomizations);
            SetupCurrentCustomizations(equipmentModel.CurrentPlayerCustomizations);
        }

        /// <summary>
        /// Parses entries of the form group_id or group_id_new, separated by '/'; the new flag
        /// counts only when it is exactly 1. Example: 0_3_1/2_5 unlocks id 3 of group value 0 and
        /// marks it new, then unlocks id 5 of group value 2 without touching its new flag. Nothing
        /// is locked first, so items that are already unlocked get their bonus added again. An
        /// empty or non-numeric part makes Convert.ToInt32 throw, and a null string throws on
        /// Length.
        /// </summary>
        public void SetupUnlockedCustomizations(string iSavedString)
        {
            while (iSavedString.Length > 0)
            {
                var entry = iSavedString.Contains("/") ? iSavedString.Substring(0, iSavedString.IndexOf("/")) :
                         iSavedString;
                var tagValues = entry.Split('_');
                var category = (EquipmentGroupID) Convert.ToInt32(tagValues[0]);
                var customization = Convert.ToInt32(tagValues[1]);
                // An entry with only two parts has no flag and is treated as not new.
                var isNew = tagValues.Length == 3 ? tagValues[2] : "0";
                var isNewBool = isNew == "1";

                switch (category)
                {
                    case EquipmentGroupID.Head:
                        UnlockEquipment(EquipmentGroupID.Head, customization, isNewBool);
                        break;

                    case EquipmentGroupID.Suit:
                        UnlockEquipment(EquipmentGroupID.Suit, customization, isNewBool);
                        break;

                    case EquipmentGroupID.Weapon:
                        UnlockEquipment(EquipmentGroupID.Weapon, customization, isNewBool);
                        break;

                    case EquipmentGroupID.Trail:
                        UnlockEquipment(EquipmentGroupID.Trail, customization, isNewBool);
                        break;
                }

                // Drops the consumed entry and its separator. A trailing '/' leaves an empty
                // string, which ends the loop.
                iSavedString = iSavedString.Contains("/")
                                   ? iSavedString.Substring(iSavedString.IndexOf("/") + 1)
                                   : string.Empty;
            }
        }

        /// <summary>
        /// Writes the format SetupUnlockedCustomizations reads, in Head, Suit, Weapon, Trail order,
        /// always with an explicit new flag. Each entry gets a leading '/' and the first one is cut
        /// off at the end, so with no unlocked items the result is an empty string. Example:
        /// unlocked Head id 0 (not new) and Weapon id 4 (new) give H_0_0/W_4_1, where H and W are
        /// the integer values of Head and Weapon.
        /// </summary>
        public string GetUnlockedCustomizationString()
        {
            var iString = string.Empty;

            foreach (var pair in HeadInfo)
            {
                if (pair.Value.IsUnlocked)
                {
                    iString += "/" +
                               Convert.ToInt32(EquipmentGroupID.Head) + "_" +
                               pair.Value.EquipmentID + "_" +
                               (pair.Value.IsNew ? "1" : "0");
                }
            }

            foreach (var pair in SuitInfo)
            {
                if (pair.Value.IsUnlocked)
                {
                    iString += "/" + Convert.ToInt32(EquipmentGroupID.Suit) + "_" +
                               pair.Value.EquipmentID + "_" +
                               (pair.Value.IsNew ? "1" : "0");
                }
            }

            foreach (var pair in WeaponInfo)
            {
                if (pair.Value.IsUnlocked)
                {
                    iString += "/" + Convert.ToInt32(EquipmentGroupID.Weapon) + "_" +
                               pair.Value.EquipmentID + "_" +
                               (pair.Value.IsNew ? "1" : "0");
                }
            }

            foreach (var pair in TrailInfo)
            {
                if (pair.Value.IsUnlocked)
                {
                    iString += "/" + Convert.ToInt32(EquipmentGroupID.Trail) + "_" +
                               pair.Value.EquipmentID + "_" +
                               (pair.Value.IsNew ? "1" : "0");
                }
            }

            if (iString.Length > 1)
            {
                iString = iString.Substring(1);
            }

            return iString;
        }

        /// <summary>
        /// Reads '/'-separated ids by position and stores the value at position p in the field
        /// whose EquipmentGroupID value equals p, so the string's order must follow the enum's
        /// numbering. All six ids are zeroed first, so any field the string does not reach stays 0.
        /// GetCurrentCustomizationString writes Head, Cape, Suit, Weapon, Trail, Aura, and that
        /// reads back into the same fields only if those enum values are 0 to 5 in that order.
        /// </summary>
        public void SetupCurrentCustomizations(string iSavedString)
        {
            CurrentHeadID = 0;
            CurrentCapeID = 0;
            CurrentSuitID = 0;
            CurrentWeaponID = 0;
            CurrentTrailID = 0;
            CurrentAuraID = 0;

            var index = 0;
            while (iSavedString.Length > 0)
            {
                var customization = Convert.ToInt32(iSavedString.Contains("/")
                                                        ? iSavedString.Substring(0, iSavedString.IndexOf("/"))
                                                        : iSavedString);

                switch (index)
                {
                    case (int)EquipmentGroupID.Head:
                        CurrentHeadID = customization;
                        break;
                    case (int)EquipmentGroupID.Cape:
                        CurrentCapeID = customization;
                        break;
                    case (int)EquipmentGroupID.Suit:
                        CurrentSuitID = customization;
                        break;
                    case (int)EquipmentGroupID.Weapon:
                        CurrentWeaponID = customization;
                        break;
                    case (int)EquipmentGroupID.Trail:
                        CurrentTrailID = customization;
                        break;
                    case (int)EquipmentGroupID.Aura:
                        CurrentAuraID = customization;
                        break;
                }

                index++;

                iSavedString = iSavedString.Contains("/")
                                   ? iSavedString.Substring(iSavedString.IndexOf("/") + 1)
                                   : string.Empty;
            }
        }

        /// <summary>
        /// Always writes all six ids in a fixed order, so the result is never empty. Example:
        /// 3/0/1/0/2/0.
        /// </summary>
        public string GetCurrentCustomizationString()
        {
            string iString = string.Empty;

            iString += CurrentHeadID + "/" +
                       CurrentCapeID + "/" +
                       CurrentSuitID + "/" +
                       CurrentWeaponID + "/" +
                       CurrentTrailID + "/" +
                       CurrentAuraID;

            return iString;
        }
		#endregion

        /// <summary>
        /// Stores the id for the four catalog groups without checking it against the catalog or its
        /// unlock state. EquipmentChangedDelegate fires on every call that has a listener,
        /// including Cape and Aura, whose ids are not stored here.
        /// </summary>
        public void ApplyCustomization(EquipmentGroupID groupID, int iCustomization, bool iByPassCurrentCheck = false)
        {
            switch (groupID) {
                case EquipmentGroupID.Head: {
                    if (iByPassCurrentCheck || CurrentHeadID != iCustomization) {
                        CurrentHeadID = iCustomization;
                    }
                    break;
                }
                case EquipmentGroupID.Suit: {
                    if (iByPassCurrentCheck || CurrentSuitID != iCustomization) {
                        CurrentSuitID = iCustomization;
                    }
                    break;
                }
                case EquipmentGroupID.Weapon: {
                    if (iByPassCurrentCheck || CurrentWeaponID != iCustomization) {
                        CurrentWeaponID = iCustomization;
                    }
                    break;
                }

				case EquipmentGroupID.Trail:
					{
						if (iByPassCurrentCheck || CurrentTrailID != iCustomization) {
							CurrentTrailID = iCustomization;
						}
						break;
					}
            }

            if (EquipmentChangedDelegate == null)
                return;

            EquipmentChangedDelegate(groupID, iCustomization);
        }

        /// <summary>
        /// Relocks items, equips id 0 in every group and clears bonuses, and only then refreshes
        /// the four equipment panels, so the panels redraw from the reset state. The new-item
        /// counters and the New lists are not touched.
        /// </summary>
        public void ResetEquipment()
        {
            LockGroupEquipment(SuitInfo);
            LockGroupEquipment(HeadInfo);
            LockGroupEquipment(WeaponInfo);
            LockGroupEquipment(TrailInfo);
            ResetCurrentEquipment();
            ResetBonusApplied();
            ResetInfoAndUI();
        }

        private void ResetInfoAndUI()
        {
            Singleton<MenuInstances>.Instance.EquipmentPanelHead.ResetInfoAndUI();
            Singleton<MenuInstances>.Instance.EquipmentPanelSuit.ResetInfoAndUI();
            Singleton<MenuInstances>.Instance.EquipmentPanelWeapon.ResetInfoAndUI();
            Singleton<MenuInstances>.Instance.EquipmentPanelTrail.ResetInfoAndUI();
        }

        /// <summary>
        /// Zeroes the per-group sums and sends 0 for each of the four bonus types to PlayerModel,
        /// with the same true flag that UpdatePlayerBonusStats uses.
        /// </summary>
        private void ResetBonusApplied()
        {
            for (int i = 0; i < m_totalBonuses.Length; i++)
                m_totalBonuses[i] = 0;

            Singleton<PlayerModel>.Instance.AddStatBonus(BonusType.GoldAll, 0, true);
            Singleton<PlayerModel>.Instance.AddStatBonus(BonusType.CritChance, 0, true);
            Singleton<PlayerModel>.Instance.AddStatBonus(BonusType.AllDamageCustomization, 0, true);
            Singleton<PlayerModel>.Instance.AddStatBonus(BonusType.TapDamagePassive, 0, true);

        }

        /// <summary>
        /// Id 0 stays unlocked in every group. This matches ResetCurrentEquipment, which equips id
        /// 0 after a reset.
        /// </summary>
        private void LockGroupEquipment(Dictionary<int, EquipmentInfo> group)
        {
            foreach (var pair in group)
            {
                if (pair.Value.EquipmentID != 0)
                    pair.Value.SetToLocked();
            }
        }

        private void ResetCurrentEquipment()
        {
            CurrentHeadID = 0;
            CurrentCapeID = 0;
            CurrentSuitID = 0;
            CurrentWeaponID = 0;
            CurrentTrailID = 0;
            CurrentAuraID = 0;
        }

		/// <summary>
		/// Adds 1 when state is true and subtracts 1 otherwise, clamping at zero. Example: NewHeads
		/// 0 with state false goes to -1 and is set back to 0, so extra removals never leave a
		/// negative count.
		/// </summary>
		public void ModifyNewEquipment(EquipmentGroupID groupID, bool state)
		{
			int multiplier = (state) ? 1 : -1;
			switch (groupID)
			{
				case EquipmentGroupID.Head:
					NewHeads += multiplier;
					NewHeads = (NewHeads >= 0) ? NewHeads : 0;
					break;
				case EquipmentGroupID.Suit:
					NewSuits += multiplier;
					NewSuits = (NewSuits >= 0) ? NewSuits : 0;
					break;
				case EquipmentGroupID.Weapon:
					NewWeapons += multiplier;
					NewWeapons = (NewWeapons >= 0) ? NewWeapons : 0;
					break;
				case EquipmentGroupID.Trail:
					NewTrails += multiplier;
					NewTrails = (NewTrails >= 0) ? NewTrails : 0;
					break;
			}
		}

		/// <summary>
		/// True when the group's counter is above zero. Groups without a counter give false.
		/// </summary>
		public bool CheckNewItems(EquipmentGroupID groupID)
		{
			int result = 0;
			switch (groupID)
			{
				case EquipmentGroupID.Head:
					result = NewHeads;
					break;
				case EquipmentGroupID.Suit:
					result = NewSuits;
					break;
				case EquipmentGroupID.Weapon:
					result = NewWeapons;
					break;
				case EquipmentGroupID.Trail:
					result = NewTrails;
					break;
			}
			return result > 0;
		}

		private void LoadEquipmentLayout()
		{
		}

		/// <summary>
		/// Selects the enum that names item ids for a group, which LoadEquipmentInfo uses to turn
		/// CustomizationID text into an id. Groups without such an enum give null.
		/// </summary>
		private Type GetTypeByGroupID(EquipmentGroupID groupID)
		{
			switch (groupID)
			{
				case EquipmentGroupID.Head:
					return typeof(EquipmentHeadID);
				case EquipmentGroupID.Suit:
					return typeof(EquipmentSuitID);
				case EquipmentGroupID.Weapon:
					return typeof(EquipmentWeaponID);
				case EquipmentGroupID.Trail:
					return typeof(EquipmentTrailID);
				default:
					return null;
			}
		}

		/// <summary>
		/// Shape of one object in the equipment JSON; FullSerializer matches these public field
		/// names to the JSON keys. Category, customization, set and unlock type arrive as enum
		/// names in text and are converted in LoadEquipmentInfo.
		/// </summary>
		private class EquipmentCloudInfo
		{
			public string CategoryID;
			public string CustomizationID;
			public string Set;
			public string UnlockType;
			public int UnlockCost;
			public int IsReleased;
			public float Bonus;
		}

		/// <summary>
		/// Parses TapHeroValues.Equipment as a JSON array and adds one EquipmentInfo per entry to
		/// the matching catalog. AssertSuccessWithoutWarnings throws if deserialization fails or
		/// reports a warning, so a bad payload stops loading. Entries whose customization name is
		/// not in the group's id enum are logged and skipped.
		/// </summary>
		private void LoadEquipmentInfo()
		{
			fsData data = fsJsonParser.Parse(TapHeroValues.Equipment);
            List<EquipmentCloudInfo> equipments = null;

            fsSerializer serializer = new fsSerializer();
            serializer.TryDeserialize(data, ref equipments).AssertSuccessWithoutWarnings();

            foreach (EquipmentCloudInfo info in equipments)
            {
                EquipmentGroupID cat = (EquipmentGroupID)Utils.GetEnum(typeof(EquipmentGroupID), info.CategoryID);
                int equipmentID = 0;
                object infoStruct = Utils.GetEnum(GetTypeByGroupID(cat), info.CustomizationID);

                if (infoStruct == null)
                {
                    Debug.LogError(info.CustomizationID + " not found");
                    continue;
                }

                equipmentID = (int)infoStruct;
                EquipmentCostumeID set = (EquipmentCostumeID)Utils.GetEnum(typeof(EquipmentCostumeID), info.Set);
                EquipmentUnlockType unlockType = (EquipmentUnlockType)Utils.GetEnum(typeof(EquipmentUnlockType), info.UnlockType);
                float bonus = info.Bonus;

                // Items with UnlockType None start unlocked, and all others start locked until
                // UnlockByCount unlocks them. No bonus is sent to PlayerModel here; that happens
                // only in UnlockEquipment.
                EquipmentInfo eInfo = new EquipmentInfo(cat, equipmentID, set, unlockType, info.UnlockCost, unlockType == EquipmentUnlockType.None, bonus);
            
                // Dictionary.Add throws ArgumentException for an id already in the group's
                // catalog. That happens whether the id repeats in the JSON or the load runs again
                // without the dictionaries being cleared.
                switch (cat)
                {
                    case EquipmentGroupID.Head:
                        HeadInfo.Add(equipmentID, eInfo);
                        break;
                    case EquipmentGroupID.Suit:
                        SuitInfo.Add(equipmentID, eInfo);
                        break;
                    case EquipmentGroupID.Weapon:
                        WeaponInfo.Add(equipmentID, eInfo);
                        break;
                    case EquipmentGroupID.Trail:
                        TrailInfo.Add(equipmentID, eInfo);
                        break;
                }

                // The first item of a set creates a six-slot array filled with -1, and each item
                // then writes its id into its group's slot. A later item of the same set and group
                // overwrites the earlier id.
                if (set != EquipmentCostumeID.None)
                {
                    if (SetInfo.ContainsKey(set))
                    {
                        SetInfo[set][(int)cat] = equipmentID;
                    }
                    else
                    {
                        SetInfo.Add(set, new int[] { -1, -1, -1, -1, -1, -1 });
                        SetInfo[set][(int)cat] = equipmentID;
                    }
                }
            }
			
		}
    }
}
