/*
 * Handles the tutorial-finish error command; after base.Process fills ResponseData, only the
 * AlreadyFinished code changes any state, and every other code is ignored.
 */
using Newtonsoft.Json;
using UnityEngine;
using Server.Generated.Commands.Tutorial;

namespace nModule.nBackend {
	public class SocketResponseFinishTutorialError : SocketResponse<JsonResponseFinishTutorialError> {

		public SocketResponseFinishTutorialError() {
		}

		public override string Command {
			get {
				return "Tutorial.finishTutorialError";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// The server already counts the tutorial as done, so storage is set to Finished while
			// the dialog's finished flag is cleared rather than set.
			if (ResponseData.code == (int)FinishTutorialErrorType.AlreadyFinished) {
				Game.STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val = false;
				Game.STATE.storage.tutorial.val = (int)Game.TutorialState.Finished;
			}
		}
	}
}
