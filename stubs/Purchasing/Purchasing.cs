// Stand-in for Unity IAP (UnityEngine.Purchasing): the types a store listener and its controller exchange.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable,
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		ExistingPurchasePending,
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializeFailed(InitializationFailureReason reason);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; }
		public decimal localizedPrice { get; }

		public ProductMetadata(string localizedPriceString, decimal localizedPrice)
		{
			this.localizedPriceString = localizedPriceString;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public string id { get; }
		public ProductMetadata metadata { get; }
		/// <summary>False when the store lists no such product.</summary>
		public bool availableToPurchase { get { return metadata != null; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(string id, ProductMetadata metadata)
		{
			this.id = id;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		private readonly System.Collections.Generic.List<Product> m_products;

		internal ProductCollection(System.Collections.Generic.List<Product> products)
		{
			m_products = products;
		}

		public Product WithID(string id)
		{
			return m_products.Find(product => product.id == id);
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly System.Collections.Generic.List<string> ProductIds = new System.Collections.Generic.List<string>();

		public static ConfigurationBuilder Instance()
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id)
		{
			if (!ProductIds.Contains(id))
				ProductIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore.Initialize(listener, builder);
		}
	}
}
