/*
 * Handles "Gift.list" by assigning the server's gift description array to the gifts panel's
 * storage value. A null or empty array is passed through as it is.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseGiftList : JsonResponse {
		
		[JsonProperty]
		public GiftDescription[] gifts { get; set; }

		public JsonResponseGiftList() { }
	}

	public class SocketResponseGiftList : SocketResponse<JsonResponseGiftList> {

		public SocketResponseGiftList() {
		}

		public override string Command{
			get{
				return "Gift.list"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.PANEL.gifts.initStorage.val = ResponseData.gifts; 
		}
	}
}
