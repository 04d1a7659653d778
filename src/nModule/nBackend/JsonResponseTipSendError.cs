/*
 * Failed tip reply; code selects a localized message key, and unknown codes fall back to a generic
 * one.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseTipSendError : JsonResponse {

		public JsonResponseTipSendError() {
		}

		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public int code { get; set; }
	}
}
