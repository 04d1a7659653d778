/*
 * Handles "Gift.sendOk". It applies the new purse and fires the animated purse refresh before
 * anything else. It then rebuilds the gift-send ask with the diamond cost, processes it with
 * false, sends the analytics and AppsFlyer events and clears the ask.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseGiftSendOk : JsonResponse {

		[JsonProperty]
		public string giftId { get; set; }
		[JsonProperty]
		public int count { get; set; }
		[JsonProperty]
		public Purse giftCost { get; set; }
		[JsonProperty]
		public Purse purse { get; set; }
		
		public JsonResponseGiftSendOk() { }
	}

	public class SocketResponseGiftSendOk : SocketResponse<JsonResponseGiftSendOk> {

		public SocketResponseGiftSendOk() {
		}

		public override string Command{
			get{
				return "Gift.sendOk"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.CONT.profile.module.UpdatePurse( ResponseData.purse, false );
			Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
			// giftCost is dereferenced with no check, so the success payload must include it; the
			// error path passes -1 here instead.
			Game.Stats.RoomBaccarat.CreateGiftSendAsk(ResponseData.giftId, ResponseData.count, ResponseData.giftCost.diamonds);
			Game.Stats.RoomBaccarat.LastGiftSendAsk.Process( false );
			Game.STATE.deltaDna.Room.SendGiftSuccess();
			Game.STATE.appsFlyer.events.SendSendGift();
			Game.Stats.RoomBaccarat.ResetLastGiftSendAsk();
		}
	}
}
