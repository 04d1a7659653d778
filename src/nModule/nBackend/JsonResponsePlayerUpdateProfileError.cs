/*
 * Failed profile-update reply; nicknameEditAfter is written back to the rename dialog's end date,
 * so the dialog keeps the server's value after a failure.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponsePlayerUpdateProfileError : JsonResponse {
		
		public JsonResponsePlayerUpdateProfileError() {
		}

		[JsonProperty]
		public int nicknameEditAfter { get; set; }

		[JsonProperty]
		public string text { get; set; }

		[JsonProperty]
		public int code { get; set; }
	}
}
