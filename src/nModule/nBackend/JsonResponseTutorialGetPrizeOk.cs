/*
 * Tutorial prize reply; the tutorial dialog and lobby change only when diamonds is positive.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseTutorialGetPrizeOk : JsonResponse {

		public JsonResponseTutorialGetPrizeOk() {
		}

		[JsonProperty]
		public int diamonds { get; set; }
	}
}
