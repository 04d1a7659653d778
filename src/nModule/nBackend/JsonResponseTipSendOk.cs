using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	/// <summary>
	/// Tip success reply; the sender's purse after the tip.
	/// </summary>
	public class JsonResponseTipSendOk : JsonResponse {

		public JsonResponseTipSendOk() {
		}

		[JsonProperty]
		public Payload.Purse purse { get; set; }
	}
}
