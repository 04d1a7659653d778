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
		/// The store completes the purchase while the old key time still tells a prolongation from a
		/// first key; then private room access is extended.
		/// </summary>
		public override void Process(string json) {
			base.Process(json);

			Debug.Log("Bought private room - valid till: " + Utilz.UnixTimeStampToDateTime(ResponseData.PKeyValidTill));
			
			// finish purchasing process in store
			Game.STATE.store.module.PurchaseResponseOk(this.ResponseData.itemId, this.ResponseData.purchaseToken);
			
			Game.STATE.CONT.profile.module.UpdatePrivateRoom(ResponseData.PKeyValidTill);
		}
	}
}
