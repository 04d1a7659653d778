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
		/// them.
		/// </summary>
		public override void Process(string json) {
			base.Process(json);

			// show tip response popup
			Game.STATE.VIEW.PANEL.chatApi.actionShowSendTip.Invoke(SocketRequestTipSendAsk.chips, SocketRequestTipSendAsk.toPlayerId, SocketRequestTipSendAsk.toPlayerNickname);
			
			// deltaDna
			Game.STATE.deltaDna.RoomPrivate.TipSent(SocketRequestTipSendAsk.chips, SocketRequestTipSendAsk.toPlayerId);
		}
	}
}
