using Newtonsoft.Json;

namespace nModule.nBackend {
	/// <summary>
	/// Payload for a store list request, carrying only the store type.
	/// </summary>
	public class JsonRequestStoreListItemAsk : JsonRequest {

		[JsonProperty]
		public int type { get; set; }

		public JsonRequestStoreListItemAsk() {
		}
	}

	/// <summary>
	/// Sends ask for getting store list items.
	/// </summary>
	public class SocketRequestStoreListItemAsk : SocketRequest<JsonRequestStoreListItemAsk> {

		/// <summary>
		/// Sends ask for getting store list items.
		/// </summary>
		/// <param name="type">Store type.</param>
		public SocketRequestStoreListItemAsk( int type ) : base( "Store.listItemAsk" ) {
			// The type is sent as a plain integer; the client does not check its range.
			RequestData.type = type;
		}
	}
}
