/*
 * Successful purchase reply: the updated purse, plus the item id and purchase token that the
 * handler passes to the store's purchase-ok call.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStorePurchaseOk : JsonResponse {

		public JsonResponseStorePurchaseOk() {
		}

		[JsonProperty]
		public string itemId { get; set; }

		[JsonProperty]
		public string purchaseToken { get; set; }

		[JsonProperty]
		public Payload.Purse purse { get; set; }
	}
}
