/*
 * Handles Store.purchaseOccurred, and acts only when the private room is not shown. It copies the
 * chips, the diamonds and the buyer's id, league and nickname into a purchase chat notice, then
 * shows it through actionShowHugeBuy.
 */
using nState;
using nModule.nView;

namespace nModule.nBackend
{
	public class JsonEventPurchaseOccured : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public string purchaseSize { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile player { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public int diamonds { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public int chips { get; set; }

	}

	//________________________________________________________________________________________________________
	//
	public class SocketEventPurchaseOccured : SocketResponse<JsonEventPurchaseOccured>
	{
		public override string Command { get { return "Store.purchaseOccurred"; } }

		public override void Process(string json)
		{
			base.Process(json);

			if (Game.STATE.VIEW.showRoom.val != State.Room.Private)
			{
				ChatMessageData.Purchase payload = new ChatMessageData.Purchase();

				payload.chips = ResponseData.chips;
				payload.diamonds = ResponseData.diamonds;
				payload.playerId = ResponseData.player.id;
				payload.playerLeagueId = ResponseData.player.leagueId;
				payload.playerNickname = ResponseData.player.nickname;
				// The isMiddle flag is what separates this notice from Store.hugePurchase. That
				// handler builds the same payload but sets isHuge instead.
				payload.isMiddle = true;

				Game.STATE.VIEW.PANEL.chatApi.actionShowHugeBuy(payload);
			}
		}
	}
}
