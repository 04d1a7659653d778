/*
 * Handles a completed store purchase: the returned purse is applied to the profile, then the store
 * module closes the purchase identified by item id and purchase token.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStorePurchaseOk : SocketResponse<JsonResponseStorePurchaseOk> {

		public SocketResponseStorePurchaseOk() {
		}

		public override string Command {
			get {
				return "Store.purchaseOk";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// update player chips and blue diamonds
			Game.STATE.CONT.profile.module.UpdatePurse(this.ResponseData.purse, false);
			
			// finish purchasing process in store
			Game.STATE.store.module.PurchaseResponseOk(this.ResponseData.itemId, this.ResponseData.purchaseToken);
		}
	}
}
