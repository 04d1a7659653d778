/*
 * Drives the game client through a `Play` harness against a local `GameServer`. Each test checks a
 * background behaviour by reading state values, scene objects, server log lines and the client's
 * own log. `LogLines` records log messages only between its construction and disposal, so tests
 * create it in the same `using` as `Play`, before the step they check. Shared helpers bring the
 * client to a known screen before the checks: `OpenConsole` opens the console, `OpenFriends` and
 * `WithFriends` open the friends dialog, and `EnterAnnasRoom` seats the player. The Facebook tests
 * set the static `FB.StandInUser` and reset it and log out in `finally`, so later tests start
 * signed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Phase = nState.State.SocketPhase;

namespace Game.Tests
{
	/// <summary>
	/// Background jobs: the socket's phases, keepalive, reconnect, message routing, analytics,
	/// attribution, app focus and quit, the on-screen log and console, inviting Facebook friends.
	/// </summary>
	public class BackgroundTests
	{
		/// <summary>
		/// The client's log lines ("Type text") while it lives, as the engine hands them on.
		/// </summary>
		sealed class LogLines : IDisposable
		{
			/// <summary>
			/// Every access locks this list, because the threaded log event can fire on any thread,
			/// including worker threads such as the one in
			/// `ALineLoggedOnAnotherThreadReachesTheConsoleOnTheMainThread`.
			/// </summary>
			readonly List<string> lines = new List<string>();

			public LogLines()
			{
				// Only messages logged after construction are seen, so the collector must exist
				// before the action whose log line a test checks.
				Application.logMessageReceivedThreaded += OnLog;
			}

			void OnLog(string condition, string stackTrace, LogType type)
			{
				// Stored as the log type followed by the text, so a warning "last" becomes
				// "Warning last". The stack trace is dropped.
				lock (lines) lines.Add(type + " " + condition);
			}

			/// <summary>
			/// Plain substring match against any stored line, so a check may need a trailing space
			/// or brace to tell apart names that share a prefix.
			/// </summary>
			public bool Has(string part)
			{
				lock (lines) return lines.Any(l => l.Contains(part));
			}

			/// <summary>
			/// Counts lines, not occurrences: a line that holds the part twice counts once.
			/// </summary>
			public int Count(string part)
			{
				lock (lines) return lines.Count(l => l.Contains(part));
			}

			public void Dispose()
			{
				// Unsubscribing stops this collector from growing with the messages of later
				// tests.
				Application.logMessageReceivedThreaded -= OnLog;
			}
		}

		// ============================================== 44 socket lifecycle

		[Fact]
		public void SocketRunsConnectConnectingConnectedOnTheFrameLoopAndClosesWhenTheServerGoes()
		{
			using (var play = new Play())
			{
				// Each phase change is recorded with the id of the thread it arrived on, so the
				// test can check that the socket callbacks were moved onto the frame loop.
				var phases = new List<Phase>();
				var threads = new HashSet<int>();
				// The watch is registered before login, so the first phase, CONNECT, is captured
				// too.
				play.STATE.backend.phase.Watch(p =>
				{
					phases.Add(p);
					threads.Add(Thread.CurrentThread.ManagedThreadId);
				});
				play.GuestToLobby();
				Assert.Equal(new[] { Phase.CONNECT, Phase.CONNECTING, Phase.CONNECTED }, phases.ToArray());

				play.server.Stop();
				// Stopping the server must drive the phase to DISCONNECTED without any client
				// action.
				play.Until(() => phases.Last() == Phase.DISCONNECTED, "the socket closed");
				// A single thread id, equal to the test's own, shows that every phase change ran
				// on the thread that steps the frames.
				Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads);
				// Losing the link sends the view back to the login scene.
				Assert.Equal(nState.State.Scene.login, play.STATE.VIEW.scene.val);
			}
		}

		[Fact]
		public void SocketErrorForcesADisconnect()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				play.GuestToLobby();
				var phases = new List<Phase>();
				// The watch starts after login, so the list holds only the phases caused by the
				// error.
				play.STATE.backend.phase.Watch(p => phases.Add(p));

				// What the socket's error event leaves for the frame loop.
				play.STATE.backend.error = "broken pipe";
				play.Until(() => phases.Contains(Phase.DISCONNECTED), "the socket closed");
				// Only the first three phases are checked, since reconnect phases may follow.
				// DISCONECTING is spelled as the enum spells it.
				Assert.Equal(new[] { Phase.DISCONNECT, Phase.DISCONECTING, Phase.DISCONNECTED }, phases.Take(3).ToArray());
				Assert.True(log.Has("[WebSocket] Error: broken pipe"));
			}
		}

		[Fact]
		public void AnErrorThatComesWithTheCloseLeavesTheReconnectsRunning()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				play.GuestToLobby();
				var connects = 0;
				// Counts each connect signal from here on, so the total covers only the reconnect
				// attempts that follow the drop.
				play.STATE.backend.connect.Watch(() => connects++);
				play.server.Stop();

				// The close and the socket's error both wait for the same frame.
				Assert.True(SpinWait.SpinUntil(() => log.Has("ModuleBackend.OnClose"), 10000), "the close");
				play.STATE.backend.error = "connection lost";
				// The longer wait limit of 20 covers all the reconnect attempts before the retry
				// button state.
				play.Until(() => play.STATE.VIEW.WINDOW.login.phase.val == nState.State.LoginPhase.CONNECTING_RETRY, "the retry button", 20);
				// Three connects show that the error arriving with the close did not cut the
				// reconnect sequence short.
				Assert.Equal(3, connects);
			}
		}

		// ============================================== 45 keepalive

		[Fact]
		public void KeepalivePingsAfterTenSilentSecondsAndDisconnectsWhenNoPongComes()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				var received = new List<string>();
				// The server logs from its own threads, so the list is locked both when adding and
				// when reading.
				play.server.Log = line => { lock (received) received.Add(line); };
				play.GuestToLobby();
				// From here the server answers nothing, pongs included, and the client's keepalive
				// has to notice.
				play.server.Silent = true;

				// The limit of 25 leaves room for the silent period, the ping and the wait for its
				// pong.
				play.Until(() => log.Has("DDNA event sessionDisconnect"), "the disconnect for a missing pong", 25);
				// The server logged receiving a ping even while silent.
				lock (received) Assert.Contains(received, l => l.EndsWith(" ping"));
				Assert.True(log.Has("[WebSocket] No PONG received"));
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.login, "the login window");
			}
		}

		[Fact]
		public void APingLeftUnansweredByALostLinkDoesNotDropTheNextOne()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				var received = new List<string>();
				play.server.Log = line => { lock (received) received.Add(line); };
				play.GuestToLobby();
				// The port is kept so the restarted server listens where the client reconnects.
				var port = play.server.Port;
				play.server.Silent = true;
				// Waits until a ping has gone out during the silence, so it is left unanswered
				// when the link drops.
				play.Until(() => { lock (received) return received.Any(l => l.EndsWith(" ping")); }, "the ping", 15);

				play.server.Stop();
				play.server.Silent = false;
				play.server.Start(port);
				// A second AuthOkState log line means the client logged in again on the new link.
				play.Until(() => log.Count("ModuleConnection.AuthOkState") == 2, "the lobby again");
				// Ten more frames give a timer left over from the lost ping time to fire before
				// the checks.
				play.Frames(10);
				// No missing-pong message means the unanswered ping of the old link was not
				// counted against the new one.
				Assert.False(log.Has("[WebSocket] No PONG received"));
				Assert.Equal(nState.State.SocketPhase.CONNECTED, play.STATE.backend.phase.val);
			}
		}

		// ============================================== 46 reconnect

		[Fact]
		public void ReconnectsToTheSameAccountWhenTheServerComesBack()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				// Saved to check that the reconnect signs in as the same account, not as a new
				// guest.
				var profile = play.STATE.connection.profileId;
				var port = play.server.Port;

				play.server.Stop();
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.login, "the login window");
				// The server restarts on the same port while the client sits at the login window.
				play.server.Start(port);
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby again");
				Assert.Equal(profile, play.STATE.connection.profileId);
				Assert.Equal(nState.State.SocketPhase.CONNECTED, play.STATE.backend.phase.val);
			}
		}

		[Fact]
		public void ALostLinkInARoomClosesTheRoomAndAfterThreeFailedTriesOffersARetry()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				EnterAnnasRoom(play, log);
				var port = play.server.Port;

				play.server.Stop();
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.login, "the login window");
				// Losing the link clears the room's stats object.
				Assert.Null(nModule.Game.Stats.RoomBaccarat);
				play.Until(() => play.scene.Find("ModuleWindowLogin/btnRetry") != null, "the retry button", 20);
				// Four CONNECTING lines are the first connect plus three failed reconnect tries.
				// "pahse" is spelled as the log writes it.
				Assert.Equal(4, log.Count("[WebSocket] (pahse): CONNECTING"));

				play.server.Start(port);
				// The server is back before the click, so the retry reaches the lobby.
				play.Click("ModuleWindowLogin/btnRetry");
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby again");
			}
		}

		// ============================================== 47 message routing

		[Fact]
		public void BatchesAreRoutedOneByOneAndUnknownOrUnplayableMessagesAreDropped()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				play.GuestToLobby();
				var id = play.STATE.connection.profileId;
				// One batch carries a profile state, a Baccarat.betStart for a room the player is
				// not in, and an unknown command. Each must be handled on its own.
				play.server.PushBatch(id,
					("Player.state", new { profile = new { id, nickname = "Batched", avatarUrl = "", leagueId = "", numberId = 1 }, purse = new { chips = 123, diamonds = 4 }, betRange = new[] { 100, 5000 }, PKeyValidTill = 0 }),
					("Baccarat.betStart", new { roomId = "R1" }),
					("Nothing.here", new { }));

				// The profile panel name comes from the batched Player.state, proving the first
				// message was routed.
				play.Until(() => play.scene.Find("ModulePanelProfile/txtUserName")?.GetComponent<UnityEngine.UI.Text>().text == "Batched", "the batched name");
				// The unknown command is reported with an empty requestId, since it was pushed
				// rather than answered.
				play.Until(() => log.Has("UNKNOWN RESPONSE: requestId='' cmd='Nothing.here'"), "the unknown cmd warning");
				// The Baccarat message leaves no log line at all: it is dropped silently outside a
				// room.
				Assert.False(log.Has("Baccarat.betStart"));
			}
		}

		// ============================================== 56 analytics

		[Fact]
		public void AnalyticsRecordsTheSessionLoginLobbyAndPanelEvents()
		{
			// The collector outlives `Play`, so the events logged while `Play` is disposed
			// (sessionAppEnd, sessionAppFirstEnd) are still captured.
			using (var log = new LogLines())
			{
				using (var play = new Play())
				{
					play.GuestToLobby();
					play.Click("ModulePanelProfile/btnMenuShow");
					play.Click("ModulePanelProfile/btnRules");
					// Opening the menu and then the rules produces the rules-enter event.
					play.Until(() => log.Has("DDNA event ruleEnter "), "the rules enter event");
					play.Click("ModuleDialogRules/btnClose");
					play.Until(() => log.Has("DDNA event ruleExit {"), "the rules exit event");
					play.Click("ModuleWindowLobby/togTh");
					// The Thai language tab sends its filter name in the event data.
					Assert.True(log.Has("DDNA event languageFiltered {\"filterName\":\"thai\"}"));
				}
				var expected = new[] { "sessionAppInit", "sessionAppFirstInit", "sessionAppStart", "sessionAppFirstStart", "sessionLoginStart", "userSignupGuest", "sessionLoginEnd", "sessionLobbyStart", "sessionAppEnd", "sessionAppFirstEnd" };
				foreach (var name in expected)
				{
					// The trailing space keeps "sessionAppStart " from matching
					// "sessionAppFirstStart ".
					Assert.True(log.Has("DDNA event " + name + " "), name);
				}
			}
		}

		[Fact]
		public void ErrorsGoOutAsAppErrorsCutTo250AndAnExcludedPlayerSendsNothing()
		{
			// The server marks the new player as excluded from analytics.
			using (var play = new Play(s => s.Model.NoAnalytic = true))
			using (var log = new LogLines())
			{
				// A short run lets the modules start before the error is logged.
				play.Frames(0.2);
				Debug.LogError(new string('e', 300));
				// A 300-character error goes out as its first 250 characters followed by "...".
				Assert.True(log.Has("DDNA event sessionAppError {\"errorMessage\":\"" + new string('e', 250) + "...\""));
				Assert.True(log.Has("DDNA event sessionAppFirstError "));

				play.GuestToLobby();
				// The exclusion flag comes from the server only at login, so the error above,
				// logged before login, was still sent.
				Assert.Equal("1", play.STATE.connection.noAnalytic);
				// After login no lobby event is sent for the excluded player.
				Assert.False(log.Has("DDNA event sessionLobbyStart"));
			}
		}

		// ============================================== 57 attribution

		[Fact]
		public void AttributionSetsTheUserIdAndReportsOrganicConversionData()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				play.Frames(0.2);
				// A fresh launch reports the organic channel both to analytics and as a
				// first-login attribution event.
				Assert.True(log.Has("DDNA event appsFlyerAttribution {\"acquisitionChannel\":\"Organic\"}"));
				Assert.True(log.Has("AppsFlyer trackRichEvent af_login_first {af_client_version: 1.0.0}"));
				Assert.Equal("Organic", play.STATE.appsFlyer.conversionData.val.af_status);

				play.GuestToLobby();
				// After login the attribution user id is the backend profile id.
				Assert.Equal(play.STATE.connection.profileId, AppsFlyer.CustomerUserID);
			}
		}

		[Fact]
		public void AReturningPlayerFromACampaignReportsItsMediaSource()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				play.GuestToLobby();
				// The first server time marks the device as seen (FIRST_SESSION_TIME).
				play.Until(() => play.STATE.app.serverUnixTime.val != 0, "the server time");
				// The conversion data is static and shared, so it is saved here and restored in
				// `finally` for later tests.
				var organic = AppsFlyer.StandInConversionData;
				AppsFlyer.StandInConversionData = "{\"af_status\":\"Non-organic\",\"media_source\":\"ads\",\"adset\":\"spring\",\"adset_id\":\"7\",\"install_time\":\"2026-01-02\"}";
				try
				{
					// Restarting runs a second launch of the same device, now with campaign
					// conversion data.
					play.Restart();
					play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby");
				}
				finally
				{
					AppsFlyer.StandInConversionData = organic;
				}
				// media_source becomes acquisitionChannel, and adset_id, adset and install_time
				// become the three afAttr fields.
				Assert.True(log.Has("DDNA event appsFlyerAttribution {\"acquisitionChannel\":\"ads\",\"afAttrAdsetID\":\"7\",\"afAttrAdsetName\":\"spring\",\"afAttrInstallTime\":\"2026-01-02\"}"));
				// A returning device sends af_login rather than af_login_first.
				Assert.True(log.Has("AppsFlyer trackRichEvent af_login {"));
			}
		}

		// ============================================== 59 on-screen log, 42 developer console

		const string Console = "ModuleLogger/container/";

		// The five-finger hold opens the console once the modules have loaded.
		static void OpenConsole(Play play)
		{
			// The five-finger hold only opens the console once the modules report ready, and 0.3
			// more of time is allowed.
			play.Until(() => play.STATE._meta.isReady.val, "the modules");
			play.Frames(0.3);
			// The fingers are released in `finally`, so a failed wait does not leave them held for
			// later tests.
			UnityEngine.UI.Finger.Hold(5);
			try
			{
				play.Until(() => play.scene.Find("ModuleLogger/container") != null, "the console");
			}
			finally
			{
				UnityEngine.UI.Finger.Hold(0);
			}
			// A short step after opening lets the console lay out before its texts are read.
			play.Frames(0.05);
		}

		static string Text(Play play, string name)
		{
			// There is no null check: a missing object fails the test with an exception rather
			// than returning null.
			return play.scene.Find(name).GetComponent<UnityEngine.UI.Text>().text;
		}

		[Fact]
		public void OnScreenLogKeepsItsLastLinesFollowsTheBottomAndScrollsBack()
		{
			using (var play = new Play())
			{
				play.Frames(0.3);
				// Without the hold, no console exists.
				Assert.Null(play.scene.Find("ModuleLogger/container"));
				OpenConsole(play);

				// The 1200 lines exceed what the console keeps, so the oldest lines are dropped.
				for (var i = 0; i < 1200; i++)
				{
					Debug.Log("line " + i);
				}
				Debug.LogWarning("last\nhidden part");
				var kept = int.Parse(Text(play, Console + "txtLines"));
				// The kept count stays above 1000 and at most 1100. The exact figure depends on
				// the lines logged during startup.
				Assert.InRange(kept, 1001, 1100);
				var shown = Text(play, Console + "txtLog");
				// A multi-line warning shows only its first line, followed by "....", in orange.
				Assert.EndsWith("<color=orange>last....</color>" + Environment.NewLine, shown);
				// While new lines arrive the view follows the bottom.
				Assert.Equal("100%", Text(play, Console + "txtScroll"));

				play.scene.Find(Console + "scrollbarV").GetComponent<UnityEngine.UI.Scrollbar>().value = 0f;
				var top = Text(play, Console + "txtLog");
				Assert.DoesNotContain("line 0<", top);
				Assert.Contains("line " + (1200 - kept + 1) + "<", top.Split('\n')[0]);

				play.Click(Console + "btnClean");
				// Clean empties the shown log.
				Assert.Equal("", Text(play, Console + "txtLog"));
			}
		}

		[Fact]
		public void ALineLoggedOnAnotherThreadReachesTheConsoleOnTheMainThread()
		{
			using (var play = new Play())
			{
				OpenConsole(play);
				// The line count before the worker logs.
				var count = Text(play, Console + "txtLines");

				var worker = new Thread(() => Debug.Log("from a worker"));
				worker.Start();
				worker.Join();
				// Right after the worker ends the count is unchanged: a line from another thread
				// waits for the next frame.
				Assert.Equal(count, Text(play, Console + "txtLines"));
				play.Frames(0.05);
				// After a frame the worker's line appears as a normal, silver line.
				Assert.Contains("<color=silver>from a worker</color>", Text(play, Console + "txtLog"));
			}
		}

		[Fact]
		public void AConsoleScrolledToTheTopShowsTheTopWhenTheOldestLinesAreDropped()
		{
			using (var play = new Play())
			{
				OpenConsole(play);
				// Cleaning first means the console holds only this test's lines.
				play.Click(Console + "btnClean");

				for (var i = 0; i < 300; i++)
				{
					Debug.Log("line " + i);
				}
				// The view is held at the top after 300 lines, before the buffer overflows.
				play.scene.Find(Console + "scrollbarV").GetComponent<UnityEngine.UI.Scrollbar>().value = 0f;
				for (var i = 300; i < 1200; i++)
				{
					Debug.Log("line " + i);
				}
				// 1200 lines leave 1100 kept, so the oldest 100 are dropped.
				Assert.Equal("1100", Text(play, Console + "txtLines"));
				Assert.StartsWith("<color=silver>line 100</color>" + Environment.NewLine, Text(play, Console + "txtLog"));
			}
		}

		[Fact]
		public void DraggingAConsoleItsLinesJustFillStaysAtTheTop()
		{
			using (var play = new Play())
			{
				OpenConsole(play);
				play.Click(Console + "btnClean");
				var logger = UnityEngine.Object.FindObjectOfType<nModule.nLogger.ModuleLogger>();
				// The private capacity is read by reflection, so the test fills exactly that many
				// lines whatever its configured value.
				var maxLines = (int)typeof(nModule.nLogger.ModuleLogger).GetField("maxLines", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logger);

				for (var i = 0; i < maxLines; i++)
				{
					Debug.Log("line " + i);
				}
				var scrollbar = play.scene.Find(Console + "scrollbarV").GetComponent<UnityEngine.UI.Scrollbar>();
				scrollbar.value = 0.5f;
				// Dragging to the middle snaps back to 0 when the lines just fill the capacity.
				Assert.Equal(0f, scrollbar.value);
				Assert.StartsWith("<color=silver>line 0</color>" + Environment.NewLine, Text(play, Console + "txtLog"));
			}
		}

		static int FreePort()
		{
			// Port 0 lets the system pick a free port. Stopping the listener releases it for the
			// staging server.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void DeveloperConsoleSwitchesToTheStagingServerAndLogsInAgain()
		{
			// A second server with its log discarded stands as the staging endpoint.
			var staging = new GameServer.Server { Log = line => { } };
			staging.Start(FreePort());
			try
			{
				using (var play = new Play())
				{
					var devLog = new List<string>();
					play.server.Log = line => { lock (devLog) devLog.Add(line); };
					play.GuestToLobby();
					OpenConsole(play);
					Assert.False(play.scene.Find(Console + "btnDev").GetComponent<UnityEngine.UI.Button>().interactable);
					// The stage endpoint is pointed at the local staging server before the switch.
					UnityEngine.Object.FindObjectOfType<nModule.nBackend.ModuleBackend>().endpointStage = "127.0.0.1:" + staging.Port;

					play.Click(Console + "btnStage");
					// Switching servers closes the console and changes the backend endpoint to
					// stage.
					Assert.Null(play.scene.Find("ModuleLogger/container"));
					Assert.Equal(nState.State.Endpoint.stage, play.STATE.backend.endpoint.val);
					play.Until(() => play.scene.Find("ModuleWindowLogin/btnGuest") != null, "the login window of the staging server");
					play.Click("ModuleWindowLogin/btnGuest");
					play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby");
					// The staging server holds one player: the guest just created there.
					staging.Update(m => Assert.Single(m.Players));
					// The first server saw the old socket close.
					lock (devLog) Assert.Contains(devLog, l => l.StartsWith("ws close"));
				}
			}
			finally
			{
				staging.Stop();
			}
		}

		[Fact]
		public void ConsoleTogglesShowTheFpsAndClearTheDataOnTheNextStartOnlyWhileOn()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenConsole(play);
				play.Click(Console + "togStats");
				play.Frames(0.5);
				// Once the stats toggle is on, the FPS text shows a positive whole number.
				Assert.Matches("^FPS: [1-9][0-9]*$", Text(play, "ModuleLogger/stats/area/txtFPS"));

				// On, then off again: nothing is cleared.
				play.Click(Console + "togClearData");
				play.Click(Console + "togClearData");
				// After an on-then-off toggle the stored session survives the restart and goes
				// straight to the lobby.
				play.Restart();
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby with the stored session");

				OpenConsole(play);
				play.Click(Console + "togClearData");
				// Left on, the toggle wipes the data at restart: the terms window of a first
				// launch shows and the session id is empty.
				play.Restart();
				play.Until(() => play.scene.Find("ModuleWindowTerms/btnAccept") != null, "the terms window of a first launch");
				Assert.Equal("", play.STATE.storage.sessionID.val);
			}
		}

		// ============================================== 27 inviting Facebook friends

		static ModuleDialogFriendsItem[] Cells(Play play)
		{
			// Pooled cells that hold no friend are left out, so the result holds only cells bound
			// to a list entry.
			return UnityEngine.Object.FindObjectsOfType<ModuleDialogFriendsItem>().Where(c => c.data != null).ToArray();
		}

		/// <summary>
		/// From a first launch, signs in with Facebook and opens the friends dialog from the lobby.
		/// </summary>
		static void OpenFriends(Play play)
		{
			// Starts from a first launch: terms, Facebook login, then the lobby's friends button.
			play.Until(() => play.scene.Find("ModuleWindowTerms/btnAccept") != null, "the terms window");
			play.Click("ModuleWindowTerms/btnAccept");
			play.Until(() => play.scene.Find("ModuleWindowLogin/btnFacebook") != null, "the login window");
			play.Click("ModuleWindowLogin/btnFacebook");
			play.Until(() => play.scene.Find("ModuleWindowLobby/btnFriends") != null, "the friends button");
			play.Click("ModuleWindowLobby/btnFriends");
		}

		[Fact]
		public void AFacebookPlayerSeesFriendsWithTheirChipsAndInvitesThePickedOnes()
		{
			// Logging out first clears any sign-in left by another test.
			Facebook.Unity.FB.LogOut();
			var user = new Facebook.Unity.StandInFacebookUser("fb100", "Bob", "token-bob");
			user.Friends.Add(new Facebook.Unity.StandInFacebookPerson("fb200", "Ann"));
			user.Friends.Add(new Facebook.Unity.StandInFacebookPerson("fb300", "Cid"));
			user.InvitableFriends.Add(new Facebook.Unity.StandInFacebookPerson("fb400", "Dan"));
			user.InvitableFriends.Add(new Facebook.Unity.StandInFacebookPerson("fb500", "Eve"));
			user.InvitableFriends.Add(new Facebook.Unity.StandInFacebookPerson("fb600", "Fay"));
			Facebook.Unity.FB.StandInUser = user;
			try
			{
				// On the server, friend fb200 is a Facebook player with 777 chips, so she counts
				// as already playing.
				using (var play = new Play(s => s.Update(m =>
				{
					var ann = m.CreatePlayer("ann-device", "facebook");
					ann.FacebookId = "fb200";
					ann.Chips = 777;
				})))
				using (var log = new LogLines())
				{
					OpenFriends(play);
					// Waits for the second panel-show event, which the wait labels as the list
					// holding the friends' chips.
					play.Until(() => log.Count("DDNA event facebookFriendPanelShow") == 2, "the list with the friends' chips");

					var cells = Cells(play);
					// Friends already playing stand first, by chips, and cannot be picked; the rest start picked.
					Assert.Equal(new[] { "Cid", "Ann", "Dan", "Eve", "Fay" }, cells.Select(c => c.data.Name).ToArray());
					Assert.Equal(new[] { false, false, true, true, true }, cells.Select(c => c.tog.isOn).ToArray());
					// The chips shown come from the server's player record.
					Assert.Equal(777, cells[1].data.Purse.chips);
					Assert.False(cells[1].tog.interactable);

					// A fast fling back up the list is not yet near a stop.
					var pool = play.scene.Find("ModuleDialogFriends").GetComponent<nModule.nView.ModuleDialogFriends>().scrollPool;
					var nearStops = 0;
					pool.OnScrollNearStop += () => nearStops++;
					// A fast upward velocity at drag end should not count as near a stop.
					pool.scroll.velocity = new Vector2(0, -800);
					((UnityEngine.EventSystems.IEndDragHandler)pool).OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null));
					play.Frames(0.1);
					Assert.Equal(0, nearStops);
					// With the velocity at zero, the next frames raise exactly one near-stop
					// event.
					pool.scroll.velocity = Vector2.zero;
					play.Frames(0.1);
					Assert.Equal(1, nearStops);

					// Unpicks the fourth cell, so the all-toggle turns off because not every
					// friend is picked.
					Assert.True(UnityEngine.UI.Finger.Click(cells[3].gameObject));
					Assert.False(play.scene.Find("ModuleDialogFriends/togAll").GetComponent<UnityEngine.UI.Toggle>().isOn);
					play.Click("ModuleDialogFriends/btnInvite");
					play.Until(() => log.Has("FB AppRequest: {\"request\":"), "the app request");
					// Only the invitable friends still picked are sent; the unpicked one is left
					// out.
					Assert.True(log.Has("\"to\":[\"fb400\",\"fb600\"]}"));

					// A second on the panel keeps the reported time from being zero.
					play.Frames(1);
					play.Click("ModuleDialogFriends/btnClose");
					play.Until(() => log.Has("DDNA event facebookFriendPanelHide"), "the panel closed");
					Assert.False(log.Has("\"totalSeconds\":0}"));
					// The invite is also reported for attribution with the count of invited
					// friends, 2.
					Assert.True(log.Has("AppsFlyer trackRichEvent af_invite_friend {af_client_version: 1.0.0, backendUserId: " + play.STATE.connection.profileId + ", af_invited_friends: 2"));
				}
			}
			finally
			{
				Facebook.Unity.FB.StandInUser = null;
				Facebook.Unity.FB.LogOut();
			}
		}

		[Fact]
		public void AFailedFriendsRequestIsOnlyLoggedAndTheListKeepsLoading()
		{
			Facebook.Unity.FB.LogOut();
			Facebook.Unity.FB.StandInUser = new Facebook.Unity.StandInFacebookUser("fb100", "Bob", "token-bob");
			try
			{
				using (var play = new Play())
				using (var log = new LogLines())
				{
					// The graph stops answering for this user once signed in.
					play.STATE.connection.authOk.Watch(() => Facebook.Unity.FB.StandInUser = null);
					OpenFriends(play);
					play.Until(() => log.Has("Failed to get a list of friends. Error=Not logged in"), "the failed request");
					play.Frames(0.2);
					// After the failure the loading animation stays, the all-toggle is disabled
					// and no cells are bound.
					Assert.NotNull(play.scene.Find("ModuleDialogFriends/animLoading"));
					Assert.False(play.scene.Find("ModuleDialogFriends/togAll").GetComponent<UnityEngine.UI.Toggle>().interactable);
					Assert.Empty(Cells(play));
				}
			}
			finally
			{
				Facebook.Unity.FB.StandInUser = null;
				Facebook.Unity.FB.LogOut();
			}
		}

		/// <summary>
		/// Signs in as a Facebook user with the given friends (none of them playing) and invitable
		/// friends, opens the friends dialog and runs the check once the list shows.
		/// </summary>
		static void WithFriends(string[] friends, string[] invitable, Action<Play> check)
		{
			Facebook.Unity.FB.LogOut();
			var user = new Facebook.Unity.StandInFacebookUser("fb100", "Bob", "token-bob");
			// Friend ids are "fb-" plus the name, and none of them has a player on the server.
			foreach (var name in friends) user.Friends.Add(new Facebook.Unity.StandInFacebookPerson("fb-" + name, name));
			foreach (var name in invitable) user.InvitableFriends.Add(new Facebook.Unity.StandInFacebookPerson("fb-" + name, name));
			Facebook.Unity.FB.StandInUser = user;
			try
			{
				using (var play = new Play())
				using (var log = new LogLines())
				{
					OpenFriends(play);
					play.Until(() => log.Has("DDNA event facebookFriendPanelShow"), "the list");
					// The extra half second lets the list lay out its cells before the check runs.
					play.Frames(0.5);
					check(play);
				}
			}
			finally
			{
				Facebook.Unity.FB.StandInUser = null;
				Facebook.Unity.FB.LogOut();
			}
		}

		static string[] Names(int count)
		{
			// Names(3) gives P1, P2 and P3.
			return Enumerable.Range(1, count).Select(i => "P" + i).ToArray();
		}

		[Fact]
		public void ASingleFriendAndAnEvenNumberOfFriendsAllShow()
		{
			// One invitable friend alone gives one cell, and an even count of four gives four
			// cells.
			WithFriends(new string[0], new[] { "Dan" }, play => Assert.Equal(new[] { "Dan" }, Cells(play).Select(c => c.data.Name).ToArray()));
			WithFriends(new[] { "Ann", "Cid" }, new[] { "Dan", "Eve" }, play => Assert.Equal(4, Cells(play).Length));
		}

		[Fact]
		public void SeventeenFriendsWithTheSameChipsAllShow()
		{
			WithFriends(Names(17), new[] { "Dan" }, play =>
			{
				// Seventeen friends with equal chips plus one invitable friend must give 18 bound
				// cells, with none lost to the tie.
				Assert.Equal(18, Cells(play).Length);
				Assert.True(play.scene.Find("ModuleDialogFriends/togAll").GetComponent<UnityEngine.UI.Toggle>().interactable);
			});
		}

		[Fact]
		public void AScrolledListShowsItsLastPairAndARecycledCellReportsAPickOnce()
		{
			WithFriends(new string[0], Names(30), play =>
			{
				var pool = play.scene.Find("ModuleDialogFriends").GetComponent<nModule.nView.ModuleDialogFriends>().scrollPool;
				// two rows scrolled past: their cells now hold P21 to P24
				pool.content.anchoredPosition = new Vector2(0, 250);
				play.Frames(0.2);
				var cell = Cells(play).First(c => c.data.Name == "P21");
				var picks = 0;
				cell.OnToggle += on => picks++;
				// One click on a recycled cell raises its toggle event exactly once.
				Assert.True(UnityEngine.UI.Finger.Click(cell.gameObject));
				Assert.Equal(1, picks);
				Assert.False(play.scene.Find("ModuleDialogFriends/togAll").GetComponent<UnityEngine.UI.Toggle>().isOn);

				// Scrolling far down must bind the last pair, P29 and P30.
				pool.content.anchoredPosition = new Vector2(0, 1400);
				play.Frames(0.2);
				Assert.Contains("P29", Cells(play).Select(c => c.data.Name));
				Assert.Contains("P30", Cells(play).Select(c => c.data.Name));
			});
		}

		// ============================================== 58 app focus and quit

		static void EnterAnnasRoom(Play play, LogLines log)
		{
			play.GuestToLobby();
			play.Until(() => play.scene.Find("RoomAnna/btnEnter") != null, "Anna's tile");
			play.Click("RoomAnna/btnEnter");
			// The stream start is seen through its log line, and the seat through the room stats.
			play.Until(() => log.Has("UMP: play"), "the stream");
			play.Until(() => nModule.Game.Stats.RoomBaccarat != null && nModule.Game.Stats.RoomBaccarat.IsPlayerSitDown, "the player seated");
		}

		static void SwitchAway(bool away)
		{
			// Focus changes before pause, matching the order the engine reports leaving and
			// returning.
			Host.ApplicationFocus(!away);
			Host.ApplicationPause(away);
		}

		[Fact]
		public void LeavingTheAppStandsThePlayerUpAndStopsTheStreamAndComingBackUndoesBoth()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				EnterAnnasRoom(play, log);

				SwitchAway(true);
				play.Frames(0.1);
				// Going away marks the app inactive, hides the baccarat panel, stands the player
				// up and stops the stream.
				Assert.False(play.STATE.app.active.val);
				Assert.False(play.STATE.VIEW.PANEL.baccarat.visible.val);
				Assert.False(nModule.Game.Stats.RoomBaccarat.IsPlayerSitDown);
				Assert.True(log.Has("UMP: stop"));

				SwitchAway(false);
				play.Until(() => nModule.Game.Stats.RoomBaccarat.IsPlayerSitDown, "the player seated again");
				Assert.True(play.STATE.VIEW.PANEL.baccarat.visible.val);
				// Coming back seats the player again and restarts the stream, giving a second play
				// line.
				Assert.Equal(2, log.Count("UMP: play"));
			}
		}

		[Fact]
		public void APlayerWhoStoodUpStaysStandingAfterComingBack()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				EnterAnnasRoom(play, log);
				play.Click("ModulePanelProfile/btnStandUp");
				play.Until(() => !nModule.Game.Stats.RoomBaccarat.IsPlayerSitDown, "the player standing");

				SwitchAway(true);
				play.Frames(0.1);
				SwitchAway(false);
				// 0.6 of time gives a reseat the chance to happen before the check that it did
				// not.
				play.Frames(0.6);
				Assert.False(nModule.Game.Stats.RoomBaccarat.IsPlayerSitDown);
				Assert.False(play.STATE.VIEW.PANEL.baccarat.visible.val);
			}
		}

		[Fact]
		public void RoomStatsClearedByANewLoginNoLongerFollowTheApp()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				EnterAnnasRoom(play, log);
				// what a login's clean-up does with the stats of a room still open
				nModule.Game.Stats.CleanUp();
				Assert.Null(nModule.Game.Stats.RoomBaccarat);

				SwitchAway(true);
				play.Frames(0.1);
				// With the stats cleared, going away no longer hides the panel.
				Assert.True(play.STATE.VIEW.PANEL.baccarat.visible.val);
			}
		}

		[Fact]
		public void QuittingClosesTheSocketAndTheStream()
		{
			using (var play = new Play())
			using (var log = new LogLines())
			{
				var serverLog = new List<string>();
				play.server.Log = line => { lock (serverLog) serverLog.Add(line); };
				EnterAnnasRoom(play, log);

				Host.ApplicationQuit();
				// The stream stop and the session-end event are logged during the quit call
				// itself.
				Assert.True(log.Has("UMP: stop"));
				Assert.True(log.Has("DDNA event sessionAppEnd "));
				// The server logs the socket close on its own thread, so this polls real time for
				// up to 5 seconds without stepping frames.
				var watch = System.Diagnostics.Stopwatch.StartNew();
				while (watch.Elapsed.TotalSeconds < 5 && !serverLog.ToArray().Any(l => l.StartsWith("ws close")))
				{
					Thread.Sleep(20);
				}
				Assert.Contains(serverLog.ToArray(), l => l.StartsWith("ws close"));
			}
		}
	}
}
