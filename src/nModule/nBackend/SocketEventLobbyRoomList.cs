/*
 * Handles Lobby.roomList by passing the received room list to the Update method of the baccarat
 * rooms stats store, after base processing.
 */
namespace nModule.nBackend
{
	public class JsonEventLobbyRoomList : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.RoomList rooms { get; set; }

	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventLobbyRoomList : SocketResponse<JsonEventLobbyRoomList>
	{
		public override string Command { get { return "Lobby.roomList"; } }

		public override void Process(string json)
		{
			base.Process(json);
			Game.Stats.RoomsBaccarat.Update(ResponseData.rooms);
		}
	}
}
