/*
 * Handles a failed store listing; an uninitialized store still receives a listing call, with both
 * the items and the PKey item null.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStoreListItemError : SocketResponse<JsonResponseStoreListItemError> {

		public SocketResponseStoreListItemError() {
		}

		public override string Command {
			get {
				return "Store.listItemError";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// store not initialized yet
			if (!Game.STATE.store.isInitialized.val) {
				Game.STATE.store.module.ListItemResponse(null, null);
			}
			
			
			// Only type 2 together with code 2 marks the welcome offer done; every other error
			// leaves the flag unchanged.
			if (ResponseData.type == 2 && ResponseData.code == 2) {
				Game.STATE.storage.welcomeOfferDone.val = true;
			}
		}
	}
}
