/*
 * Request with no body, sent under the Bonus.statusAsk command.
 */
namespace nModule.nBackend
{
	public class SocketRequestBonusStatusAsk : BackendRequest
	{
		public SocketRequestBonusStatusAsk() : base ("Bonus.statusAsk")
		{
			
		}
	}
}
