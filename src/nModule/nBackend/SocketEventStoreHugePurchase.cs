/*
 * Handles Store.hugePurchase, and acts only when the private room is not shown. The buyer's id,
 * league and nickname, together with the chips and diamonds bought, go into a purchase chat notice
 * that is flagged isHuge and shown through actionShowHugeBuy.
 */
using nState;
using nModule.nView;

namespace nModule.nBackend
{
	public class JsonEventStoreHugePurchase : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile player { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public int diamonds { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public int chips { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventStoreHugePurchase : SocketResponse<JsonEventStoreHugePurchase>
	{
		public override string Command { get { return "Store.hugePurchase"; } }

		public override void Process(string json)
		{
			base.Process(json);

			if(Game.STATE.VIEW.showRoom.val != State.Room.Private)
			{
				ChatMessageData.Purchase payload = new ChatMessageData.Purchase();
		
				payload.chips = ResponseData.chips;
				payload.diamonds = ResponseData.diamonds;
				// The player object is dereferenced three times here, so the payload must include
				// it.
				payload.playerId = ResponseData.player.id;
				payload.playerLeagueId = ResponseData.player.leagueId;
				payload.playerNickname = ResponseData.player.nickname;
				payload.isHuge = true;

				Game.STATE.VIEW.PANEL.chatApi.actionShowHugeBuy(payload);
			}
		}
	}
}
