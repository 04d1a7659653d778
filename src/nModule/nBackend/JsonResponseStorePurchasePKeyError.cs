/*
 * Failed private-key purchase reply; codes 1 and 2 get fixed log reasons, any other code logs
 * text, and only text goes to the store.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStorePurchasePKeyError : JsonResponse {

		public JsonResponseStorePurchasePKeyError() {
		}

		[JsonProperty]
		public string itemId { get; set; }

		[JsonProperty]
		public string purchaseToken { get; set; }

		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public int code { get; set; }
		
		[JsonProperty]
		public int PKeyValidTill { get; set; }
	}
}
