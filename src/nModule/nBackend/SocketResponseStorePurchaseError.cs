/*
 * Handles a failed store purchase: the reply's purse is applied to the profile first, then the
 * store module is told which item and token failed, along with the server's text.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStorePurchaseError : SocketResponse<JsonResponseStorePurchaseError> {

		public SocketResponseStorePurchaseError() {
		}

		public override string Command {
			get {
				return "Store.purchaseError";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// update player chips and blue diamonds
			Game.STATE.CONT.profile.module.UpdatePurse(this.ResponseData.purse, false);
			
			// finish purchasing process in store
			Game.STATE.store.module.PurchaseResponseError(this.ResponseData.itemId, this.ResponseData.purchaseToken, this.ResponseData.text);
		}
	}
}
