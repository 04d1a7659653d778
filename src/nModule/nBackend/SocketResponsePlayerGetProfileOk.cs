/*
 * Handles a successful profile fetch: base.Process fills ResponseData, the profile dialog then
 * gets the baccarat stats and the profile, and the rename dialog's end date is force-set to the
 * server's nickname-edit time.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponsePlayerGetProfileOk : SocketResponse<JsonResponsePlayerGetProfileOk> {

		public SocketResponsePlayerGetProfileOk() {
		}

		public override string Command {
			get {
				return "Player.getProfileOk";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// profile
			Game.STATE.VIEW.DIALOG.profile.actionSetProfile.Invoke(this.ResponseData.baccaratStat, this.ResponseData.profile);
			
			// nickname end date
			Game.STATE.VIEW.DIALOG.rename.endDate.SetByForce(this.ResponseData.nicknameEditAfter);
		}
	}
}
