/*
 * Builds a Player.dealerStatusAsk request whose body carries the given dealer id.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonRequestDealerStatusAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string dealerId { get; set; }
		
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestDealerStatusAsk : SocketRequest<JsonRequestDealerStatusAsk>
	{
		public SocketRequestDealerStatusAsk(string dealerId) : base ("Player.dealerStatusAsk")
		{
			RequestData.dealerId = dealerId;
		}
	}
}
