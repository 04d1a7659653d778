/*
 * Handles "Lobby.roomEnterError". It unblocks the controls and maps each of the five known error
 * codes to a localization key, which the popup shows. Any other code gives an empty key. The
 * handler then logs the attempt to analytics and writes a warning.
 */
using UnityEngine;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;
using nModule.nView.nPopups;
using Server.Generated.Commands.Lobby;

namespace nModule.nBackend {
	public class JsonResponseLobbyRoomEnterError : JsonResponse {

		[JsonProperty]
		public string roomId { get; set; }
		[JsonProperty]
		public int code { get; set; }

		public JsonResponseLobbyRoomEnterError() {
		}
	}

	public class SocketResponseLobbyRoomEnterError : SocketResponse<JsonResponseLobbyRoomEnterError> {

		public SocketResponseLobbyRoomEnterError() {
		}

		public override string Command{
			get{
				return "Lobby.roomEnterError"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.blockControlls.val = false;

			string error = string.Empty;
			switch( ResponseData.code ) {
			case (int)RoomEnterErrorType.RoomNotExists:
				error = "TxtRoomNotExists";
				break;
			case (int)RoomEnterErrorType.RoomIsFull:
				error = "TxtRoomFull";
				break;
			case (int)RoomEnterErrorType.NeedPassword:
				error = "TxtNeedPass";
				break;
			case (int)RoomEnterErrorType.PasswordIncorrect:
				error = "TxtPassWrong";
				break;
			case (int)RoomEnterErrorType.UnknownError:
				error = "TxtUnknownError";
				break;
			}
			PopupApi.ShowRoomEnterError(error);
			// Only rooms that GetRoomById finds are logged to analytics, with their dealer id; an
			// unknown room id skips only this step.
			BaccaratRoom room = Game.Stats.RoomsBaccarat.GetRoomById(ResponseData.roomId);
			if(room != null){
				Game.STATE.deltaDna.Room.EnterTry(ResponseData.roomId, room.dealer.dealerId);
			}
			Debug.LogWarning( "Can't enter room - " + error );
		}
	}
}
