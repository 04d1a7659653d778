/*
 * Server clock reply; time is stored as the app's server Unix time.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseSystemTime : JsonResponse {

		public JsonResponseSystemTime() {
		}

		[JsonProperty]
		public int time { get; set; }
	}
}
