// Stand-in for Unity IAP (UnityEngine.Purchasing): an in-process store that answers unpaid; only a test's StandInStore.CompletePendingPurchase pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IPurchasingModule { }

	public sealed class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() => instance;
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class MacAppStore
	{
		public const string Name = "MacAppStore";
	}

	// Store-specific product ids: id -> store name.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) storeToId[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => storeToId.Select(kv => new KeyValuePair<string, string>(kv.Value, kv.Key)).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; }
		/// <summary>
		/// Always true in this stub; in Unity IAP it follows the product metadata the store returns
		/// at initialisation.
		/// </summary>
		public bool availableToPurchase => true;
		public string transactionID { get; internal set; }
		public bool hasReceipt => receipt != null;
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(IEnumerable<Product> products)
		{
			all = products.ToArray();
		}

		public Product[] all { get; }

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder() { }

		/// <summary>
		/// The modules are ignored, so every builder targets the in-process store; in Unity IAP the
		/// module passed here chooses the store and how it is configured.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The store-specific id is taken only from a GooglePlay entry, falling back to the
			// product id. Unity IAP instead takes the entry for the store actually in use, so an
			// id listed only under MacAppStore is dropped here.
			string storeId = storeIDs?.FirstOrDefault(kv => kv.Value == GooglePlay.Name).Key ?? id;
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, storeId, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Initialisation completes a frame later, as the store connection would.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore.Initialize(listener, builder);
		}
	}

	// The stand-in's store. Every purchase is declined (PaymentDeclined) a frame after it starts unless a test pays it first.
	public static class StandInStore
	{
		private sealed class Controller : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product) => StandInStore.Begin(this, product);

			public void InitiatePurchase(string productId) => StandInStore.Begin(this, products.WithID(productId));

			public void ConfirmPendingPurchase(Product product)
			{
				if (awaitingConfirmation == product) awaitingConfirmation = null;
			}
		}

		private sealed class Pending
		{
			public Controller controller;
			public Product product;
			public int frame;
		}

		private static readonly List<Pending> initialising = new List<Pending>();
		private static Pending purchase;
		private static Product awaitingConfirmation;
		private static StandInStoreDispatcher dispatcher;
		private static long transactions;

		internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			EnsureDispatcher();
			var controller = new Controller { listener = listener, products = new ProductCollection(builder.products.Select(d => new Product(d))) };
			initialising.Add(new Pending { controller = controller, frame = Time.frameCount });
		}

		private static void Begin(Controller controller, Product product)
		{
			if (product == null)
			{
				controller.listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				return;
			}

			if (purchase != null || awaitingConfirmation != null)
			{
				controller.listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
				return;
			}

			EnsureDispatcher();
			purchase = new Pending { controller = controller, product = product, frame = Time.frameCount };
		}

		// Test-only: the player pays the purchase in progress; the listener's ProcessPurchase runs now. False if none is in progress.
		public static bool CompletePendingPurchase()
		{
			var paid = purchase;
			if (paid == null) return false;
			purchase = null;
			paid.product.transactionID = "stand-in-transaction-" + (++transactions);
			// The receipt holds only Store and TransactionID, without the Payload field of Unity
			// IAP's unified receipt.
			paid.product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + paid.product.transactionID + "\"}";
			if (paid.controller.listener.ProcessPurchase(new PurchaseEventArgs(paid.product)) == PurchaseProcessingResult.Pending)
			{
				awaitingConfirmation = paid.product;
			}

			return true;
		}

		private static void EnsureDispatcher()
		{
			if (dispatcher != null) return;
			initialising.Clear();
			purchase = null;
			awaitingConfirmation = null;
			var go = new GameObject("UnityPurchasingStandIn") { hideFlags = HideFlags.HideAndDontSave };
			Object.DontDestroyOnLoad(go);
			dispatcher = go.AddComponent<StandInStoreDispatcher>();
		}

		internal static void Pump()
		{
			int frame = Time.frameCount;
			foreach (var init in initialising.Where(p => p.frame != frame).ToList())
			{
				initialising.Remove(init);
				if (init.controller.products.all.Length == 0) init.controller.listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else init.controller.listener.OnInitialized(init.controller, init.controller);
			}

			if (purchase != null && purchase.frame != frame)
			{
				var declined = purchase;
				purchase = null;
				declined.controller.listener.OnPurchaseFailed(declined.product, PurchaseFailureReason.PaymentDeclined);
			}
		}
	}

	public sealed class StandInStoreDispatcher : MonoBehaviour
	{
		public void Update()
		{
			StandInStore.Pump();
		}
	}
}
