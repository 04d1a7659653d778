/*
 * Request with no body, sent under the Gift.listAsk command.
 */
namespace nModule.nBackend
{
	public class SocketRequestGiftListAsk : BackendRequest
	{
		public SocketRequestGiftListAsk() : base ("Gift.listAsk")
		{
			
		}
	}
}
