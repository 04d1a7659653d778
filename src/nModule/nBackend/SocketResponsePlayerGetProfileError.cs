/*
 * Handles the profile-fetch error command by passing the server's text to the profile dialog's
 * error action; base.Process must run first so that ResponseData is filled.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponsePlayerGetProfileError : SocketResponse<JsonResponsePlayerGetProfileError> {

		public SocketResponsePlayerGetProfileError() {
		}

		public override string Command {
			get {
				return "Player.getProfileError";
			}
		}
		
		public override void Process(string json) {
			base.Process(json);

			// profile
			Game.STATE.VIEW.DIALOG.profile.actionProfileError.Invoke(this.ResponseData.text);
		}
	}
}
