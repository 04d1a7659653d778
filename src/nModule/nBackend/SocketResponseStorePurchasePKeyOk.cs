using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStorePurchasePKeyOk : SocketResponse<JsonResponseStorePurchasePKeyOk> {

		public SocketResponseStorePurchasePKeyOk() {
		}

		public override string Command {
			get {
				return "Store.purchasePKeyOk";
			}
		}

		/// <summary>
		/// Private room access is extended before the store completes the purchase.
		/// </summary>
		public override void Process(string json) {
			base.Process(json);

			Debug.Log("Bought private room - valid till: " + Utilz.UnixTimeStampToDateTime(ResponseData.PKeyValidTill));
			
			Game.STATE.CONT.profile.module.UpdatePrivateRoom(ResponseData.PKeyValidTill);
			
			// finish purchasing process in store
			Game.STATE.store.module.PurchaseResponseOk(this.ResponseData.itemId, this.ResponseData.purchaseToken);
		}
	}
}
