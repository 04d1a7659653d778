/*
 * Handles BaccaratPrivate.playerUpdate. It has the same profile and purse payload as playerIn, but
 * after base processing both values go to the partner panel's actionUpdate instead.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonEventBaccaratPrivatePlayerUpdate : JsonResponse
	{
		
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile profile { get; set; }
		
		[Newtonsoft.Json.JsonProperty]
		public Payload.Purse purse { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratPrivatePlayerUpdate : SocketResponse<JsonEventBaccaratPrivatePlayerUpdate>
	{
		public override string Command { get { return "BaccaratPrivate.playerUpdate"; } }

		public override void Process(string json)
		{
			base.Process(json);
			
			Game.STATE.VIEW.PANEL.partner.actionUpdate(ResponseData.profile, ResponseData.purse);
		}
	}
}
