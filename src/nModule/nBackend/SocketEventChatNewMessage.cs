/*
 * Handles Chat.newMessage. After base processing, the received message and the sender's playerId
 * go unchanged to the chat panel's actionShowMessage.
 */
namespace nModule.nBackend
{
	public class JsonEventChatNewMessage : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.ChatMessage msg { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string playerId { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventChatNewMessage : SocketResponse<JsonEventChatNewMessage>
	{
		public override string Command { get { return "Chat.newMessage"; } }

		public override void Process(string json)
		{
			base.Process(json);
			Game.STATE.VIEW.PANEL.chatApi.actionShowMessage(ResponseData.msg, ResponseData.playerId);
		}
	}
}
