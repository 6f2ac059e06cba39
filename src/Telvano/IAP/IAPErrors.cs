namespace Telvano.IAP
{
    /// <summary>Why a purchase did not go through.</summary>
    public enum IAPErrors
    {
        NotInitialized,
        ProductUnavailable,
        PurchasePending,
        PaymentDeclined,
        InvalidReceipt
    }
}
