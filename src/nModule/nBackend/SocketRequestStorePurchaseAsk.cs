using Newtonsoft.Json;

namespace nModule.nBackend {
	/// <summary>
	/// Payload for a store purchase, pairing the bought item with its purchase token.
	/// </summary>
	public class JsonRequestStorePurchaseAsk : JsonRequest {

		[JsonProperty]
		public string itemId { get; set; }
		[JsonProperty]
		public string purchaseToken { get; set; }

		public JsonRequestStorePurchaseAsk() {
		}
	}

	/// <summary>
	/// Buy store list item.
	/// </summary>
	public class SocketRequestStorePurchaseAsk : SocketRequest<JsonRequestStorePurchaseAsk> {

		/// <summary>
		/// Buy store list item.
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="purchaseToken">Purchase token.</param>
		public SocketRequestStorePurchaseAsk( string itemId, string purchaseToken ) : base( "Store.purchaseAsk" ) {
			// Both values are copied as given, with no check for null or empty strings.
			RequestData.itemId = itemId;
			RequestData.purchaseToken = purchaseToken;
		}
	}
}
