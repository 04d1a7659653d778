// Stand-in for Unity IAP (UnityEngine.Purchasing): the store behind the API; every purchase answers unpaid unless a test's own call has set the next one to pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Stand-in only. No setting, environment variable or start argument reaches it: only a
	/// test's own call to PayNextPurchase makes a purchase pay.
	/// </summary>
	public static class StandInBilling
	{
		/// <summary>
		/// The price every product is listed at: there is no store to ask.
		/// </summary>
		public const string PriceString = "$0.99";
		public const decimal Price = 0.99m;
		public const string CurrencyCode = "USD";

		private static string nextReceipt;
		private static int transactions;
		private static int failingInitializations;

		/// <summary>
		/// The next count initialisations answer PurchasingUnavailable, as on a device without its
		/// app store; a test's own call, like PayNextPurchase.
		/// </summary>
		public static void FailNextInitializations(int count)
		{
			failingInitializations = count;
		}

		internal static bool TakeInitializationFailure()
		{
			if (failingInitializations == 0)
			{
				return false;
			}
			failingInitializations--;
			return true;
		}

		/// <summary>
		/// The next purchase pays, and its product carries this receipt (the text a store would
		/// give, e.g. Unity IAP's {"Store":..,"TransactionID":..,"Payload":..} JSON).
		/// </summary>
		public static void PayNextPurchase(string receipt)
		{
			nextReceipt = receipt;
		}

		internal static string TakeReceipt()
		{
			string receipt = nextReceipt;
			nextReceipt = null;
			return receipt;
		}

		internal static string NewTransactionId()
		{
			transactions++;
			return "standin-" + transactions;
		}

		/// <summary>
		/// Runs a listener callback on the frame loop, never inside the caller's own call.
		/// </summary>
		internal static void Deliver(Action action)
		{
			Loop.After(0f, () =>
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			});
		}
	}

	internal class StandInExtensions : IExtensionProvider
	{
	}

	internal class StandInStore : IStoreController
	{
		private readonly IStoreListener listener;
		private readonly HashSet<Product> pending = new HashSet<Product>();

		public ProductCollection products { get; private set; }

		public StandInStore(IStoreListener listener, ProductDefinition[] definitions)
		{
			this.listener = listener;
			var list = new Product[definitions.Length];
			for (int i = 0; i < definitions.Length; i++)
			{
				var d = definitions[i];
				list[i] = new Product(d, new ProductMetadata(StandInBilling.PriceString, d.id, d.id, StandInBilling.CurrencyCode, StandInBilling.Price));
			}
			products = new ProductCollection(list);
		}

		public void Initialize()
		{
			if (StandInBilling.TakeInitializationFailure())
			{
				Debug.Log("Billing: purchasing unavailable");
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			if (products.all.Length == 0)
			{
				Debug.Log("Billing: no products to initialise");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Debug.Log("Billing: initialised with " + products.all.Length + " products");
			listener.OnInitialized(this, new StandInExtensions());
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null || products.WithID(product.definition.id) != product)
			{
				Debug.Log("Billing: purchase of an unknown product");
				StandInBilling.Deliver(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			string receipt = StandInBilling.TakeReceipt();
			if (receipt == null)
			{
				Debug.Log("Billing: purchase " + product.definition.id + " unpaid");
				StandInBilling.Deliver(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
				return;
			}
			product.receipt = receipt;
			product.transactionID = StandInBilling.NewTransactionId();
			Debug.Log("Billing: purchase " + product.definition.id + " paid, transaction " + product.transactionID);
			StandInBilling.Deliver(() =>
			{
				if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
				{
					pending.Add(product);
				}
			});
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (product != null && pending.Remove(product))
			{
				Debug.Log("Billing: confirmed " + product.definition.id + " transaction " + product.transactionID);
			}
		}
	}
}
