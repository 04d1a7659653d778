/*
 * Successful private-key purchase reply; PKeyValidTill is a Unix timestamp, since its handler
 * converts it with a Unix-time helper.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStorePurchasePKeyOk : JsonResponse {

		public JsonResponseStorePurchasePKeyOk() {
		}

		[JsonProperty]
		public string itemId { get; set; }

		[JsonProperty]
		public string purchaseToken { get; set; }
		
		[JsonProperty]
		public int PKeyValidTill { get; set; }
	}
}
