/*
 * Handles Tip.received. It shows the tip amount and sender in chat and logs the tip to deltaDna's
 * private-room analytics. It then stores the server's new purse in the profile module, fires the
 * panel's updatePurseFancy trigger and copies the purse into the room stats.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonEventTipReceived : JsonResponse
	{
		[Newtonsoft.Json.JsonProperty]
		public Payload.Profile from { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public Payload.Purse purse { get; set; }

		[Newtonsoft.Json.JsonProperty]
		public int chips { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketEventTipReceived : SocketResponse<JsonEventTipReceived>
	{
		public override string Command { get { return "Tip.received"; } }

		public override void Process(string json)
		{
			base.Process(json);
			
			Game.STATE.VIEW.PANEL.chatApi.actionShowRecvTip(ResponseData.chips, ResponseData.from.id, ResponseData.from.nickname, ResponseData.from.leagueId);

			Game.STATE.deltaDna.RoomPrivate.TipReceived(ResponseData.chips, ResponseData.from.id);

			// The purse is stored before the refresh trigger fires, so anything the trigger runs
			// sees the new values.
			Game.STATE.CONT.profile.module.UpdatePurse(ResponseData.purse, false);
			Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
			Game.Stats.RoomBaccarat.UpdateLocalPurse(ResponseData.purse);
		}
	}
}
