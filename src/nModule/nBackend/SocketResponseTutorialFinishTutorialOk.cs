/*
 * Handles tutorial completion: it applies the returned purse to the profile, sets the tutorial
 * dialog's finished flag, and then triggers the profile panel's fancy purse update.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseTutorialFinishTutorialOk : SocketResponse<JsonResponseTutorialFinishTutorialOk> {

		public SocketResponseTutorialFinishTutorialOk() {
		}

		public override string Command {
			get {
				return "Tutorial.finishTutorialOk";
			}
		}

		public override void Process(string json) {
			base.Process(json);
			
			// set player purse chips and blue diamonds
			Game.STATE.CONT.profile.module.UpdatePurse(ResponseData.playerPurse, false);
			
			// reveal tutorial dialog
			Game.STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val = true;
			
			// fancy purse
			Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
		}
	}
}
