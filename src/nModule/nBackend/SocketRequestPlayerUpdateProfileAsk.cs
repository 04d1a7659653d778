namespace nModule.nBackend {
	/// <summary>
	/// Sends a nickname update to the backend as fire and forget message.
	/// </summary>
	public class SocketRequestPlayerUpdateProfileAsk : SocketRequest<JsonRequestPlayerUpdateProfileAsk> {

		/// <summary>
		/// Sends a nickname update to the backend as fire and forget message.
		/// </summary>
		/// <param name="nickname">The nickname that you want to set.</param>
		public SocketRequestPlayerUpdateProfileAsk( string nickname ) : base( "Player.updateProfileAsk" ) {
			// The nickname is the only field set, so no other profile data is sent with this
			// request.
			RequestData.nickname = nickname;
		}
	}
}
