using UnityEngine.Purchasing;

namespace Telvano.IAP
{
    /// <summary>
    /// Checks the receipt of a paid purchase outside the store; reports back through IAPManager.OnReceiptValidated.
    /// </summary>
    public interface IReceiptValidator
    {
        void Validate(Product product);
    }
}
