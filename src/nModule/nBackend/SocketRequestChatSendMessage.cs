/*
 * Builds a Chat.sendMessage request addressed to "*" from the local chat person. Building it also
 * records the message length in analytics and adds one to the room's chat message counter.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonRequestChatSendMessage : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.ChatMessage msg { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestChatSendMessage : SocketRequest<JsonRequestChatSendMessage>
	{
		public SocketRequestChatSendMessage(string message) : base ("Chat.sendMessage")
		{
			Payload.ChatMessage payload = new Payload.ChatMessage();
			
			payload.to = "*";
			payload.text = message;
			payload.from = Game.STATE.CONT.profile.chatPerson;
			RequestData.msg = payload;

			// The counting happens at construction, so a request that is built but never sent is
			// still counted. A null message throws here.
			Game.STATE.deltaDna.Room.ChatMessageSent(message.Length);
			Game.Stats.RoomBaccarat.IncreaseChatMessageCount();

		}
	}
}
