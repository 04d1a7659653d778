// Stand-in for the DeltaDNA analytics SDK events: GameEvent, GameEvent<T>, Transaction, Product, Product<T> and PopupEventArgs.
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
	/// <summary>
	/// A named event with parameters; AddParam returns the event itself so calls chain.
	/// </summary>
	public class GameEvent<T> where T : GameEvent<T>
	{
		public string Name { get; private set; }

		public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

		public GameEvent(string name)
		{
			Name = name;
		}

		/// <summary>
		/// A repeated key replaces the earlier value.
		/// </summary>
		public T AddParam(string key, object value)
		{
			Parameters[key] = value;
			return (T)this;
		}
	}

	public class GameEvent : GameEvent<GameEvent>
	{
		public GameEvent(string name)
			: base(name)
		{
		}
	}

	/// <summary>
	/// The "transaction" event: what was received for what was spent.
	/// </summary>
	public class Transaction : GameEvent<Transaction>
	{
		public Transaction(string name, string type, Product productsReceived, Product productsSpent)
			: base("transaction")
		{
			AddParam("transactionName", name);
			AddParam("transactionType", type);
			AddParam("productsReceived", productsReceived.Contents);
			AddParam("productsSpent", productsSpent.Contents);
		}

		public Transaction SetTransactionId(string transactionId)
		{
			return AddParam("transactionID", transactionId);
		}

		public Transaction SetProductId(string productId)
		{
			return AddParam("productID", productId);
		}

		public Transaction SetServer(string server)
		{
			return AddParam("transactionServer", server);
		}

		public Transaction SetReceipt(string receipt)
		{
			return AddParam("transactionReceipt", receipt);
		}

		public Transaction SetReceiptSignature(string receiptSignature)
		{
			return AddParam("transactionReceiptSignature", receiptSignature);
		}
	}

	/// <summary>
	/// A bundle of real currency, virtual currencies and items, as used by a transaction.
	/// </summary>
	public class Product<T> where T : Product<T>
	{
		public Dictionary<string, object> Contents { get; } = new Dictionary<string, object>();

		public T SetRealCurrency(string type, int amount)
		{
			Contents["realCurrency"] = new Dictionary<string, object>
			{
				{ "realCurrencyType", type },
				{ "realCurrencyAmount", amount },
			};
			return (T)this;
		}

		public T AddVirtualCurrency(string name, string type, int amount)
		{
			List("virtualCurrencies").Add(new Dictionary<string, object>
			{
				{ "virtualCurrency", new Dictionary<string, object>
					{
						{ "virtualCurrencyName", name },
						{ "virtualCurrencyType", type },
						{ "virtualCurrencyAmount", amount },
					}
				},
			});
			return (T)this;
		}

		public T AddItem(string name, string type, int amount)
		{
			List("items").Add(new Dictionary<string, object>
			{
				{ "item", new Dictionary<string, object>
					{
						{ "itemName", name },
						{ "itemType", type },
						{ "itemAmount", amount },
					}
				},
			});
			return (T)this;
		}

		private List<object> List(string key)
		{
			object list;
			if (!Contents.TryGetValue(key, out list))
			{
				list = new List<object>();
				Contents[key] = list;
			}
			return (List<object>)list;
		}

		/// <summary>
		/// Converts a price to the currency's smallest unit (ISO 4217 minor units), e.g. 4.99 USD
		/// gives 499 and 500 JPY gives 500.
		/// </summary>
		public static int ConvertCurrency(string code, decimal value)
		{
			int digits = 2;
			switch ((code ?? "").ToUpperInvariant())
			{
				case "BIF": case "CLP": case "DJF": case "GNF": case "ISK": case "JPY": case "KMF": case "KRW":
				case "PYG": case "RWF": case "UGX": case "UYI": case "VND": case "VUV": case "XAF": case "XOF": case "XPF":
					digits = 0;
					break;
				case "BHD": case "IQD": case "JOD": case "KWD": case "LYD": case "OMR": case "TND":
					digits = 3;
					break;
			}
			for (int i = 0; i < digits; i++)
			{
				value *= 10;
			}
			return decimal.ToInt32(decimal.Round(value, MidpointRounding.AwayFromZero));
		}
	}

	public class Product : Product<Product>
	{
	}

	/// <summary>
	/// Arguments of an engage popup's Dismiss and Action events.
	/// </summary>
	public class PopupEventArgs : EventArgs
	{
		public string ID { get; private set; }
		public string ActionType { get; private set; }
		public string ActionValue { get; private set; }

		public PopupEventArgs(string id, string type, string value = null)
		{
			ID = id;
			ActionType = type;
			ActionValue = value;
		}
	}
}
