using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	/// <summary>
	/// Tip success reply; the purse is sent but not applied here.
	/// </summary>
	public class JsonResponseTipSendOk : JsonResponse {

		public JsonResponseTipSendOk() {
		}

		[JsonProperty]
		public Payload.Purse purse { get; set; }
	}
}
