/*
 * Failed store listing reply; the welcome offer is marked done only when type and code are both 2.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStoreListItemError : JsonResponse {

		public JsonResponseStoreListItemError() {
		}

		[JsonProperty]
		public int type { get; set; }

		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public int code { get; set; }
	}
}
