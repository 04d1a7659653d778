/*
 * Failed tutorial-finish reply; its code is matched against FinishTutorialErrorType by the socket
 * handler.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseFinishTutorialError : JsonResponse {

		public JsonResponseFinishTutorialError() {
		}
		
		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public int code { get; set; }
	}
}
