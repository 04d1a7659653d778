/*
 * Builds a Player.dealerSubscriptionAsk request for one dealer. The subscribe flag is sent as
 * given, so the same request serves for both subscribing and unsubscribing.
 */
namespace nModule.nBackend
{
	public class JsonRequestDealerSubscription : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string dealerId { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public bool subscribe { get; set; }
		
	}

	//________________________________________________________________________________________________________
	//
	public class SocketRequestDealerSubscriptionAsk: SocketRequest<JsonRequestDealerSubscription>
	{
		public SocketRequestDealerSubscriptionAsk(string dealerId, bool subscribe) : base ("Player.dealerSubscriptionAsk")
		{
			RequestData.dealerId = dealerId;
			RequestData.subscribe = subscribe;
		}
	}
}
