/*
 * Handles the store listing: items reach the store module only while the store is still
 * uninitialized, so later listings skip that call.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseStoreListItem : SocketResponse<JsonResponseStoreListItem> {

		public SocketResponseStoreListItem() {
		}

		public override string Command {
			get {
				return "Store.listItem";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// store not initialized yet
			if (!Game.STATE.store.isInitialized.val) {
				Game.STATE.store.module.ListItemResponse(ResponseData.items, ResponseData.PKeyItem);
			}
			
			
			// Type 2 reopens the welcome offer: its done flag is cleared and its end time is set
			// to availableTo.
			if (ResponseData.type == 2) {
				Game.STATE.storage.welcomeOfferDone.val = false;
				Game.STATE.VIEW.DIALOG.welcomeOffer.endTime.val = ResponseData.availableTo;
			}
		}
	}
}
