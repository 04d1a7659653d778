/*
 * Request with no body, sent under the Chat.listPersons command.
 */
namespace nModule.nBackend
{
	public class SocketRequestChatListPersons : BackendRequest
	{
		public SocketRequestChatListPersons() : base ("Chat.listPersons")
		{
		}
	}
}
