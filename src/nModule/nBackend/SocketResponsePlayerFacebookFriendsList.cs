/*
 * Handles "Player.facebookFriendsList". It acts only when the Facebook stats, their GUI panel and
 * its friends array all exist; if any is null, nothing happens and the list is not marked ready.
 * The friends' purses are updated from the id-to-purse map only when the array is non-empty.
 */
using System.Collections.Generic;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend
{
    public class JsonResponsePlayerFacebookFriendsList : JsonResponse
    {

        [JsonProperty]
        public Dictionary<string, Purse> facebookFriends { get; set; }

		public JsonResponsePlayerFacebookFriendsList() {
		}
	}

	public class SocketResponsePlayerFacebookFriendsList : SocketResponse<JsonResponsePlayerFacebookFriendsList> {

		public SocketResponsePlayerFacebookFriendsList() {
		}

		public override string Command {
			get {
				return "Player.facebookFriendsList";
			}
		}


        public override void Process(string json)
        {
            base.Process(json);

            if (Game.Stats.Facebook != null && Game.Stats.Facebook.GuiPanel != null && Game.Stats.Facebook.GuiPanel.Friends != null)
            {
                if (Game.Stats.Facebook.GuiPanel.Friends.Length > 0)
                {
                    Game.Stats.Facebook.GuiPanel.UpdateFriendsPurce(ResponseData.facebookFriends);
                }
                // Marked ready whenever the friends array exists, even when it is empty and no
                // purses were updated.
                Game.Stats.Facebook.SetReadyFacebookFriendList();
            }
        }
	}
}
