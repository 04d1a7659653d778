// Stand-in for Unity IAP (UnityEngine.Purchasing, the billing API): products, the builder, the listener and controller interfaces, and the stand-in store behind them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	/// <summary>
	/// A product as the code defines it. Two definitions with the same id are the same product.
	/// </summary>
	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
			: this(id, id, type)
		{
		}

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public override bool Equals(object obj)
		{
			var other = obj as ProductDefinition;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id == null ? 0 : id.GetHashCode();
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal price)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			localizedPrice = price;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			// Every product starts as purchasable here, whereas in Unity IAP the store reports
			// whether each product can be bought.
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private readonly Product[] products;

		internal ProductCollection(Product[] products)
		{
			this.products = products;
		}

		public Product[] all
		{
			get { return products; }
		}

		/// <summary>
		/// Null when no product has that id.
		/// </summary>
		public Product WithID(string id)
		{
			return products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	/// <summary>
	/// This interface is empty in the stub, whereas Unity IAP's IExtensionProvider offers
	/// GetExtension&lt;T&gt; for store-specific extensions.
	/// </summary>
	public interface IExtensionProvider
	{
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

		/// <summary>
		/// Both module arguments are ignored, and each call returns a fresh, empty builder. In
		/// Unity IAP the module decides which stores the builder configures.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule first, params StandardPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// A second product with an id already added is ignored.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Answers on the frame loop: OnInitialized with every defined product, or
		/// OnInitializeFailed(NoProductsAvailable) when none was defined.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.products.ToArray());
			StandInBilling.Deliver(store.Initialize);
		}
	}
}
