/*
 * Lists one equipment group in the shop and handles selecting, previewing and buying its items.
 * Initialize creates one EquipmentListItem per EquipmentInfo from EquipmentModel and stores each
 * under its EquipmentID in AllItems, then highlights the currently worn item. Selecting an
 * unlocked item applies it through EquipmentModel. Selecting a locked diamond item only highlights
 * it as a preview, tracked in m_diamondEquipment. TryToUnlock saves a pending purchase in fields,
 * opens a confirm modal, and ConfirmYesHandler completes it. AllItems is created in Awake, so
 * Initialize and every lookup rely on Awake having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class EquipmentPanel : Panel
    {

        public EquipmentGroupID EquipmentGroupID;

        public Transform                     Content;
        /// <summary>
        /// Keyed by EquipmentID. GetScrollItem indexes it directly, so an ID with no row throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<int, EquipmentListItem> AllItems;
        public GameObject                    EquipmentListItemPrefab;
        /// <summary>
        /// Row that currently shows the selected or equipped look; it is null until
        /// MoveSelectorToCurrent or Selected runs.
        /// </summary>
        EquipmentListItem                    m_currentlySelected;
        public ScrollRect                    ScrollRect;

        private static bool                  m_equipmentsEnabled;
        private Camera                       m_mainCamera;

        /// <summary>
        /// The pending purchase is held here between TryToUnlock and ConfirmYesHandler, because the
        /// modal callback receives only the ModalPanel.
        /// </summary>
        int BuyCost;
        EquipmentGroupID BuyGroupID;
        int BuyEquipmentID;
        float BonusPercent;

        /// <summary>
        /// ID of a diamond item being previewed without being bought, or -1 when there is none.
        /// </summary>
        int m_diamondEquipment = -1;
        int m_currentGroupID = -1;
        void Awake()
        {
            AllItems = new Dictionary<int, EquipmentListItem>();
        }

        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        /// <summary>
        /// The rows are built first, because the badge, language and selector steps all read
        /// AllItems.
        /// </summary>
        public void Initialize()
        {
            InitializeEquipmentList();
            if (EquipmentModel.Instance.NumberOfNewEquipments(EquipmentGroupID) > 0)
            {
                ShowNewIcon(EquipmentGroupID, true);
            }
            else
            {
                ShowNewIcon(EquipmentGroupID, false);
            }
            UpdateLanguage();
            MoveSelectorToCurrent();
            m_mainCamera = StageController.Instance.MainCamera;
        }

        void UpdateLanguage()
        {
            foreach (EquipmentListItem item in AllItems.Values)
            {
                item.Localize();
            }
        }

        /// <summary>
        /// Leaving a diamond preview puts the player back in the group's current equipment and
        /// clears the preview marker.
        /// </summary>
        public void SmallCloseButtonPressed()
        {
            if (m_diamondEquipment != -1)
            {
                SwitchToCurrentEquipment(m_currentlySelected.GroupID);
                m_diamondEquipment = -1;
            }
        }

        void SwitchToCurrentEquipment(EquipmentGroupID groupID)
        {
            SwitchEquipment(groupID, EquipmentModel.Instance.GetCurrentEquipment(groupID));
        }

        /// <summary>
        /// Changes the player's look through the row only, via PlayerController; the model's
        /// current equipment is left unchanged.
        /// </summary>
        void SwitchEquipment(EquipmentGroupID groupID, int equipmentID)
        {
            var item = GetScrollItem(equipmentID);
            item.UpdatePlayerEquipment();
        }

        public void ShowNewIcon(EquipmentGroupID groupID, bool iShow)
        {
        }

        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
            foreach (KeyValuePair<int, EquipmentListItem> keyValuePair in AllItems)
            {
                keyValuePair.Value.UpdateBuyButton();
            }
        }
        
        public void UpdateBonusTitle()
        {
            UpdateBonusTitle(EquipmentGroupID);
        }

        /// <summary>
        /// Stores the group's total bonus as text in BonusValue, then has PlayerMainPanel refresh
        /// its title from it.
        /// </summary>
        void UpdateBonusTitle(EquipmentGroupID groupID)
        {
            BonusValue = EquipmentModel.Instance.CalculateTotalBonus(groupID).ToString();
            PlayerMainPanel.Instance.UpdateBonusTitle();
        }

        /// <summary>
        /// Three outcomes. Locked Level, Stage or Graduation items are ignored. Locked diamond
        /// items are highlighted as a preview with their price, without being applied. Unlocked
        /// items are highlighted, applied to the model when needed, and reported to analytics.
        /// </summary>
        public void Selected(int equipmentID)
        {
            var info = EquipmentModel.Instance.GetInfo(EquipmentGroupID, equipmentID);
            if (!info.IsUnlocked)
            {
                if(info.UnlockType == EquipmentUnlockType.Level ||
                    info.UnlockType == EquipmentUnlockType.Stage || 
                    info.UnlockType == EquipmentUnlockType.Graduation)
                {
                    return;
                }
                else if(info.UnlockType == EquipmentUnlockType.Diamonds)
                {
                    // Moves the highlight to the diamond item and hides the price on the previous
                    // row if that row was also an unbought diamond item.
                    var currentEquipmentBeforeDiamond = GetScrollItem(equipmentID);

                    if (m_currentlySelected != null)
                    {
                        m_currentlySelected.SetItemAsSelected(false);

                        var equipment = EquipmentModel.Instance.GetInfo(m_currentlySelected.GroupID, m_currentlySelected.EquipmentID);
                        if (!equipment.IsUnlocked && equipment.UnlockType == EquipmentUnlockType.Diamonds)
                        {
                            m_currentlySelected.ShowBonusStatsForUnboughtItem(false);
                        }
                    }
                    m_currentlySelected = currentEquipmentBeforeDiamond;
                    m_currentlySelected.SetItemAsSelected(true);
                    currentEquipmentBeforeDiamond.ShowNewIcon(false);
                    UpdateBonusTitle();
                    ShopMainPanel.Instance.UpdateLanguage();
                    // The item has now been seen, so it is removed from the model's new set, and
                    // the group badge follows the remaining count.
                    EquipmentModel.Instance.RemoveNewEquipment(EquipmentGroupID, equipmentID);
                    if (EquipmentModel.Instance.NumberOfNewEquipments(EquipmentGroupID) <= 0)
                    {
                        ShowNewIcon(EquipmentGroupID, false);
                    }
                    else
                    {
                        ShowNewIcon(EquipmentGroupID, true);
                    }

                    currentEquipmentBeforeDiamond.ShowBonusStatsForUnboughtItem(true);

                    if (m_diamondEquipment != equipmentID)
                    {
                        m_diamondEquipment = equipmentID;
                    }
                }
                return;
            }
            UpdateBonusTitle(EquipmentGroupID);
            ShopMainPanel.Instance.UpdateLanguage();
            var currentEquipment = GetScrollItem(equipmentID);

            // The highlight only moves when there is a previous row, it is a different row, and
            // the new row is unlocked.
            if (m_currentlySelected != null && m_currentlySelected != currentEquipment && currentEquipment.IsUnlocked())
            {
                m_currentlySelected.SetItemAsSelected(false);
                currentEquipment.SetItemAsSelected(true);
            }
            m_currentlySelected = currentEquipment;
            currentEquipment.ShowNewIcon(false);
            EquipmentModel.Instance.RemoveNewEquipment(EquipmentGroupID, equipmentID);
            if (EquipmentModel.Instance.NumberOfNewEquipments(EquipmentGroupID) <= 0)
            {
                ShowNewIcon(EquipmentGroupID, false);
            }
            else
            {
                ShowNewIcon(EquipmentGroupID, true);
            }

            // Applies the item when leaving a diamond preview or when it is not already the
            // model's current item, so re-selecting the worn item with no preview does nothing
            // here.
            if (m_diamondEquipment != -1 || EquipmentModel.Instance.GetCurrentEquipment(EquipmentGroupID) != equipmentID)
            {
                EquipmentModel.Instance.ApplyCustomization(EquipmentGroupID, equipmentID);
            }


            m_diamondEquipment = -1;

            // Analytics label for the unlock type; Diamonds is the default, so items with no
            // unlock type are also reported as "Diamonds".
            string unlockType = "Diamonds";
            if (info.UnlockType == EquipmentUnlockType.Graduation) { unlockType = "Graduations"; }
            if (info.UnlockType == EquipmentUnlockType.Level) { unlockType = "Level"; }
            if (info.UnlockType == EquipmentUnlockType.Stage) { unlockType = "Stage"; }

            PlayerModel.Instance.FireBaseEventEquipmentEquipped(info.GroupID.ToString(), info.EquipmentID, info.UnlockCost, unlockType);
        }

        /// <summary>
        /// Only diamond items can be bought. A short balance stops here, and every other type plays
        /// the error sound.
        /// </summary>
        public void TryToUnlock(int equipmentID)
        {
            var info = EquipmentModel.Instance.GetInfo(EquipmentGroupID, equipmentID);
            var localization = LocalizationModel.Instance;

            if (info.UnlockType == EquipmentUnlockType.Diamonds)
            {
                var cost = info.UnlockCost;
                if (!PlayerModel.Instance.CheckIfEnoughDiamond(cost, EquipmentGroupID.ToString()))
                {
                    return;
                }

                // Saves the purchase for ConfirmYesHandler; a second TryToUnlock before confirming
                // replaces these values.
                BuyCost = cost;
                BuyGroupID = EquipmentGroupID;
                BuyEquipmentID = equipmentID;
                BonusPercent = info.Percent;
                var message = string.Format(localization.GetLocalizedString("BUY_CUSTOMIZATION_DEC"), localization.GetLocalizedString(EquipmentModel.Instance.GetLocalizableName(EquipmentGroupID, equipmentID)));
                ModalPanelModel.Instance.CreateConfirmPurchaseModalPanel(ConfirmYesHandler, null, BuyGroupID, BuyEquipmentID, BonusPercent, BuyCost, localization.GetLocalizedString(EquipmentModel.Instance.GetLocalizableName(BuyGroupID, BuyEquipmentID)));

            }
            else
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
            }
        }

        /// <summary>
        /// Order matters here. The model is unlocked before Selected, so Selected takes the
        /// unlocked path. The preview marker is cleared first, so Selected reapplies the item only
        /// if the model's current equipment still differs from it.
        /// </summary>
        void ConfirmYesHandler(ModalPanel modalPanel)
        {
            PlayerModel.Instance.AddDiamond(-BuyCost);
            PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", -BuyCost, "Equipment");
            EquipmentModel.Instance.UnlockEquipment(BuyGroupID, BuyEquipmentID);
            m_diamondEquipment = -1;
            SwitchEquipment(BuyGroupID, BuyEquipmentID);
            EquipmentModel.Instance.ApplyCustomization(BuyGroupID, BuyEquipmentID);
            Selected(BuyEquipmentID);
            GetScrollItem(BuyEquipmentID).UnlockItem(false);
            UpdateBonusTitle(BuyGroupID);
            ShopMainPanel.Instance.UpdateLanguage();

            GetScrollItem(BuyEquipmentID).ManageNewIcon(false);
        }

        public void CheckItemsForStageUnlock(EquipmentGroupID type)
        {
            if (EquipmentGroupID == type)
            {
                CheckItemGroupUI(AllItems, true);
            }
        }

        /// <summary>
        /// Rechecks each row for a model-side unlock, skipping the entry with key 0, and passes
        /// isNew on to the badge.
        /// </summary>
        void CheckItemGroupUI(Dictionary<int, EquipmentListItem> group, bool isNew =false)
        {
            foreach (KeyValuePair<int, EquipmentListItem> keyValuePair in group)
            {
                if (keyValuePair.Key == 0)
                {
                    continue;
                }
                keyValuePair.Value.CheckIfCanUnlock(isNew);
            }
        }

        

        public void ResetInfoAndUI()
        {//Use this when changing equipment, for an update in the UI and info
            ResetEquipmentInfo();
            ResetUI();
        }

        public void ResetUI()
        {//Use ths on language change, not on equipgroup ui reset, use panel ui reset on that one
            ResetPanelUI();
            ResetItemsUI();
        }

        void ResetPanelUI()
        {
            MoveSelectorToCurrent();
            UpdateBonusTitle(EquipmentGroupID);
            ShopMainPanel.Instance.UpdateLanguage();
        }
        void ResetItemsUI()
        {

            ResetItemGroupUI(AllItems);
        }

        /// <summary>
        /// Rebuilds every row's UI from its info, skipping the entry with key 0.
        /// </summary>
        void ResetItemGroupUI(Dictionary<int, EquipmentListItem> group)
        {
            
            foreach (KeyValuePair<int, EquipmentListItem> keyValuePair in group)
            {
                if (keyValuePair.Key == 0)
                {
                    continue;
                }
                keyValuePair.Value.ResetUI();
            }
        }

        /// <summary>
        /// SetInfo holds, for each set, an array indexed by the group's integer value, where -1
        /// means the set has no piece in this group.
        /// </summary>
        public void UpdateAllSetIcons(EquipmentCostumeID set)
        {
            if(set == EquipmentCostumeID.None)
            {
                return;
            }
            var costumeSet = EquipmentModel.Instance.SetInfo[set];
            int groupIndex = (int)EquipmentGroupID;
            if (costumeSet[groupIndex] != -1)
            {
                AllItems[costumeSet[groupIndex]].UpdateSetIcon();
            }
        }

        /// <summary>
        /// Each row is initialized before parenting. Its local scale is then reset to one, because
        /// SetParent keeps the world transform by default, which can leave a scaled row under the
        /// canvas. A duplicate EquipmentID makes Dictionary.Add throw.
        /// </summary>
        void InitializeEquipmentList()
        {
            var infoList = EquipmentModel.Instance.GetEquipmentInfoList(EquipmentGroupID);

            for (int i = 0; i < infoList.Count; i++)
            {
                var item = Instantiate(EquipmentListItemPrefab);
                var listItem = item.GetComponent<EquipmentListItem>();
                listItem.Initialize(infoList[i], infoList[i].IsNew);
                item.transform.SetParent(Content);
                item.transform.localScale = Vector3.one;

                AddToItemList(infoList[i].EquipmentID, listItem);
            }
        }

        /// <summary>
        /// Replaces each row's info reference in place. Every ID in the list must already have a
        /// row, or the indexer throws.
        /// </summary>
        void ResetEquipmentInfo()
        {
            var infoList = EquipmentModel.Instance.GetEquipmentInfoList(EquipmentGroupID);

            for (int i = 0; i < infoList.Count; i++)
            {
                AllItems[infoList[i].EquipmentID].SetInfoList(infoList[i]);
            }
        }

        public void ResetEquipmentList()
        {
        }
        void AddToItemList(int equipmentID, EquipmentListItem listItem)
        {
            AllItems.Add(equipmentID, listItem);
        }

        public EquipmentListItem GetScrollItem(int equipmentID)
        {
            return AllItems[equipmentID];
        }

        /// <summary>
        /// Clears the previous highlight, and its price when it was an unbought diamond item, then
        /// highlights the model's current equipment and dresses the player in it.
        /// </summary>
        public void MoveSelectorToCurrent()
        {
            var currentEquipment = EquipmentModel.Instance.GetCurrentEquipment(EquipmentGroupID);
            var currentEquipmentListItem = GetScrollItem(currentEquipment);

            //We deselect the entry that was "selected" (if there was one selected)
            if (m_currentlySelected != null)
            {
                m_currentlySelected.SetItemAsSelected(false);

                var equipment = EquipmentModel.Instance.GetInfo(m_currentlySelected.GroupID, m_currentlySelected.EquipmentID);
                if (!equipment.IsUnlocked && equipment.UnlockType == EquipmentUnlockType.Diamonds)
                {
                    m_currentlySelected.ShowBonusStatsForUnboughtItem(false);
                }
            }

            m_currentlySelected = currentEquipmentListItem;

            if (m_currentlySelected != null)
            {
                m_currentlySelected.SetItemAsSelected(true);

                SwitchToCurrentEquipment(m_currentlySelected.GroupID);

            }
        }

        /// <summary>
        /// Tells the shop alert panel which equipment group is now visible; OnDisable reverses this
        /// for the same group.
        /// </summary>
        void OnEnable()
        {

            
            switch (EquipmentGroupID)
            {
                case EquipmentGroupID.Head:
                    UIAlertShopPanel.Instance.SetEquipHeadPanelActive();
                    break;
                case EquipmentGroupID.Suit:
                    UIAlertShopPanel.Instance.SetEquipBodyPanelActive();
                    break;
                case EquipmentGroupID.Weapon:
                    UIAlertShopPanel.Instance.SetEquipWeaponPanelActive();
                    break;
                case EquipmentGroupID.Trail:
                    UIAlertShopPanel.Instance.SetEquipTrailPanelActive();
                    break;
            }
        }

        void OnDisable()
        {

            switch (EquipmentGroupID)
            {
                case EquipmentGroupID.Head:
                    UIAlertShopPanel.Instance.SetEquipHeadPanelDisabled();
                    break;
                case EquipmentGroupID.Suit:
                    UIAlertShopPanel.Instance.SetEquipBodyPanelDisabled();
                    break;
                case EquipmentGroupID.Weapon:
                    UIAlertShopPanel.Instance.SetEquipWeaponPanelDisabled();
                    break;
                case EquipmentGroupID.Trail:
                    UIAlertShopPanel.Instance.SetEquipTrailPanelDisabled();
                    break;
            }
        }
    }
}
