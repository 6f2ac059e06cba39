/*
 * Connects in-app purchases to the game. When IAPManager reports it is initialized, this fetches
 * the PlayFab catalog and builds TapHeroItems, keyed by the item ID from each entry's JSON custom
 * data and carrying the store's localized price. It then raises OnStoreInitialized. PurchaseIAP
 * buys through IAPManager, which uses a PlayFab receipt validator set in Start, and on success
 * GiveContents grants the item by its catalog ItemClass. GiveContents looks items up by ID, so
 * TapHeroItems must be filled before contents are granted.
 */
using PlayFab.ClientModels;
using Telvano.Debugging;
using Telvano.IAP;
using RenmeNex;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class IAPModel : Singleton<IAPModel>
    {
        public delegate void OnEvent();

        public const string ITEM = "Item";
        public const string PACK = "Pack";
        public const string DIAMONDS = "Diamonds";
        /// <summary>
        /// Null until InitializeStore runs, and rebuilt from scratch each time IAPManager signals
        /// initialization.
        /// </summary>
        public Dictionary<string, TapHeroIAPItem> TapHeroItems;

        public OnEvent OnStoreInitialized;

        void Start()
        {
            // Subscribing in Start means an OnIAPInitialized raised before this Start runs is not
            // seen here.
            Singleton<IAPManager>.Instance.OnIAPInitialized += new IAPManager.OnEvent(InitializeStore);
            Singleton<IAPManager>.Instance.SetExternalReceiptValidator(new PlayfabReceiptValidator(Singleton<IAPManager>.Instance));
        }

        void OnDestroy()
        {
            Singleton<IAPManager>.Instance.OnIAPInitialized -= new IAPManager.OnEvent(InitializeStore);
        }

        void InitializeStore()
        {
            TapHeroItems = new Dictionary<string, TapHeroIAPItem>();

            PlayfabManager.Instance.GetCatalog((List<CatalogItem> result) =>
            {
                foreach (CatalogItem entry in result)
                {
                    // CustomData is parsed into ItemId and Amount; a repeated ItemId overwrites
                    // the earlier entry.
                    var itemData = JsonUtility.FromJson<CatalogItemCustomData>(entry.CustomData);
                    TapHeroItems[itemData.ItemId] = new TapHeroIAPItem(
                        itemData.ItemId,
                        entry.ItemClass,
                        Singleton<IAPManager>.Instance.GetLocalizedPrice(itemData.ItemId),
                        entry.DisplayName,
                        entry.Description,
                        amount: itemData.Amount
                    );
                }
                if (OnStoreInitialized != null)
                    OnStoreInitialized();
            },
            () => {}
            );
        }

        public void PurchaseIAP(string itemId)
        {
            // In the editor, contents are granted with no store transaction.
            if (Application.isEditor)
            {
                GiveContents(itemId);
                return;
            }
            Singleton<IAPManager>.Instance.BuyItem(itemId,
            (UnityEngine.Purchasing.PurchaseEventArgs purchaseArgs) =>
            {
                GiveContents(itemId);
            },
            (IAPErrors iapError) =>
            {
                // On failure the error is logged to Unity and to the game's debugger, the player
                // sees a failure modal, and nothing is granted.
                Debug.LogError("Error en la compra: " + iapError.ToString());
                Debugger.LogError("UNITYIAP", "Error en la compra: " + iapError.ToString(), null);
                Singleton<ModalPanelModel>.Instance.CreateFailedIAPModalPanel();

            });
        }

        void GiveContents(string itemId)
        {
            // An itemId missing from TapHeroItems throws KeyNotFoundException here. Diamonds add
            // Amount, log a currency event with source IAP, save, then show a success modal.
            if (TapHeroItems[itemId].ItemClass == DIAMONDS)
            {
                int amount = TapHeroItems[itemId].Amount;
                Singleton<PlayerModel>.Instance.AddDiamond(amount);
                Singleton<PlayerModel>.Instance.FirebaseCurrencyEvents(DIAMONDS, amount, "IAP");
                Singleton<SaveModel>.Instance.Save();
                Singleton<ModalPanelModel>.Instance.CreateSuccessIAPModalPanel(IAPItemType.Diamond, amount);
            }
            else if (TapHeroItems[itemId].ItemClass == ITEM)
            {
                // The Item and Pack classes only trigger a save; any other class does nothing.
                Singleton<SaveModel>.Instance.Save();
            }
            else if (TapHeroItems[itemId].ItemClass == PACK)
            {
                Singleton<SaveModel>.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Store-facing view of one catalog entry, built in InitializeStore.
    /// </summary>
    public class TapHeroIAPItem
    {
        public string ItemId;
        public string ItemClass;
        public string LocalizedPrice;
        public string Name;
        public string Description;
        public int Amount;

        public TapHeroIAPItem(string itemId, string itemClass, string localizedPrice, string name, string description, int amount)
        {
            ItemId = itemId;
            ItemClass = itemClass;
            LocalizedPrice = localizedPrice;
            Name = name;
            Description = description;
            Amount = amount;
        }
    }

    /// <summary>
    /// Shape of each catalog entry's CustomData JSON as read by JsonUtility; the field names must
    /// match the JSON keys.
    /// </summary>
    public class CatalogItemCustomData
    {
        public string ItemId;
        public int Amount;
    }
}
