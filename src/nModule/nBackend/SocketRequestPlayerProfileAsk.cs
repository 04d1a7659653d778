/*
 * Builds a Player.getProfileAsk request. profileId is set only when one is given, so a call with
 * no argument leaves it unset.
 */
namespace nModule.nBackend
{
	public class JsonRequestPlayerProfileAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string profileId { get; set; }
	}
	
	public class SocketRequestPlayerProfileAsk : SocketRequest<JsonRequestPlayerProfileAsk>
	{
		public SocketRequestPlayerProfileAsk(string profileId = null): base("Player.getProfileAsk")
		{
			if(profileId != null) RequestData.profileId = profileId;
		}
	}
}
