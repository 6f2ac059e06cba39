// Stand-in for the app store behind Unity IAP (Google Play / App Store): lists the game's products with their prices and answers every purchase unpaid, unless a test's own call sets PayNextPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public static class StandInStore
	{
		/// <summary>Only a test sets this: the next purchase is paid (then it goes back to unpaid).</summary>
		public static bool PayNextPurchase;

		/// <summary>The store's listings: product id -> { "Price": 0.99, "Currency": "USD" }. Env TAPHERO_STORE, else src/Resources/StoreListings.json found upward from the current directory.</summary>
		public static string ListingsPath;

		private class Listing
		{
			public decimal Price;
			public string Currency;
		}

		private sealed class Controller : IStoreController
		{
			private readonly IStoreListener m_listener;
			private Product m_pending;

			public ProductCollection products { get; }

			public Controller(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (product == null || !product.availableToPurchase)
				{
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (m_pending != null)
				{
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
					return;
				}
				if (!PayNextPurchase)
				{
					Debug.Log("[Store] purchase of " + productId + " not paid");
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}

				PayNextPurchase = false;
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
				{
					{ "Store", "StandInStore" },
					{ "TransactionID", product.transactionID },
					{ "Payload", productId },
				});
				Debug.Log("[Store] purchase of " + productId + " paid, transaction " + product.transactionID);

				m_pending = product;
				if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
					m_pending = null;
			}

			public void ConfirmPendingPurchase(Product product)
			{
				if (m_pending == product)
					m_pending = null;
			}
		}

		internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Dictionary<string, Listing> listings = LoadListings();
			var products = new List<Product>();
			foreach (string id in builder.ProductIds)
			{
				Listing listing;
				ProductMetadata metadata = null;
				if (listings.TryGetValue(id, out listing))
					metadata = new ProductMetadata(listing.Price.ToString("0.00", CultureInfo.InvariantCulture) + " " + listing.Currency, listing.Price);
				products.Add(new Product(id, metadata));
			}

			if (!products.Exists(product => product.availableToPurchase))
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			listener.OnInitialized(new Controller(listener, new ProductCollection(products)));
		}

		private static Dictionary<string, Listing> LoadListings()
		{
			string path = ListingsPath ?? Environment.GetEnvironmentVariable("TAPHERO_STORE") ?? Path.Combine(Resources.Folder, "StoreListings.json");
			if (path == null || !File.Exists(path))
			{
				Debug.LogError("[Store] no store listings found (" + path + ")");
				return new Dictionary<string, Listing>();
			}
			return JsonConvert.DeserializeObject<Dictionary<string, Listing>>(File.ReadAllText(path));
		}
	}
}
