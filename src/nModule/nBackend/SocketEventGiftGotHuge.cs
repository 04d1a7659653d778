/*
 * Handles Gift.gotHuge. It builds a PlayerGift from the sender's profile and league, the gift, the
 * gift's medium image URL and the dealer's name as the receiver, then sets it on the gift stack's
 * ShowGiftHuge value.
 */
using UnityEngine;

namespace nModule.nBackend
{
	public class JsonEventGiftGotHuge : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile player { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Gift gift { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.BaccaratDealer dealer { get; set; }	}

	public class SocketEventGiftGotHuge : SocketResponse<JsonEventGiftGotHuge>
	{
		public override string Command { get { return "Gift.gotHuge"; } }

		public override void Process(string json)
		{
			base.Process(json);
			// The player, the gift (and its view) and the dealer are all dereferenced here, so
			// each must be present in the payload.
			PlayerGift payload =
				new PlayerGift
				{
					player = ResponseData.player,
					leagueId = ResponseData.player.leagueId,
					gift = ResponseData.gift,
					giftUrl = ResponseData.gift.view.mediumImg,
					receiverName = ResponseData.dealer.name
				};
			Game.STATE.VIEW.PANEL.giftStack.ShowGiftHuge.val = payload;

		}
	}
}
