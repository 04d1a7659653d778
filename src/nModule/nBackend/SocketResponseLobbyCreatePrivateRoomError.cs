/*
 * Handles "Lobby.createPrivateRoomError". It first unblocks the controls, then maps the error code
 * to a localization key and passes the key itself to the popup. This differs from the
 * dealer-profile error handler, which looks the text up first.
 */
using UnityEngine;
using Newtonsoft.Json;
using nModule.nView.nPopups;
using Server.Generated.Commands.Lobby;

namespace nModule.nBackend {
	public class JsonResponseLobbyCreatePrivateRoomError : JsonResponse {

		[JsonProperty]
		public int code { get; set; }

		public JsonResponseLobbyCreatePrivateRoomError() {
		}
	}

	public class SocketResponseLobbyCreatePrivateRoomError : SocketResponse<JsonResponseLobbyCreatePrivateRoomError> {

		public SocketResponseLobbyCreatePrivateRoomError() {
		}

		public override string Command {
			get {
				return "Lobby.createPrivateRoomError";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.blockControlls.val = false;

			string error = string.Empty;
			switch( ResponseData.code ) {
			case (int)CreatePrivateRoomErrorType.NoPrivateKeyOrPrivateKeyExpired:
				error = "TxtNoPKeyOrExp";
				break;
			case (int)CreatePrivateRoomErrorType.PlayerAlreadyHasActivePrivateRoom:
				error = "TxtPlayerAlreadyHasRoom";
				break;
			}
			PopupApi.ShowCreatePrivateRoomError(error);
			Debug.LogWarning( "CreatePrivateRoomError - " + error );
		}
	}
}
