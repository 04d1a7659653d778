/*
 * Request body with a single nickname field, for a profile update request.
 */
using UnityEngine;
using nState;

namespace nModule.nBackend
{
	public class JsonRequestPlayerUpdateProfileAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string nickname { get; set; }
	}
}
