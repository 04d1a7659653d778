namespace nModule.nBackend {
	/// <summary>
	/// Sends the final ask in tutorial.
	/// </summary>
	public class SocketRequestTutorialFinishTutorialAsk : BackendRequest {

		/// <summary>
		/// Sends the final ask in tutorial.
		/// </summary>
		public SocketRequestTutorialFinishTutorialAsk() : base( "Tutorial.finishTutorialAsk" ) {
		}
	}
}
