/*
 * Request with no body, sent under the Bonus.applyAsk command.
 */
namespace nModule.nBackend
{
	public class SocketRequestBonusApplyAsk : BackendRequest
	{
		public SocketRequestBonusApplyAsk() : base ("Bonus.applyAsk")
		{
			
		}
	}
}
