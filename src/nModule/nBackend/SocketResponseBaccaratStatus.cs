/*
 * Handles "Baccarat.status". The payload carries a round id, a betting flag, bet times and the
 * hands state, but Process reads none of them. Every such message only puts the
 * wait-for-next-round notice in the baccarat messages panel.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;
using nModule.nView;

namespace nModule.nBackend {
	public class JsonResponseBaccaratStatus : JsonResponse {

		[JsonProperty]
		public string roundId { get; set; }
		[JsonProperty]
		public bool inBetting { get; set; }
		[JsonProperty]
		public int betTime { get; set; }
		[JsonProperty]
		public int betTimeLeft { get; set; }
		[JsonProperty]
		public HandsState hands { get; set; }

		public JsonResponseBaccaratStatus() {
		}
	}

	public class SocketResponseBaccaratStatus : SocketResponse<JsonResponseBaccaratStatus> {

		public SocketResponseBaccaratStatus() {
		}

		public override string Command{
			get{
				return "Baccarat.status"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.PANEL.baccaratApi.panelMessages.ShowMessage( MessageItemModel.Types.WAIT_FOR_NEXT_ROUND );
		}
	}
}
