namespace nModule.nBackend {
	/// <summary>
	/// Sends a command "log out of the room" to the backend as fire and forget message.
	/// </summary>
	public class SocketRequestRoomLogoutAsk : BackendRequest {

		/// <summary>
		/// Sends a command "log out of the room" to the backend as fire and forget message.
		/// </summary>
		public SocketRequestRoomLogoutAsk() : base( "Room.logoutAsk" ) {
			// Controls are locked as soon as the request is built, before it is sent, so the
			// player cannot act while leaving the room.
			Game.STATE.VIEW.blockControlls.val = true;
		}
	}
}
