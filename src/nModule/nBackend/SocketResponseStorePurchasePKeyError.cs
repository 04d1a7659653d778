/*
 * Handles a failed private-key purchase by logging a warning with a reason and reporting the
 * failure to the store module.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStorePurchasePKeyError : SocketResponse<JsonResponseStorePurchasePKeyError> {

		public SocketResponseStorePurchasePKeyError() {
		}

		public override string Command {
			get {
				return "Store.purchasePKeyError";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			var text = "Can't bought private room - ";
			// Codes 1 and 2 get fixed reasons, and any other code appends the server text; the
			// store module receives only the server text.
			text += ResponseData.code == 1 ? "invalid purchase token" : ResponseData.code == 2 ? "unknown SKU" : ResponseData.text;

			Debug.LogWarning(text);
			
			// finish purchasing process in store
			Game.STATE.store.module.PurchaseResponseError(this.ResponseData.itemId, this.ResponseData.purchaseToken, this.ResponseData.text);
		}
	}
}
