/*
 * Successful profile-update reply; the handler reads profile.nickname, so profile must be present,
 * along with the next nickname-edit time.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponsePlayerUpdateProfileOk : JsonResponse {

		public JsonResponsePlayerUpdateProfileOk() {
		}

		[JsonProperty]
		public Payload.Profile profile { get; set; }

		[JsonProperty]
		public int nicknameEditAfter { get; set; }
	}
}
