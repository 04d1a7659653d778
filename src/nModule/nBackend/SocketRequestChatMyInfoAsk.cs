/*
 * Request with no body, sent under the Chat.myInfoAsk command.
 */
namespace nModule.nBackend
{
	public class SocketRequestChatMyInfoAsk : BackendRequest
	{
		public SocketRequestChatMyInfoAsk() : base ("Chat.myInfoAsk")
		{
		}
	}
}
