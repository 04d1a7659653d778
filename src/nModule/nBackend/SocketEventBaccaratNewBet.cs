/*
 * Handles the Baccarat.newBet event, and acts only while the private room is shown. Each stake in
 * the bet that is above zero (player, banker or tie) becomes its own chat bet notice for the
 * betting player, marked as not a win. When the room shown is not private, the event has no effect
 * here.
 */
using nState;
using nModule.nView;

namespace nModule.nBackend
{
	public class JsonEventBaccaratNewBet : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public string roundId { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string text { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile player { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.BetState bet { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratNewBet : SocketResponse<JsonEventBaccaratNewBet>
	{
		public override string Command { get { return "Baccarat.newBet"; } }

		public override void Process(string json)
		{
			base.Process(json);

			if(Game.STATE.VIEW.showRoom.val == State.Room.Private)
			{
				Payload.BetState newBets = ResponseData.bet;
				
				State.View.Panel.ChatApi chatApi = Game.STATE.VIEW.PANEL.chatApi;

				// Each area is checked on its own, so a bet of 100 on player and 50 on tie gives
				// two chat notices. An area at zero or below gives none.
				if(newBets.playerWin > 0)
					chatApi.actionShowBet(new ChatMessageData.Bet { playerID = ResponseData.player.id, chipsPlayer =newBets.playerWin, isWin = false });
				if(newBets.bankerWin > 0)
					chatApi.actionShowBet(new ChatMessageData.Bet { playerID = ResponseData.player.id, chipsBanker =newBets.bankerWin, isWin = false });
				if(newBets.tie > 0)
					chatApi.actionShowBet(new ChatMessageData.Bet { playerID = ResponseData.player.id, chipsTie = newBets.tie, isWin = false });
				
			}
		}


	}
}
