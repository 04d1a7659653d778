using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseTipSendOk : SocketResponse<JsonResponseTipSendOk> {

		public SocketResponseTipSendOk() {
		}

		public override string Command {
			get {
				return "Tip.sendOk";
			}
		}

		/// <summary>
		/// The amount and recipient come from the last tip request, since the reply does not carry
		/// them; the reply's purse is applied.
		/// </summary>
		public override void Process(string json) {
			base.Process(json);
			Game.STATE.CONT.profile.module.UpdatePurse(ResponseData.purse, false);
			Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
			Game.Stats.RoomBaccarat.UpdateLocalPurse(ResponseData.purse);

			// show tip response popup
			Game.STATE.VIEW.PANEL.chatApi.actionShowSendTip.Invoke(SocketRequestTipSendAsk.chips, SocketRequestTipSendAsk.toPlayerId, SocketRequestTipSendAsk.toPlayerNickname);
			
			// deltaDna
			Game.STATE.deltaDna.RoomPrivate.TipSent(SocketRequestTipSendAsk.chips, SocketRequestTipSendAsk.toPlayerId);
		}
	}
}
