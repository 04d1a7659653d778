/*
 * Handles a rejected profile update: the rename dialog's end date takes the server's
 * nicknameEditAfter, and the dialog is then made visible again with a forced set.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponsePlayerUpdateProfileError : SocketResponse<JsonResponsePlayerUpdateProfileError> {

		public SocketResponsePlayerUpdateProfileError() {
		}

		public override string Command {
			get {
				return "Player.updateProfileError";
			}
		}
		
		public override void Process(string json) {
			base.Process(json);

			// keep nickname end date
			Game.STATE.VIEW.DIALOG.rename.endDate.val = this.ResponseData.nicknameEditAfter;
			
			// show dialog again
			Game.STATE.VIEW.DIALOG.rename.visible.SetByForce(true);
		}
	}
}
