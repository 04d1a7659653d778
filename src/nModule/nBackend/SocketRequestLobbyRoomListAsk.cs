/*
 * Request with no body, sent under the Lobby.roomListAsk command.
 */
namespace nModule.nBackend
{
	public class SocketRequestLobbyRoomListAsk : BackendRequest
	{
		public SocketRequestLobbyRoomListAsk() : base("Lobby.roomListAsk")
		{
		}
	}
}
