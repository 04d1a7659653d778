/*
 * Handles "Bonus.applyError" by reporting a failed bonus collection to analytics on every message.
 * It replaces the shared bonus status only when the payload has one. A message without a status
 * keeps the previous value, and the text field is never read.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBonusApplyError : JsonResponse {

		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public BonusStatus status { get; set; }

		public JsonResponseBonusApplyError() {
		}
	}

	public class SocketResponseBonusApplyError : SocketResponse<JsonResponseBonusApplyError> {

		public SocketResponseBonusApplyError() {
		}

		public override string Command {
			get {
				return "Bonus.applyError";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			if( ResponseData.status != null ) {
				Game.STATE.bonus.status.val = ResponseData.status;
			}
			Game.STATE.deltaDna.DailyBonus.CollectFail();
		}
	}
}
