/*
 * Failed profile-fetch reply; its socket handler reads only text and passes it to the profile
 * dialog.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponsePlayerGetProfileError : JsonResponse {

		public JsonResponsePlayerGetProfileError() {
		}

		[JsonProperty]
		public string profileId { get; set; }

		[JsonProperty]
		public string text { get; set; }
	}
}
