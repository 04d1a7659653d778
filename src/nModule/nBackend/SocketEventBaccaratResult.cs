/*
 * Handles Baccarat.result. It first clears the stored round id, then gives the revealed hands to
 * the cards panel. Last, it maps the winner string to a BetType and records that as the winning
 * bet.
 */
using nModule.nStats;

namespace nModule.nBackend
{
	public class JsonEventBaccaratResult : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public string roundId { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string text { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string winner { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.HandsState hands { get; set; }


	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratResult : SocketResponse<JsonEventBaccaratResult>
	{
		public override string Command { get { return "Baccarat.result"; } }

		public override void Process(string json)
		{
			base.Process(json);

			Game.Stats.RoomBaccarat.ResetRoundId();

			Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.UpdateHands(ResponseData.hands);

			// Matching is exact and case-sensitive. Any other winner string, including null, falls
			// to default and records no winning bet, but the round id reset and the hand update
			// above have already happened.
			switch (ResponseData.winner)
			{
				case "player":
					Game.Stats.RoomBaccarat.SetWinBet(BetType.WIN_PLAYER);
					break;
				case "banker":
					Game.Stats.RoomBaccarat.SetWinBet(BetType.WIN_BANKER);
					break;
				case "tie":
					Game.Stats.RoomBaccarat.SetWinBet(BetType.TIE);
					break;
				default:
					break;
			}
			
		}


	}
}
