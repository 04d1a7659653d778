/*
 * Failed purchase reply that still carries a purse, which the handler applies before passing the
 * item id, token and text to the store.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStorePurchaseError : JsonResponse {

		public JsonResponseStorePurchaseError() {
		}

		[JsonProperty]
		public string itemId { get; set; }

		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public string purchaseToken { get; set; }

		[JsonProperty]
		public Payload.Purse purse { get; set; }
	}
}
