/*
 * Builds the two lobby requests for getting into a room. One enters an existing room by id, with
 * an optional password. The other creates a private room with a password. Both constructors set
 * blockControlls to true, which locks UI input from the moment the request object is made. Nothing
 * here sets it back.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonRequestLobbyRoomEnterAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string roomId { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string password { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestLobbyRoomEnterAsk : SocketRequest<JsonRequestLobbyRoomEnterAsk>
	{
		public SocketRequestLobbyRoomEnterAsk(string roomId, string password = null) : base ("Lobby.roomEnterAsk")
		{
			RequestData.roomId = roomId;
			// When no password argument is given, the field stays null.
			RequestData.password = password;
			
			Game.STATE.VIEW.blockControlls.val = true;
		}
	}

	//________________________________________________________________________________________________________
	//
	public class JsonRequestLobbyCreatePrivateRoomAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string password { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestLobbyCreatePrivateRoomAsk : SocketRequest<JsonRequestLobbyCreatePrivateRoomAsk>
	{
		public SocketRequestLobbyCreatePrivateRoomAsk(string password) : base ("Lobby.createPrivateRoomAsk")
		{
			RequestData.password = password;
			
			Game.STATE.VIEW.blockControlls.val = true;
		}
	}
}
