/*
 * Handles "Player.dealerSubscriptionError" by logging the dealer id, code and text as a warning.
 * Here the code is a string, unlike the int codes in the other error payloads. No state changes,
 * so both subscribed flags keep their values.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseDealerSubscriptionError : JsonResponse {

		[JsonProperty]
		public string dealerId { get; set; }
		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public string code { get; set; }

		public JsonResponseDealerSubscriptionError() {
		}
	}

	public class SocketResponseDealerSubscriptionError : SocketResponse<JsonResponseDealerSubscriptionError>  {

		public SocketResponseDealerSubscriptionError() {
		}

		public override string Command {
			get {
				return "Player.dealerSubscriptionError";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Debug.LogWarning( "Dealer '" + ResponseData.dealerId + "' subscription error (" + ResponseData.code + "): " + ResponseData.text );
		}
	}
}
