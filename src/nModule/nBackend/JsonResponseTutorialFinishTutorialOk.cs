/*
 * Tutorial-finish success reply; its purse is passed to the profile module's purse update.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseTutorialFinishTutorialOk : JsonResponse {

		public JsonResponseTutorialFinishTutorialOk() {
		}

		[JsonProperty]
		public Payload.Purse playerPurse { get; set; }
	}
}
