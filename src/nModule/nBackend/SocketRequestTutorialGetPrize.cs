namespace nModule.nBackend {
	/// <summary>
	/// Sends the ask for getting one more free chips in tutorial.
	/// </summary>
	public class SocketRequestTutorialGetPrize : BackendRequest {

		/// <summary>
		/// Sends the ask for getting one more free chips in tutorial.
		/// </summary>
		public SocketRequestTutorialGetPrize() : base( "Tutorial.getPrize" ) {
		}
	}
}
