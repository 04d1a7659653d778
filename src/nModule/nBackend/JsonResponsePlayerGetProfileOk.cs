/*
 * Holds the body of a successful profile fetch: the profile id, the integer nicknameEditAfter, and
 * the profile, purse and baccarat stats, each read from the JSON property of the same name.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponsePlayerGetProfileOk : JsonResponse {

		[JsonProperty]
		public string profileId { get; set; }
		[JsonProperty]
		public int nicknameEditAfter { get; set; }
		[JsonProperty]
		public Profile profile { get; set; }
		[JsonProperty]
		public Purse purse { get; set; }
		[JsonProperty]
		public BaccaratStats baccaratStat { get; set; }

		public JsonResponsePlayerGetProfileOk() {
		}
	}
}
