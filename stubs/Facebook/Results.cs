// Stand-in for the Facebook SDK for Unity (Facebook.Unity): result interfaces, the result the stand-in answers with, delegates, HttpMethod, AccessToken and Utilities.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	/// <summary>
	/// One answer of the stand-in: the raw JSON text and the same data as nested
	/// Dictionary&lt;string, object&gt; / List&lt;object&gt;.
	/// </summary>
	internal class StandInResult : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }

		public static StandInResult Of(Dictionary<string, object> data)
		{
			return new StandInResult
			{
				ResultDictionary = data,
				RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(data),
			};
		}

		public static StandInResult Failed(string error)
		{
			var data = new Dictionary<string, object> { { "error", error } };
			var result = Of(data);
			result.Error = error;
			return result;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
		}
	}

	public static class Utilities
	{
		/// <summary>
		/// True when the key is present and its value is a T.
		/// </summary>
		public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
		{
			object found;
			if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
			{
				value = (T)found;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
