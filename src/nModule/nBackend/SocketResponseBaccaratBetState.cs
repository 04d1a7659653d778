/*
 * Handles "Baccarat.betState" as the success path for the pending bet ask. It completes the ask
 * with null text, reports a successful bet, clears the ask and then applies the bet state. The
 * purse in this payload is not applied here.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBaccaratBetState : JsonResponse {

		[JsonProperty]
		public string roundId { get; set; }
		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public BetState bet { get; set; }
		[JsonProperty]
		public Purse playerPurse { get; set; }

		public JsonResponseBaccaratBetState() {
		}
	}

	public class SocketResponseBaccaratBetState : SocketResponse<JsonResponseBaccaratBetState> {

		public SocketResponseBaccaratBetState() {
		}

		public override string Command{
			get{
				return "Baccarat.betState"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			// When no bet ask is pending, nothing is done, not even the bet-state update on the
			// line inside this block.
			if(Game.Stats.RoomBaccarat.LastBetAsk != null){
				Game.Stats.RoomBaccarat.LastBetAsk.Process( null );
				Game.STATE.deltaDna.Room.BetSuccess();
				Game.Stats.RoomBaccarat.ResetLastBetAsk();
				Game.Stats.RoomBaccarat.UpdateBetState( ResponseData.bet );
			}
		}
	}
}
