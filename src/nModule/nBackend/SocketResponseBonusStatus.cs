/*
 * Handles "Bonus.status" by writing the server's bonus status into the shared bonus state. A null
 * status is skipped, so a message without one leaves the current status untouched.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBonusStatus : JsonResponse {

		[JsonProperty]
		public BonusStatus status { get; set; }

		public JsonResponseBonusStatus() {
		}
	}

	public class SocketResponseBonusStatus : SocketResponse<JsonResponseBonusStatus> {

		public SocketResponseBonusStatus() {
		}

		public override string Command {
			get {
				return "Bonus.status";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			if( ResponseData.status != null ) {
				Game.STATE.bonus.status.val = ResponseData.status;
			}
		}
	}
}
