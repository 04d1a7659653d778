/*
 * Builds a Gift.sendAsk request whose body holds the gift id and how many to send. Both values go
 * out as passed, with no checks on count.
 */
namespace nModule.nBackend
{
	public class JsonRequestGiftSendAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string giftId { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public int count { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestGiftSendAsk : SocketRequest<JsonRequestGiftSendAsk>
	{
		public SocketRequestGiftSendAsk(string giftId, int count, string giftName) : base("Gift.sendAsk")
		{
			RequestData.giftId = giftId;
			RequestData.count = count;
		}
	}
}
