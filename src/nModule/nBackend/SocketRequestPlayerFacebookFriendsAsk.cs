/*
 * Builds a Player.facebookFriendsAsk request whose body is the given array of Facebook ids. The
 * array is stored by reference, not copied.
 */
using nState;

namespace nModule.nBackend
{
	public class JsonRequestPlayerFacebookFriendsAsk : JsonRequest
	{
		[Newtonsoft.Json.JsonProperty]
		public string[] facebookIds { get; set; }
	}
	
	//________________________________________________________________________________________________________
	//
	public class SocketRequestPlayerFacebookFriendsAsk : SocketRequest<JsonRequestPlayerFacebookFriendsAsk>
	{
		public SocketRequestPlayerFacebookFriendsAsk(string[] facebookIds) : base("Player.facebookFriendsAsk")
		{
			RequestData.facebookIds = facebookIds;
		}
	}
}
