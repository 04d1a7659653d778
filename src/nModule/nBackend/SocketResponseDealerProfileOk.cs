/*
 * Handles "System.dealerProfileOk" by copying the dealer profile into the dialog's broadcaster
 * state. That state includes the subscription flag, gift summaries, earnings, live status, shift
 * time, the dealer's identity and links, photos, top fans and top winners. The isLoaded flag is
 * set last, after every other field.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;
using static nState.State.View.Dialog;

namespace nModule.nBackend {
	public class JsonResponseDealerProfileOk : JsonResponse {

		[JsonProperty]
		public BaccaratDealer dealer { get; set; }
		[JsonProperty]
		public string[] photo { get; set; }
		[JsonProperty]
		public int nextShiftAt { get; set; }
		[JsonProperty]
		public bool isLive { get; set; }
		[JsonProperty]
		public int livePlayersCount { get; set; }
		[JsonProperty]
		public Gift maxGift { get; set; }
		[JsonProperty]
		public Gift lastGift { get; set; }
		[JsonProperty]
		public int diamondsEarned { get; set; }
		[JsonProperty]
		public DiamondSpender[] topFans { get; set; }
		[JsonProperty]
		public int maxShiftWin { get; set; }
		[JsonProperty]
		public int handsPlayed { get; set; }
		[JsonProperty]
		public int winChipsTotal { get; set; }
		[JsonProperty]
		public ChipsWinner[] topWinners { get; set; }
		[JsonProperty]
		public bool subscribed { get; set; }

		public JsonResponseDealerProfileOk() {
		}
	}

	public class SocketResponseDealerProfileOk : SocketResponse<JsonResponseDealerProfileOk> {

		public SocketResponseDealerProfileOk() {
		}

		public override string Command {
			get {
				return "System.dealerProfileOk";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Broadcaster broadcaster = Game.STATE.VIEW.DIALOG.broadcaster;
			broadcaster.subscribed.SetByForce( ResponseData.subscribed );
			// A missing maxGift or lastGift becomes a count of 0 and an empty image URL instead of
			// a null dereference. For example, a gift of count 3 yields a count of 3 and its
			// view.smallImg URL.
			broadcaster.topGiftCount = ResponseData.maxGift != null ? ResponseData.maxGift.count : 0;
			broadcaster.topGiftUrl = ResponseData.maxGift != null ? ResponseData.maxGift.view.smallImg : string.Empty;
			broadcaster.lastGiftCount = ResponseData.lastGift != null ? ResponseData.lastGift.count : 0;
			broadcaster.lastGiftUrl = ResponseData.lastGift != null ? ResponseData.lastGift.view.smallImg : string.Empty;
			broadcaster.diamondsReceived = ResponseData.diamondsEarned;
			broadcaster.handDraw = ResponseData.handsPlayed;
			broadcaster.totalChipsWon = ResponseData.winChipsTotal;
			broadcaster.isLive = ResponseData.isLive;
			broadcaster.viewCount = ResponseData.livePlayersCount;
			broadcaster.dealerNextShiftAt = ResponseData.nextShiftAt;
			// Unlike the gifts, dealer is read with no null check, so every dealerProfileOk
			// payload must include it.
			broadcaster.dealerLang = ResponseData.dealer.lang;
			broadcaster.dealerId = ResponseData.dealer.dealerId;
			broadcaster.dealerName = ResponseData.dealer.name;
			// The photo array from the payload fills the photo list, while the main photo comes
			// separately from dealer.photoUrl.
			broadcaster.dealerPhotoUrls = ResponseData.photo;
			broadcaster.dealerMainPhotoUrl = ResponseData.dealer.photoUrl;
			broadcaster.topFans = null;
			broadcaster.topFans = ResponseData.topFans;
			broadcaster.topWinners = ResponseData.topWinners;
			broadcaster.facebookUrl = ResponseData.dealer.facebookUrl;
			broadcaster.instagramUrl = ResponseData.dealer.instagramUrl;
			// Assigned only after all fields above, so anything reading the loaded flag finds the
			// rest of the broadcaster state already filled.
			broadcaster.isLoaded.val = true;
		}
	}
}
