/*
 * Handles "Gift.sendError". It rebuilds a gift-send ask from the payload's gift id and count, with
 * -1 in the cost argument. It processes that ask with true, reports the failure, clears the ask
 * and opens the no-diamonds dialog. The payload purse is not applied.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseGiftSendError : JsonResponse {

		[JsonProperty]
		public string giftId { get; set; }
		[JsonProperty]
		public int count { get; set; }
		[JsonProperty]
		public Purse purse { get; set; }
		
		public JsonResponseGiftSendError() { }
	}

	public class SocketResponseGiftSendError : SocketResponse<JsonResponseGiftSendError> {

		public SocketResponseGiftSendError() {
		}

		public override string Command{
			get{
				return "Gift.sendError"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			// The ask must be created here, because the next line reads LastGiftSendAsk without a
			// null check.
			Game.Stats.RoomBaccarat.CreateGiftSendAsk(ResponseData.giftId, ResponseData.count, -1);
			Game.Stats.RoomBaccarat.LastGiftSendAsk.Process(true);
			Game.STATE.deltaDna.Room.SendGiftFail();
			Game.Stats.RoomBaccarat.ResetLastGiftSendAsk();

			Game.STATE.VIEW.DIALOG.noRes.showNoDiamonds.Trigger();
		}
	}
}
