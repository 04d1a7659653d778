/*
 * Handles "Baccarat.betError" in two steps. If a bet ask is pending, it first passes the server's
 * error text to that ask, reports a failed bet to analytics and clears the ask. Then it applies
 * the server purse and bet state.
 */
using UnityEngine;
using nState;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBaccaratBetError : JsonResponse {

		[JsonProperty]
		public string roundId { get; set; }
		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public BetState bet { get; set; }
		[JsonProperty]
		public Purse playerPurse { get; set; }

		public JsonResponseBaccaratBetError() {
		}
	}

	public class SocketResponseBaccaratBetError : SocketResponse<JsonResponseBaccaratBetError> {

		public SocketResponseBaccaratBetError() {
		}

		public override string Command{
			get{
				return "Baccarat.betError"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			// Without a pending ask the text is dropped, but the purse and bet-state updates below
			// still run.
			if(Game.Stats.RoomBaccarat.LastBetAsk != null){
				Game.Stats.RoomBaccarat.LastBetAsk.Process( ResponseData.text );
				Game.STATE.deltaDna.Room.BetFail();
				Game.Stats.RoomBaccarat.ResetLastBetAsk();
			}
			Game.STATE.CONT.profile.module.UpdatePurse( ResponseData.playerPurse, false );
			// The bet is counted from the server's purse, not from the one kept at round start.
			Game.Stats.RoomBaccarat.UpdateLocalPurse( ResponseData.playerPurse );
			// The bet state is applied after the purse, so the room ends with both values from
			// this one message.
			Game.Stats.RoomBaccarat.UpdateBetState( ResponseData.bet );
		}
	}
}
