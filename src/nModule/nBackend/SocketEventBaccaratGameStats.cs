/*
 * Handles Baccarat.gameStats by copying dealer, gift and viewer data into the broadcaster panel
 * state and the broadcaster dialog, but only while the dealer room is shown; in any other room the
 * event is parsed and then dropped.
 */
using nState;

namespace nModule.nBackend
{
	public class SocketEventBaccaratGameStats : SocketResponse<JsonEventBaccaratGameStats>
	{
		public override string Command { get { return "Baccarat.gameStats"; } }

		public override void Process(string json)
		{
			base.Process(json);
			
			if (Game.STATE.VIEW.showRoom.val == State.Room.Dealer)
			{
				State.View.Panel.Broadcaster module = Game.STATE.VIEW.PANEL.broadcaster;
				
				module.dealerId = ResponseData.dealer.dealerId;
				
				module.dealerName = ResponseData.dealer.name;
				
				// Counts are stored as strings; e.g. 1200 gifted diamonds become "1200".
				module.diamonds = ResponseData.currentGiftedDiamonds.ToString();
				
				module.viewers = ResponseData.currentPlayersCount.ToString();
				
				module.dealerPhotoUrl = ResponseData.dealer.thumbnailUrl;
				
				module.hasGift = ResponseData.maxDiamondSpender != null;
				
				if (module.hasGift)
				{
					module.giftCount = ResponseData.maxDiamondSpender.diamonds;
					module.giftPlayerId = ResponseData.maxDiamondSpender.player.id;
					module.giftLeague = ResponseData.maxDiamondSpender.player.leagueId;
					module.giftNickname = ResponseData.maxDiamondSpender.player.nickname;
					module.giftAvatarUrl = ResponseData.maxDiamondSpender.player.avatarUrl;
				}
				else
				{
					// Clearing every gift field keeps an earlier spender from still showing once
					// the event carries no top spender.
					module.giftCount = 0;
					module.giftPlayerId = null;
					module.giftLeague = null;
					module.giftNickname = null;
					module.giftAvatarUrl = null;
				}
				
				// Triggered after all panel fields are set, so listeners read one consistent set;
				// the dialog fields below are assigned after the trigger.
				module.setData.Trigger();
				
				State.View.Dialog.Broadcaster dialog = Game.STATE.VIEW.DIALOG.broadcaster;
				dialog.dealerName = ResponseData.dealer.name;
				dialog.facebookUrl = ResponseData.dealer.facebookUrl;
				dialog.instagramUrl = ResponseData.dealer.instagramUrl;
			}
		}
	}
}
