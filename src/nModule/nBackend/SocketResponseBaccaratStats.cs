/*
 * Handles "Baccarat.stats" by storing the round statistics in the baccarat room state. It then
 * fires the animated purse refresh and tells the beat-plate panel to redraw its statistics, both
 * after the new stats are stored.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseBaccaratStats : JsonResponse {

		[JsonProperty]
		public GameStats gameStats { get; set; }

		public JsonResponseBaccaratStats() {
		}
	}

	public class SocketResponseBaccaratStats : SocketResponse<JsonResponseBaccaratStats> {

		public SocketResponseBaccaratStats() {
		}

		public override string Command {
			get {
				return "Baccarat.stats";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.Stats.RoomBaccarat.SetRoundsStats( ResponseData.gameStats );
			Game.STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
			Game.STATE.VIEW.PANEL.baccaratApi.panelBeatPlate.UpdateBeatPlateStats();
		}
	}
}
