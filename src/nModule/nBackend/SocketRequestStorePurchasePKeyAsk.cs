using Newtonsoft.Json;

namespace nModule.nBackend {
	/// <summary>
	/// Same fields as the plain purchase payload, sent under a separate command.
	/// </summary>
	public class JsonRequestStorePurchasePKeyAsk : JsonRequest {

		[JsonProperty]
		public string itemId { get; set; }
		[JsonProperty]
		public string purchaseToken { get; set; }

		public JsonRequestStorePurchasePKeyAsk() {
		}
	}

	/// <summary>
	/// Buy store list item.
	/// </summary>
	public class SocketRequestStorePurchasePKeyAsk : SocketRequest<JsonRequestStorePurchasePKeyAsk> {

		/// <summary>
		/// Buy store list item.
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="purchaseToken">Purchase token.</param>
		public SocketRequestStorePurchasePKeyAsk( string itemId, string purchaseToken ) : base( "Store.purchasePKeyAsk" ) {
			// Both values are copied as given, with no check for null or empty strings.
			RequestData.itemId = itemId;
			RequestData.purchaseToken = purchaseToken;
		}
	}
}
