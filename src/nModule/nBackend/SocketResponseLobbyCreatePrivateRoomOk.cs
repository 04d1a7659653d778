/*
 * Handles "Lobby.createPrivateRoomOk". It unblocks the controls and registers the new room as the
 * one being entered before entering it. It then records the entry, switches the view to the
 * private room, records the creation and shows the room id in a popup.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;
using nModule.nView.nPopups;

namespace nModule.nBackend {
	public class JsonResponseLobbyCreatePrivateRoomOk : JsonResponse {

		[JsonProperty]
		public BaccaratPrivateRoom room { get; set; }

		public JsonResponseLobbyCreatePrivateRoomOk() {
		}
	}

	public class SocketResponseLobbyCreatePrivateRoomOk : SocketResponse<JsonResponseLobbyCreatePrivateRoomOk> {

		public SocketResponseLobbyCreatePrivateRoomOk() {
		}

		public override string Command {
			get {
				return "Lobby.createPrivateRoomOk";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.blockControlls.val = false;
			// The room is registered before BaccaratRoomEnter runs on the next line.
			Game.Stats.BaccaratPrivateRoomAskForEnter( ResponseData.room );
			Game.Stats.BaccaratRoomEnter();
			Game.STATE.deltaDna.Room.Enter();
			Game.STATE.VIEW.showRoom.SetByForce( nState.State.Room.Private );

			Game.STATE.deltaDna.RoomPrivate.Created();

			PopupApi.ShowPrivateRoomCreated(ResponseData.room.privateRoomId.ToString());
		}
	}
}
