/*
 * Handles BaccaratPrivate.playerIn. After base processing, the joining player's profile and purse
 * from the event go straight to the partner panel's actionIn, with no changes.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonEventBaccaratPrivatePlayerIn : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile profile { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Purse purse { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratPrivatePlayerIn : SocketResponse<JsonEventBaccaratPrivatePlayerIn>
	{
		public override string Command { get { return "BaccaratPrivate.playerIn"; } }

		public override void Process(string json)
		{
			base.Process(json);
			Game.STATE.VIEW.PANEL.partner.actionIn(ResponseData.profile, ResponseData.purse);
		}
	}
}
