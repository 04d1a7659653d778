using DeltaDNA;
using nCore;
using nState;

namespace nModule.nDeltaDna
{
	/// <summary>
	/// Starts the DeltaDNA SDK and fills STATE.deltaDna: the event helpers, the user id provider,
	/// the environment and the trace flag. Register it before any module that sends events.
	/// </summary>
	public class ModuleDeltaDna : ModuleWithState<State.DeltaDna>
	{
		/// <summary>
		/// Which DeltaDNA environment events go to; PROD is the live one.
		/// </summary>
		public enum Environment
		{
			DEV,
			PROD
		}

		public Environment environment = Environment.DEV;
		public string environmentKeyDev = string.Empty;
		public string environmentKeyProd = string.Empty;
		public string collectUrl = string.Empty;
		public string engageUrl = string.Empty;
		/// <summary>
		/// Logs every event sent or skipped.
		/// </summary>
		public bool trace;

		protected override void OnRegister()
		{
			BindState(STATE.deltaDna);

			state.env = environment;
			state.trace = trace;

			state.tutorial = new DnaEventTutorial();
			state.welcomeOffer = new DnaEventWelcomeOffer();
			state.DailyBonus = new DnaEventDailyBonus();
			state.Facebook = new DnaEventFacebook();
			state.Room = new DnaEventRoom();
			state.RoomPrivate = new DnaEventRoomPrivate();
			state.Rule = new DnaEventRule();
			state.Session = new DnaEventSession();
			state.Store = new DnaEventStore();
			state.User = new DnaEventUser();
			state.Leaderboard = new DnaEventLeaderboard();

			// The SDK makes the user id at start; the login request reads it through this provider.
			state.pUserID.SetProvider(() => DDNA.Instance.UserID);

			DDNA.Instance.SetLoggingLevel(trace ? DDNA.LoggingLevel.DEBUG : DDNA.LoggingLevel.WARNING);
			var environmentKey = environment == Environment.PROD ? environmentKeyProd : environmentKeyDev;
			DDNA.Instance.StartSDK(environmentKey, collectUrl, engageUrl);

			state.Session.AppInit();
			if (STATE.storage.isFirstSession)
			{
				state.Session.AppFirstInit();
			}

			// The app has started once every module is loaded.
			STATE._meta.isReady.WatchUntil(ready =>
			{
				if (ready)
				{
					state.Session.AppStart();
					if (STATE.storage.isFirstSession)
					{
						state.Session.AppFirstStart();
					}
				}
				return ready;
			});

			Ready(true);
		}

		private void OnApplicationQuit()
		{
			// Nothing was started when the module never registered.
			if (state == null)
			{
				return;
			}

			state.Session.AppEnd();
			if (STATE.storage.isFirstSession)
			{
				state.Session.AppFirstEnd();
			}
			DDNA.Instance.StopSDK();
		}
	}
}
