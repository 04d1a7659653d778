/*
 * Handles "Bonus.applyOk" and always applies the returned purse first. When a status is present,
 * it stores that status, plays the lobby collect tween and sends the analytics and AppsFlyer bonus
 * events.
 */
using UnityEngine;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBonusApplyOk : JsonResponse {

		[JsonProperty]
		public BonusStatus status { get; set; }
		[JsonProperty]
		public Purse purse { get; set; }

		public JsonResponseBonusApplyOk() {
		}
	}

	public class SocketResponseBonusApplyOk : SocketResponse<JsonResponseBonusApplyOk> {

		public SocketResponseBonusApplyOk() {
		}

		public override string Command {
			get {
				return "Bonus.applyOk";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.CONT.profile.module.UpdatePurse( ResponseData.purse, false );
			if( ResponseData.status != null ) {
				Game.STATE.bonus.status.val = ResponseData.status;
				Game.STATE.VIEW.WINDOW.lobby.tweenCollect.Trigger();
				Game.STATE.deltaDna.DailyBonus.CollectSuccess();
				Game.STATE.appsFlyer.events.SendDailyBonusReceived();
			} else {
				Debug.LogWarning( "Bonus: status is null." );
			}
		}
	}
}
