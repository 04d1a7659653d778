/*
 * Declares the Chat.personEnter event and its person payload. Process does nothing beyond base
 * processing, so no view changes here.
 */
namespace nModule.nBackend
{
	public class JsonEventChatPersonEnter : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.ChatPerson person { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventChatPersonEnter : SocketResponse<JsonEventChatPersonEnter>
	{
		public override string Command { get { return "Chat.personEnter"; } }

		public override void Process(string json)
		{
			base.Process(json);
		}
	}
}
