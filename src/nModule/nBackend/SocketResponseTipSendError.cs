/*
 * Handles a failed tip: it unblocks the controls, maps the error code to a localized text, shows
 * that text in the tip error popup, and logs it as a warning.
 */
using Newtonsoft.Json;
using UnityEngine;
using nModule.nView.nPopups;

namespace nModule.nBackend {
	public class SocketResponseTipSendError : SocketResponse<JsonResponseTipSendError> {

		public SocketResponseTipSendError() {
		}

		public override string Command {
			get {
				return "Tip.sendError";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			// unblock
			Game.STATE.VIEW.blockControlls.val = false;
			
			var getText = Game.STATE.localization.actionGetText;
			var errorText = string.Empty;

			// Codes 1 to 3 have their own keys; 9999 and every other code share the unknown-error
			// key, so an unexpected code still shows a message.
			switch (this.ResponseData.code) {
				case 1: errorText = getText("TxtPlayerNotExists"); break;
				case 2: errorText = getText("TxtNotEnoughChips"); break;
				case 3: errorText = getText("TxtWrongData"); break;
				case 9999: errorText = getText("TxtUnknownError"); break;
				default: errorText = getText("TxtUnknownError"); break;
			}
			
			PopupApi.ShowTipSendError(errorText);
			Debug.LogWarning("SocketResponseTipSendError - " + errorText);
		}
	}
}
