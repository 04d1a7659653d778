/*
 * Handles the server time command by storing the received time in the app state's serverUnixTime
 * value after base.Process has parsed the reply.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseSystemTime : SocketResponse<JsonResponseSystemTime> {

		public SocketResponseSystemTime() {
		}

		public override string Command {
			get {
				return "System.time";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			Game.STATE.app.serverUnixTime.val = ResponseData.time;
		}
	}
}
