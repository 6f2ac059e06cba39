using System.Collections.Generic;
using PlayFab.ClientModels;
using RenmeNex;
using Telvano.Debugging;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Telvano.IAP
{
    /// <summary>
    /// In-app purchases: the products are the PlayFab catalogue's, their prices the store's.
    /// Buys through the store and, when a receipt validator is set, gives the purchase only once its receipt is valid.
    /// </summary>
    public class IAPManager : Singleton<IAPManager>, IStoreListener
    {
        private const string IAP_TAG = "UNITYIAP";

        public delegate void OnEvent();
        public delegate void PurchaseSuccessDelegate(PurchaseEventArgs purchaseArgs);
        public delegate void PurchaseErrorDelegate(IAPErrors error);

        #region Fields

        public List<IAPCoreItem> Items = new List<IAPCoreItem>();

        private IStoreController m_storeController;
        private IReceiptValidator m_receiptValidator;
        private OnEvent m_onIAPInitialized;

        private PurchaseSuccessDelegate m_purchaseSuccess;
        private PurchaseErrorDelegate m_purchaseError;

        #endregion

        public bool IsInitialized { get { return m_storeController != null; } }

        /// <summary>Raised once the store knows the products; a listener added later is called at once.</summary>
        public event OnEvent OnIAPInitialized
        {
            add
            {
                m_onIAPInitialized += value;
                if (IsInitialized)
                    value();
            }
            remove { m_onIAPInitialized -= value; }
        }

        #region Unity

        private void Awake()
        {
            m_instance = this;
        }

        private void Start()
        {
            if (PlayfabManager.Instance.LoggedIn)
                LoadCatalog();
            else
                PlayfabManager.Instance.OnConnected += LoadCatalog;
        }

        private void OnDestroy()
        {
            if (PlayfabManager.Instance != null)
                PlayfabManager.Instance.OnConnected -= LoadCatalog;
        }

        #endregion

        #region Api

        public void SetExternalReceiptValidator(IReceiptValidator validator)
        {
            m_receiptValidator = validator;
        }

        public string GetLocalizedPrice(string itemId)
        {
            IAPCoreItem item = Items.Find(i => i.ItemId == itemId);
            if (item == null || item.StoreMetadata == null)
                return string.Empty;
            return item.StoreMetadata.localizedPriceString;
        }

        public void BuyItem(string itemId, PurchaseSuccessDelegate onSuccess, PurchaseErrorDelegate onError)
        {
            if (!IsInitialized)
            {
                onError(IAPErrors.NotInitialized);
                return;
            }
            if (m_purchaseSuccess != null)
            {
                onError(IAPErrors.PurchasePending);
                return;
            }

            m_purchaseSuccess = onSuccess;
            m_purchaseError = onError;
            Debugger.Log(IAP_TAG, "Comprando " + itemId);
            m_storeController.InitiatePurchase(itemId);
        }

        /// <summary>The receipt validator's answer for a purchase that ProcessPurchase left pending.</summary>
        public void OnReceiptValidated(Product product, bool isValid)
        {
            m_storeController.ConfirmPendingPurchase(product);
            if (isValid)
                EndPurchaseWithSuccess(new PurchaseEventArgs(product));
            else
                EndPurchaseWithError(IAPErrors.InvalidReceipt);
        }

        #endregion

        #region Catalogue

        private class CatalogItemCustomData
        {
            public string ItemId;
        }

        private void LoadCatalog()
        {
            PlayfabManager.Instance.OnConnected -= LoadCatalog;
            PlayfabManager.Instance.GetCatalog((List<CatalogItem> catalog) =>
            {
                Items = new List<IAPCoreItem>();
                ConfigurationBuilder builder = ConfigurationBuilder.Instance();
                foreach (CatalogItem entry in catalog)
                {
                    var customData = JsonUtility.FromJson<CatalogItemCustomData>(entry.CustomData);
                    Items.Add(new IAPCoreItem(customData.ItemId, entry.ItemClass));
                    builder.AddProduct(customData.ItemId);
                }
                UnityPurchasing.Initialize(this, builder);
            },
            () =>
            {
                Debugger.LogError(IAP_TAG, "No se pudo obtener el catalogo de Playfab.");
            });
        }

        #endregion

        #region IStoreListener

        public void OnInitialized(IStoreController controller)
        {
            foreach (IAPCoreItem item in Items)
            {
                Product product = controller.products.WithID(item.ItemId);
                item.StoreMetadata = product.metadata;
            }
            m_storeController = controller;
            Debugger.Log(IAP_TAG, "Tienda inicializada con " + Items.Count + " productos.");

            if (m_onIAPInitialized != null)
                m_onIAPInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason reason)
        {
            Debugger.LogError(IAP_TAG, "Fallo al inicializar la tienda: " + reason);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (m_receiptValidator == null)
            {
                EndPurchaseWithSuccess(args);
                return PurchaseProcessingResult.Complete;
            }

            m_receiptValidator.Validate(args.purchasedProduct);
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            switch (reason)
            {
                case PurchaseFailureReason.ProductUnavailable:
                    EndPurchaseWithError(IAPErrors.ProductUnavailable);
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    EndPurchaseWithError(IAPErrors.PurchasePending);
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    EndPurchaseWithError(IAPErrors.PaymentDeclined);
                    break;
            }
        }

        #endregion

        #region Utils

        private void EndPurchaseWithSuccess(PurchaseEventArgs args)
        {
            PurchaseSuccessDelegate onSuccess = m_purchaseSuccess;
            m_purchaseSuccess = null;
            m_purchaseError = null;
            Debugger.Log(IAP_TAG, "Compra completada: " + args.purchasedProduct.id);
            if (onSuccess != null)
                onSuccess(args);
        }

        private void EndPurchaseWithError(IAPErrors error)
        {
            PurchaseErrorDelegate onError = m_purchaseError;
            m_purchaseSuccess = null;
            m_purchaseError = null;
            if (onError != null)
                onError(error);
        }

        #endregion
    }
}
