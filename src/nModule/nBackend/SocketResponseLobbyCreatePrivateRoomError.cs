using UnityEngine;
using Newtonsoft.Json;
using nModule.nView.nPopups;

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

		/// <summary>
		/// Codes other than 1 and 2 produce an empty error key.
		/// </summary>
		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.blockControlls.val = false;

			string error = string.Empty;
			switch( ResponseData.code ) {
			case 1:
				error = "TxtNoPKeyOrExp";
				break;
			case 2:
				error = "TxtPlayerAlreadyHasRoom";
				break;
			}
			PopupApi.ShowCreatePrivateRoomError(error);
			Debug.LogWarning( "CreatePrivateRoomError - " + error );
		}
	}
}
