// Stand-in for the DeltaDNA analytics SDK (DeltaDNA.DDNA): starts a session and prints every recorded event to the log.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DeltaDNA
{
	/// <summary>
	/// The SDK entry point. Nothing is uploaded: each recorded event is printed as
	/// "DDNA event &lt;name&gt; {params json}".
	/// </summary>
	public class DDNA
	{
		public enum LoggingLevel
		{
			DEBUG,
			INFO,
			WARNING,
			ERROR,
		}

		private static DDNA instance;

		public static DDNA Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DDNA();
				}
				return instance;
			}
		}

		public LoggingLevel Level { get; private set; } = LoggingLevel.WARNING;
		public string EnvironmentKey { get; private set; }
		public string CollectURL { get; private set; }
		public string EngageURL { get; private set; }
		public string UserID { get; private set; }
		public string SessionID { get; private set; }
		public bool HasStarted { get; private set; }

		public void SetLoggingLevel(LoggingLevel level)
		{
			Level = level;
		}

		/// <summary>
		/// Starts a session. Without a user id a new one is made.
		/// </summary>
		public void StartSDK(string envKey, string collectURL, string engageURL, string userID = null)
		{
			EnvironmentKey = envKey;
			CollectURL = collectURL;
			EngageURL = engageURL;
			if (!string.IsNullOrEmpty(userID))
			{
				UserID = userID;
			}
			else if (string.IsNullOrEmpty(UserID))
			{
				UserID = Guid.NewGuid().ToString();
			}
			SessionID = Guid.NewGuid().ToString();
			HasStarted = true;
			Debug.Log("DDNA started env=" + envKey + " user=" + UserID + " session=" + SessionID);
		}

		public void StopSDK()
		{
			HasStarted = false;
			Debug.Log("DDNA stopped");
		}

		public void RecordEvent<T>(T gameEvent) where T : GameEvent<T>
		{
			Debug.Log("DDNA event " + gameEvent.Name + " " + JsonConvert.SerializeObject(gameEvent.Parameters));
		}
	}
}
