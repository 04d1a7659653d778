/*
 * Declares the Chat.personLeave event and its person payload. Process does nothing beyond base
 * processing, so no view changes here.
 */
namespace nModule.nBackend
{
	public class JsonEventChatPersonLeave : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.ChatPerson person { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventChatPersonLeave : SocketResponse<JsonEventChatPersonLeave>
	{
		public override string Command { get { return "Chat.personLeave"; } }

		public override void Process(string json)
		{
			base.Process(json);
		}
	}
}
