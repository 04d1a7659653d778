namespace nModule.nBackend {
	/// <summary>
	/// Asks the backend for the server time.
	/// </summary>
	public class SocketRequestSystemGetTime : SocketRequest<JsonRequest> {

		/// <summary>
		/// Asks the backend for the server time.
		/// </summary>
		public SocketRequestSystemGetTime() : base( "System.getTime" ) {
		}
	}
}
