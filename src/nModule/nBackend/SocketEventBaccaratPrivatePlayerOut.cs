/*
 * Handles BaccaratPrivate.playerOut by calling the partner panel's actionOut after base
 * processing. The event's payload declares a single playerId string.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonEventBaccaratPrivatePlayerOut : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public string playerId { get; set; }
		
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventBaccaratPrivatePlayerOut : SocketResponse<JsonEventBaccaratPrivatePlayerOut>
	{
		public override string Command { get { return "BaccaratPrivate.playerOut"; } }

		public override void Process(string json)
		{
			base.Process(json);
			Game.STATE.VIEW.PANEL.partner.actionOut();
		}
	}
}
