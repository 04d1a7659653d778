/*
 * Handles "Player.dealerStatusError". It forces the panel broadcaster's subscribed flag to true
 * whatever the error code is, then logs the numeric code and the text as a warning. The dealer id
 * in the payload is not read.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseDealerStatusError : JsonResponse {

		[JsonProperty]
		public string dealerId { get; set; }
		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public int code { get; set; }

		public JsonResponseDealerStatusError() {

		}
	}

	/// <summary>
	/// Init the value of subscription button in dealerPromoControl.
	/// </summary>
	public class SocketResponseDealerStatusError : SocketResponse<JsonResponseDealerStatusError> {

		public SocketResponseDealerStatusError() {
		}

		public override string Command{
			get{
				return "Player.dealerStatusError"; 
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.VIEW.PANEL.broadcaster.subscribed.SetByForce( true );
			Debug.LogWarning( "Broadcaster panel subscribe error (" + ResponseData.code + "): " + ResponseData.text );
		}
	}
}
