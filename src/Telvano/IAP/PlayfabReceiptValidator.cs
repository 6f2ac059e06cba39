using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Telvano.IAP
{
    /// <summary>
    /// Validates the receipt of each paid purchase before IAPManager gives it: the receipt must come from a store,
    /// name the purchase's own transaction and product, and not be one already used.
    /// </summary>
    public class PlayfabReceiptValidator : IReceiptValidator
    {
        private readonly IAPManager m_manager;
        private readonly HashSet<string> m_usedTransactions = new HashSet<string>();

        private class UnifiedReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        public PlayfabReceiptValidator(IAPManager manager)
        {
            m_manager = manager;
        }

        public void Validate(Product product)
        {
            m_manager.OnReceiptValidated(product, IsValid(product));
        }

        private bool IsValid(Product product)
        {
            if (!product.hasReceipt)
                return false;

            UnifiedReceipt receipt = JsonUtility.FromJson<UnifiedReceipt>(product.receipt);
            if (receipt == null || string.IsNullOrEmpty(receipt.Store) || string.IsNullOrEmpty(receipt.TransactionID))
                return false;
            if (receipt.TransactionID != product.transactionID || receipt.Payload != product.id)
                return false;

            return m_usedTransactions.Add(receipt.TransactionID);
        }
    }
}
