/*
 * Handles a successful profile update: it reports the name change to analytics, pushes the
 * returned nickname into the profile module, and stores the next allowed nickname-edit time.
 * ResponseData.profile is dereferenced without a check, so the reply must include it.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponsePlayerUpdateProfileOk : SocketResponse<JsonResponsePlayerUpdateProfileOk> {

		public SocketResponsePlayerUpdateProfileOk() {
		}

		public override string Command {
			get {
				return "Player.updateProfileOk";
			}
		}
		
		public override void Process(string json) {
			base.Process(json);

			// deltaDna
			Game.STATE.deltaDna.User.NameChanged();
			
			// player name
			Game.STATE.CONT.profile.module.UpdatePlayerName(this.ResponseData.profile.nickname);
			
			// nickname end date
			Game.STATE.VIEW.DIALOG.rename.endDate.val = this.ResponseData.nicknameEditAfter;
		}
	}
}
