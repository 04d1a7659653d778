using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseTutorialGetPrizeOk : SocketResponse<JsonResponseTutorialGetPrizeOk> {

		public SocketResponseTutorialGetPrizeOk() {
		}

		public override string Command {
			get {
				return "Tutorial.getPrizeOk";
			}
		}

		/// <summary>
		/// A zero or negative amount is ignored, so the dialog keeps its previous diamond value.
		/// </summary>
		public override void Process(string json) {
			base.Process(json);

			// Tutorial 1st part completed - prize gotten
			if (ResponseData.diamonds > 0) {
				
				// set blue diamonds amount
				Game.STATE.VIEW.DIALOG.tutorial.diamonds.val = ResponseData.diamonds; 
				// the lobby's tutorial tile shows the prize
				Game.STATE.VIEW.WINDOW.lobby.updateRooms.Trigger();
			}
		}
	}
}
