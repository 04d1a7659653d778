/*
 * Handles "Player.dealerSubscriptionOk" by forcing the same subscribe value into both the dialog
 * and the panel broadcaster state. This keeps the two views in agreement, whereas the status-ok
 * handler updates only the panel.
 */
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseDealerSubscriptionOk : JsonResponse {

		[JsonProperty]
		public string dealerId { get; set; }
		[JsonProperty]
		public bool subscribe { get; set; }

		public JsonResponseDealerSubscriptionOk() {
		}
	}

	public class SocketResponseDealerSubscriptionOk : SocketResponse<JsonResponseDealerSubscriptionOk> {

		public SocketResponseDealerSubscriptionOk() {
		}

		public override string Command {
			get {
				return "Player.dealerSubscriptionOk";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.DIALOG.broadcaster.subscribed.SetByForce( ResponseData.subscribe );
			Game.STATE.VIEW.PANEL.broadcaster.subscribed.SetByForce( ResponseData.subscribe );
		}
	}
}
