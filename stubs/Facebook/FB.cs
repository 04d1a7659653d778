// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): a plain sign-in stand-in; login answers cancelled unless FB.StandInUser is set, and graph calls answer from that user's data.
// Like the SDK, it keeps its login on the device (persistentDataPath/facebook-login) between starts until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Someone the stand-in knows: a friend, an invitable friend or the user. Picture is the
	/// URL a graph "picture" field answers with; without one the field is left out.
	/// </summary>
	public class StandInFacebookPerson
	{
		public string Id;
		public string Name;
		public string Picture;

		public StandInFacebookPerson(string id, string name, string picture = null)
		{
			Id = id;
			Name = name;
			Picture = picture;
		}
	}

	/// <summary>
	/// The user the stand-in signs in: its token, its friends (who use the app) and the friends
	/// it can invite.
	/// </summary>
	public class StandInFacebookUser : StandInFacebookPerson
	{
		public string Token;
		public List<StandInFacebookPerson> Friends = new List<StandInFacebookPerson>();
		public List<StandInFacebookPerson> InvitableFriends = new List<StandInFacebookPerson>();

		public StandInFacebookUser(string id, string name, string token, string picture = null)
			: base(id, name, picture)
		{
			Token = token;
		}
	}

	public static class FB
	{
		/// <summary>
		/// Stand-in only: the user a login signs in. Null (the default) makes every login answer
		/// Cancelled. Set by tests, or by the example from its own setting.
		/// </summary>
		public static StandInFacebookUser StandInUser;

		private static int requestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		private static string LoginFile
		{
			get { return Path.Combine(Application.persistentDataPath, "facebook-login"); }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("FB: init");
			// The login kept on the device: user id, name, token, expiry (Unix seconds), permissions.
			var kept = File.Exists(LoginFile) ? File.ReadAllLines(LoginFile) : null;
			if (kept != null && kept.Length >= 5)
			{
				AccessToken.CurrentAccessToken = new AccessToken(kept[2], kept[0], DateTimeOffset.FromUnixTimeSeconds(long.Parse(kept[3])).UtcDateTime, kept[4].Split(',').ToList());
				if (StandInUser == null)
				{
					StandInUser = new StandInFacebookUser(kept[0], kept[1], kept[2]);
				}
				Debug.Log("FB: kept login " + kept[0] + " (" + kept[1] + ")");
			}
			if (onInitComplete != null)
			{
				FacebookStandInLoop.Post(() => onInitComplete());
			}
		}

		public static void ActivateApp()
		{
			Debug.Log("FB: activate app");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var perms = permissions == null ? new List<string>() : permissions.ToList();
			StandInResult result;
			var user = StandInUser;
			if (user == null)
			{
				Debug.Log("FB: login cancelled (no user)");
				result = StandInResult.Of(new Dictionary<string, object> { { "cancelled", true } });
				result.Cancelled = true;
			}
			else
			{
				var token = new AccessToken(user.Token, user.Id, DateTime.UtcNow.AddDays(60), perms);
				AccessToken.CurrentAccessToken = token;
				File.WriteAllLines(LoginFile, new[] { user.Id, user.Name, user.Token, ((DateTimeOffset)token.ExpirationTime).ToUnixTimeSeconds().ToString(), string.Join(",", perms) });
				Debug.Log("FB: logged in " + user.Id + " (" + user.Name + ")");
				result = StandInResult.Of(new Dictionary<string, object>
				{
					{ "access_token", user.Token },
					{ "user_id", user.Id },
					{ "permissions", string.Join(",", perms) },
					{ "expiration_timestamp", ((DateTimeOffset)token.ExpirationTime).ToUnixTimeSeconds().ToString() },
				});
				result.AccessToken = token;
			}
			Answer(callback, result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(LoginFile);
			Debug.Log("FB: logged out");
		}

		/// <summary>
		/// Answers "/me", "/me/friends", "/me/invitable_friends" and "/me/picture" with their
		/// "fields", "limit", "width" and "height" arguments, from StandInUser's data.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Debug.Log("FB: API " + method + " " + query);
			var user = StandInUser;
			StandInResult result;
			if (!IsLoggedIn || user == null)
			{
				result = StandInResult.Failed("Not logged in");
			}
			else
			{
				result = Graph(user, query);
			}
			Answer(callback, result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			var ids = to == null ? new List<object>() : to.Cast<object>().ToList();
			Debug.Log("FB: app request \"" + message + "\" to " + ids.Count + " people");
			StandInResult result;
			if (!IsLoggedIn)
			{
				result = StandInResult.Failed("Not logged in");
			}
			else
			{
				requestCount++;
				result = StandInResult.Of(new Dictionary<string, object>
				{
					{ "request", requestCount.ToString() },
					{ "to", ids },
				});
			}
			Answer(callback, result);
		}

		private static void Answer<T>(FacebookDelegate<T> callback, StandInResult result) where T : IResult
		{
			if (callback != null)
			{
				FacebookStandInLoop.Post(() => callback((T)(IResult)result));
			}
		}

		private static StandInResult Graph(StandInFacebookUser user, string query)
		{
			string path = query;
			var args = new Dictionary<string, string>();
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string pair in query.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
					{
						args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
					}
				}
			}
			string fields;
			args.TryGetValue("fields", out fields);
			switch (path.Trim('/'))
			{
				case "me":
					return StandInResult.Of(Node(user, user, fields));
				case "me/friends":
					return StandInResult.Of(Edge(user.Friends, args));
				case "me/invitable_friends":
					return StandInResult.Of(Edge(user.InvitableFriends, args));
				case "me/picture":
					return StandInResult.Of(Picture(user, args) ?? new Dictionary<string, object>());
				default:
					return StandInResult.Failed("Unknown path: " + path);
			}
		}

		/// <summary>
		/// A person with the asked fields (id always). Only the user has friend lists.
		/// </summary>
		private static Dictionary<string, object> Node(StandInFacebookUser user, StandInFacebookPerson person, string fields)
		{
			var node = new Dictionary<string, object>();
			node["id"] = person.Id;
			foreach (string field in SplitTop(string.IsNullOrEmpty(fields) ? "id,name" : fields))
			{
				Dictionary<string, string> mods;
				string name = ParseField(field, out mods);
				switch (name)
				{
					case "name":
						node["name"] = person.Name;
						break;
					case "picture":
						var picture = Picture(person, mods);
						if (picture != null)
						{
							node["picture"] = picture;
						}
						break;
					case "friends":
						if (person == user)
						{
							node["friends"] = Edge(user.Friends, mods);
						}
						break;
					case "invitable_friends":
						if (person == user)
						{
							node["invitable_friends"] = Edge(user.InvitableFriends, mods);
						}
						break;
				}
			}
			return node;
		}

		private static Dictionary<string, object> Edge(List<StandInFacebookPerson> people, Dictionary<string, string> args)
		{
			int limit = 25;
			string value;
			if (args.TryGetValue("limit", out value))
			{
				int.TryParse(value, out limit);
			}
			string fields;
			args.TryGetValue("fields", out fields);
			var data = new List<object>();
			foreach (var person in people.Take(limit))
			{
				data.Add(Node(null, person, fields));
			}
			return new Dictionary<string, object>
			{
				{ "data", data },
				{ "summary", new Dictionary<string, object> { { "total_count", people.Count } } },
			};
		}

		private static Dictionary<string, object> Picture(StandInFacebookPerson person, Dictionary<string, string> args)
		{
			if (string.IsNullOrEmpty(person.Picture))
			{
				return null;
			}
			var data = new Dictionary<string, object>
			{
				{ "url", person.Picture },
				{ "is_silhouette", false },
			};
			string value;
			int size;
			if (args.TryGetValue("width", out value) && int.TryParse(value, out size))
			{
				data["width"] = size;
			}
			if (args.TryGetValue("height", out value) && int.TryParse(value, out size))
			{
				data["height"] = size;
			}
			return new Dictionary<string, object> { { "data", data } };
		}

		/// <summary>
		/// Splits a field list at the commas outside parentheses.
		/// </summary>
		private static List<string> SplitTop(string list)
		{
			var parts = new List<string>();
			int depth = 0;
			var current = new StringBuilder();
			foreach (char c in list)
			{
				if (c == ',' && depth == 0)
				{
					parts.Add(current.ToString().Trim());
					current.Length = 0;
					continue;
				}
				if (c == '(')
				{
					depth++;
				}
				else if (c == ')')
				{
					depth--;
				}
				current.Append(c);
			}
			parts.Add(current.ToString().Trim());
			return parts;
		}

		/// <summary>
		/// "friends.limit(10).fields(id,name)" gives "friends" and {limit: 10, fields: "id,name"}.
		/// </summary>
		private static string ParseField(string field, out Dictionary<string, string> mods)
		{
			mods = new Dictionary<string, string>();
			int dot = field.IndexOf('.');
			if (dot < 0)
			{
				return field;
			}
			string name = field.Substring(0, dot);
			int pos = dot;
			while (pos < field.Length && field[pos] == '.')
			{
				int open = field.IndexOf('(', pos);
				if (open < 0)
				{
					break;
				}
				string mod = field.Substring(pos + 1, open - pos - 1);
				int depth = 0;
				int close = open;
				for (; close < field.Length; close++)
				{
					if (field[close] == '(')
					{
						depth++;
					}
					else if (field[close] == ')' && --depth == 0)
					{
						break;
					}
				}
				if (close >= field.Length)
				{
					break;
				}
				mods[mod] = field.Substring(open + 1, close - open - 1);
				pos = close + 1;
			}
			return name;
		}
	}

	/// <summary>
	/// Delivers the stand-in's answers on the engine's frame loop, one frame after the call, as
	/// the SDK's own plug-in object does.
	/// </summary>
	internal class FacebookStandInLoop : MonoBehaviour
	{
		private static FacebookStandInLoop instance;
		private static readonly List<Action> pending = new List<Action>();

		/// <summary>
		/// When the loop object is gone (the scene was torn down), answers left for it are dropped
		/// with it.
		/// </summary>
		public static void Post(Action action)
		{
			if (instance == null)
			{
				pending.Clear();
				var go = new GameObject("FacebookStandIn");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FacebookStandInLoop>();
			}
			pending.Add(action);
		}

		private void Update()
		{
			var now = pending.ToArray();
			pending.Clear();
			foreach (var action in now)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
