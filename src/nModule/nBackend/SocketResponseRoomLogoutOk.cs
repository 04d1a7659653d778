/*
 * Handles logout confirmation without reply data: unblocks controls, runs the baccarat room's exit
 * hook only if a room exists, records the exit in analytics and stats, then shows the lobby.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class SocketResponseRoomLogoutOk : BackendResponse {

		public SocketResponseRoomLogoutOk() {
		}

		public override string Command {
			get {
				return "Room.logoutOk";
			}
		}

		public override void Process(string json) {
			base.Process(json);

			Game.STATE.VIEW.blockControlls.val = false;

			if (Game.Stats.RoomBaccarat != null) {
				Game.Stats.RoomBaccarat.BeforeRoomExit();
			}
			
			Game.STATE.deltaDna.Room.Exit();
			Game.Stats.BaccaratRoomExit();
			Game.STATE.VIEW.showLobby.Trigger();
		}
	}
}
