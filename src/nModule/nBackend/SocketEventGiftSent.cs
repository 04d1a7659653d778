/*
 * Defines PlayerGift, the record that both gift events use, and handles Gift.sent. The sender's
 * profile, the sender's league id and the gift go into one PlayerGift, which is passed to the chat
 * panel and also set on the gift stack's ShowGift value.
 */
using UnityEngine;
using nState;

namespace nModule.nBackend
{
	/// <summary>
	/// Gift.sent leaves giftUrl, imgLeague and receiverName unset. Gift.gotHuge fills giftUrl and
	/// receiverName.
	/// </summary>
	public class PlayerGift
	{
		public Payload.Profile player;
		public Payload.Gift gift;
		public string giftUrl;
		public string leagueId;
		public Texture2D imgLeague;
		public string receiverName;
	}

	public class JsonEventGiftSent : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile player { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Gift gift { get; set; }
	}

	//________________________________________________________________________________________________________
	//
	public class SocketEventGiftSent : SocketResponse<JsonEventGiftSent>
	{
		public override string Command { get { return "Gift.sent"; } }

		public override void Process(string json)
		{
			base.Process(json);

			PlayerGift payload =
				new PlayerGift
				{
					player = ResponseData.player,
					leagueId = ResponseData.player.leagueId,
					gift = ResponseData.gift,
				};

			// Both consumers get the same object, so a change one makes to it is visible to the
			// other.
			Game.STATE.VIEW.PANEL.chatApi.actionShowGift(payload);
			Game.STATE.VIEW.PANEL.giftStack.ShowGift.val = payload;
		}
	}
}
