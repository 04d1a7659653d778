/*
 * Handles "Player.dealerStatusOk" by forcing the panel broadcaster's subscribed flag to the
 * server's value. It updates only the panel; the dialog broadcaster flag is left unchanged.
 */
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseDealerStatusOk : JsonResponse {

		[JsonProperty]
		public string dealerId { get; set; }
		[JsonProperty]
		public bool subscribe { get; set; }

		public JsonResponseDealerStatusOk() {
		}
	}

	public class SocketResponseDealerStatusOk : SocketResponse<JsonResponseDealerStatusOk> {

		public SocketResponseDealerStatusOk() {
		}

		public override string Command{
			get{
				return "Player.dealerStatusOk"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.PANEL.broadcaster.subscribed.SetByForce( ResponseData.subscribe );
		}
	}
}
