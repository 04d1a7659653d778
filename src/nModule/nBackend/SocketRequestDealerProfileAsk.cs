/*
 * Builds a System.dealerProfileAsk request for one dealer. Building it also clears the broadcaster
 * dialog's isLoaded flag.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonRequestDealerProfile : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string dealerId { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestDealerProfileAsk : SocketRequest<JsonRequestDealerProfile>
	{
		public SocketRequestDealerProfileAsk(string dealerId) : base ("System.dealerProfileAsk")
		{
			RequestData.dealerId = dealerId;
			Game.STATE.VIEW.DIALOG.broadcaster.isLoaded.val = false;
		}
	}
}
