/*
 * Wraps the Facebook SDK as a module bound to STATE.facebook. OnRegister initializes the SDK if it
 * is not already initialized, and then activates the app and reports the module ready. Graph
 * queries go through SendRequest as GET calls and are gated on an initialized SDK, a login and a
 * current token. Their results are turned into PlayerPerson objects by ParseFriends, ParsePerson
 * and GetPhotoUrl. Those objects go to a caller's callback, to the profile module, or to the
 * Facebook panel held in Game.Stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using FB = Facebook.Unity.FB;
using nCore;
using nModule.nBackend;
using nModule.nCont;
using nState;

namespace nModule.nFacebook
{
	public class ModuleFacebook : ModuleWithState<nState.State.Facebook>
	{
		private static FacebookDelegate<IAppRequestResult> pp;

		public string accessToken
		{
			get
			{
				return AccessToken.CurrentAccessToken.TokenString;
			}
		}

		public bool isLoggedIn
		{
			get
			{
				return FB.IsLoggedIn;
			}
		}

		/// <summary>
		/// Stores this module in STATE.facebook so other code can reach it, and skips FB.Init when
		/// the SDK was initialized earlier.
		/// </summary>
		protected override void OnRegister()
		{
			BindState(STATE.facebook);
			STATE.facebook.module = this;

			if (FB.IsInitialized)
			{
				Initialized();
			}
			else
			{
				// Ready(true) is reached only when initialization succeeds; on failure only a
				// warning is logged.
				FB.Init(() => {
					if (FB.IsInitialized) {
						// Signal an app activation App Event
						Initialized();
					} else {
						Debug.LogWarning("Failed to Initialize the FacebookView SDK");
					}
				}, null, null);
			}
		}

		/// <summary>
		/// Called from both branches of OnRegister, so the app activation is always reported before
		/// the module is marked ready.
		/// </summary>
		void Initialized()
		{
			FB.ActivateApp();
			Ready(true);
		}

		/// <summary>
		/// Asks for three read permissions and hands the login result straight to the caller's
		/// callback without inspecting it.
		/// </summary>
		public void Login(FacebookDelegate<ILoginResult> facebookLoginCallback)
		{
			FB.LogInWithReadPermissions(new List<string>(){
				"public_profile",
				"email",
				"user_friends"
			}, facebookLoginCallback);
		}

		/// <summary>
		/// Without an initialized SDK, a login and a current token, or without a result, the
		/// callback gets null instead of a person.
		/// </summary>
		public void GetAvatar(int width, int height, Action<PlayerPerson> callback)
		{
			if (FB.IsInitialized && FB.IsLoggedIn && (AccessToken.CurrentAccessToken != null))
			{
				// The requested size goes into the picture field, so a width and height of 50 and
				// 50 give picture.width(50).height(50).
				SendRequest("/me?fields=id,name,picture.width(" + width + ").height(" + height + ")", delegate(IGraphResult result) {
					var person = result.ResultDictionary != null ? ParsePerson(result.ResultDictionary, false) : null;
					callback(person);
				});
			}
			else
			{
				callback(null);
			}
		}

		public void GetFriends(Action<PlayerPerson[]> callback)
		{
			if (FB.IsInitialized && FB.IsLoggedIn && (AccessToken.CurrentAccessToken != null))
			{
				// %2C is a URL-encoded comma, so the nested field list reads id,name,picture, for
				// up to 100 friends with 80x80 pictures.
				SendRequest("/me?fields=friends.limit(100).fields(id%2Cname%2Cpicture.width(80).height(80))", delegate(IGraphResult result) {
					if (string.IsNullOrEmpty(result.Error))
					{
						IDictionary<string, object> friendList;
						// The "data" entry is cast to List<object>, and a value of any other type
						// throws.
						if (Utilities.TryGetValue<IDictionary<string, object>>(result.ResultDictionary, "friends", out friendList))
						{
							if (friendList.ContainsKey("data"))
							{
								var friends = ParseFriends((List<object>)friendList["data"], false);
								callback(friends);
							}
						}
					}
					else
					{
						Debug.LogWarning("Failed to get a list of friends. Error=" + result.Error);
					}
				});
			}
			else
			{
				// Without a login the callback gets an empty array, whereas GetAvatar passes null
				// in the same case.
				callback(new PlayerPerson[]{ });
			}
		}

		/// <summary>
		/// Loads the player's own profile with a 110x110 picture, and does nothing when the gate
		/// fails.
		/// </summary>
		public void InitPlayer()
		{
			if (FB.IsInitialized && FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
			{
				SendRequest("/me?fields=id,name,picture.width(110).height(110)", PlayerCallback);
			}
		}

		void PlayerCallback(IGraphResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				// The purse is read before SetPlayerPerson replaces the person and is passed back
				// with UpdatePurse, so the current purse carries over to the Facebook person.
				var purse = STATE.CONT.profile.person.Purse;
				STATE.CONT.profile.module.SetPlayerPerson(ParsePerson(result.ResultDictionary, true));
				STATE.CONT.profile.module.UpdatePurse(purse, true);
			}
			else
			{
				Debug.LogWarning("Failed to get the player info. Error=" + result.Error);
			}
		}

		/// <summary>
		/// A limit of 0 becomes 25, and one query applies the same limit to both lists; a limit of
		/// 10 gives friends.limit(10) and invitable_friends.limit(10).
		/// </summary>
		public void SendRequestFriends(int friendsLimit)
		{
			if(friendsLimit == 0)
				friendsLimit = 25;
			
			if (FB.IsInitialized && FB.IsLoggedIn && (AccessToken.CurrentAccessToken != null))
			{
				SendRequest("/me?fields=friends.limit(" + friendsLimit + ").fields(id%2Cname%2Cpicture.width(75).height(75))%2Cinvitable_friends.limit(" + friendsLimit + ").fields(id%2Cname%2Cpicture.width(75).height(75))", FriendsCallback);
			}
		}
		/// <summary>
		/// All Graph queries go through here as GET requests, and the callback receives the raw
		/// IGraphResult.
		/// </summary>
		void SendRequest(string query, FacebookDelegate<IGraphResult> callback)
		{
			FB.API(query, HttpMethod.GET, callback);
		}
		void FriendsCallback(IGraphResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				IDictionary<string, object> friendList;

				if (Utilities.TryGetValue<IDictionary<string, object>>(result.ResultDictionary, "friends", out friendList))
				{
					if (friendList.ContainsKey("data"))
					{
						// Friends are set only while the panel holds none, so later responses are
						// ignored, and the server request for the friends' purses goes out only on
						// that first set.
						if(Game.Stats.Facebook.GuiPanel != null && Game.Stats.Facebook.GuiPanel.Friends == null)
						{
							Game.Stats.Facebook.GuiPanel.SetFriends(ParseFriends((List<object>)friendList["data"], false));
							// The server answers with the friends' purses (Player.facebookFriendsList).
							new SocketRequestPlayerFacebookFriendsAsk(Game.Stats.Facebook.GuiPanel.GetFriendsIds()).Send();
						}
					}
				}

				// invitable friend
				if (Utilities.TryGetValue<IDictionary<string, object>>(result.ResultDictionary, "invitable_friends", out friendList))
				{
					// Invitable friends are parsed with true, so each one gets isInvited false.
					if(friendList.ContainsKey("data"))
					{
						if(Game.Stats.Facebook.GuiPanel != null && Game.Stats.Facebook.GuiPanel.InvitableFriends == null)
						{
							Game.Stats.Facebook.GuiPanel.SetInvitableFriends(ParseFriends((List<object>)friendList["data"], true));
						}
					}
					else
					{
						Debug.LogError("Request doesn't have data");
					}
				}
				// Runs on every error-free response, even when neither list was present or the
				// panel was null.
				Game.Stats.Facebook.SetReadyFacebookFriendList();
			}
			else
			{
				Debug.LogWarning("Failed to get a list of friends. Error=" + result.Error);
			}
		}

		/// <summary>
		/// The output keeps the input's order and length, and a null list gives an empty array.
		/// </summary>
		PlayerPerson[] ParseFriends(List<object> friendListToParse, bool invitableFriend)
		{
			if(friendListToParse != null)
			{
				PlayerPerson[] friends = new PlayerPerson[friendListToParse.Count];

				for(int i = 0; i < friendListToParse.Count; ++i)
				{
					friends[i] = ParsePerson(friendListToParse[i], invitableFriend);
				}
				return friends;
			}
			else
			{
				return new PlayerPerson[0];
			}
		}

		/// <summary>
		/// Each entry must be a string-keyed dictionary, or the cast throws. A missing id or name
		/// becomes an empty string, and invitablePerson is stored inverted as isInvited.
		/// </summary>
		PlayerPerson ParsePerson(object personToParse, bool invitablePerson)
		{
			var response = new Dictionary<string, object>((IDictionary<string, object>)personToParse);
			var id = response.ContainsKey("id") ? response["id"].ToString() : string.Empty;
			var name = response.ContainsKey("name") ? response["name"].ToString() : string.Empty;
			var photo = GetPhotoUrl(response);

			return new PlayerPerson(id: id
				                    , name: name
				                    , photoUrl: photo
				                    , isInvited: !invitablePerson
				                    , personType: PlayerPerson.Type.Facebook
			                       );
		}

		/// <summary>
		/// Follows the path picture, then data, then url; a missing or wrongly typed step at any
		/// level gives an empty string.
		/// </summary>
		string GetPhotoUrl(IDictionary<string, object> response)
		{
			string photo;
			IDictionary<string, object> picture;
			IDictionary<string, object> photoData;
			if (Utilities.TryGetValue<IDictionary<string, object>>(response, "picture", out picture)
					&& Utilities.TryGetValue<IDictionary<string, object>>(picture, "data", out photoData)
					&& Utilities.TryGetValue<string>(photoData, "url", out photo))
			{
				return photo;
			}
			else
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Sends one app request to all the ids, and the response is only logged.
		/// </summary>
		public void InviteFriends(List<string> ids)
		{
			if (FB.IsInitialized && FB.IsLoggedIn && (AccessToken.CurrentAccessToken != null))
			{
				Debug.Log("Send invite to [" + ids.Count + "] IDs");
				FB.AppRequest("Pink21 - Baccarat"
				            , ids
				            , null
				            , null
				            , default(int?)
				            , null
				            , null
				            , delegate(IAppRequestResult result)
				{
					Debug.Log("FB AppRequest: " + result.RawResult);
				});
				Debug.Log(Game.Stats.Facebook);
				Debug.Log(Game.Stats.Facebook.GuiPanel);
				if(Game.Stats.Facebook != null && Game.Stats.Facebook.GuiPanel != null)
				{
					// The invitation count rises by ids.Count right after sending, without waiting
					// for the request's result.
					Game.Stats.Facebook.GuiPanel.IncreaseInvitationFriend(ids.Count);
				}
			}
		}
	}
}
