using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// One run of the game as a player has it: the server stand-in in-process on a free port, a
	/// fresh device (empty data folder), and the example's scene on the engine stand-in.
	/// </summary>
	public sealed class Play : IDisposable
	{
		public readonly GameServer.Server server = new GameServer.Server();
		public Scene scene;
		readonly int port;
		public readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		public nState.State STATE { get { return scene.STATE; } }

		public Play(Action<GameServer.Server> setup = null)
		{
			server.Log = line => { };
			if (Environment.GetEnvironmentVariable("PLAY_LOG") != null) Console.SetOut(new StreamWriter(Environment.GetEnvironmentVariable("PLAY_LOG")) { AutoFlush = true });
			setup?.Invoke(server);
			port = FreePort();
			server.Start(port);
			Directory.CreateDirectory(dataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Start();
		}

		void Start()
		{
			Host.Reset();
			ResetStatics();
			scene = Scene.Build(new Settings { port = port, dataDir = Settings.FindData() });
		}

		/// <summary>
		/// The player closes the app and opens it again on the same device.
		/// </summary>
		public void Restart()
		{
			Host.ApplicationQuit();
			Start();
		}

		/// <summary>
		/// Runs frames until done holds; fails after the given seconds.
		/// </summary>
		public void Until(Func<bool> done, string what, double seconds = 15)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
				Host.Frame();
				Thread.Sleep(5);
			}
		}

		public void Frames(double seconds)
		{
			var watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < seconds)
			{
				Host.Frame();
				Thread.Sleep(5);
			}
		}

		public void Click(string name)
		{
			Assert.True(UnityEngine.UI.Finger.Click(scene.Find(name)), "nothing took a click on " + name);
		}

		public void Type(string name, string text)
		{
			Assert.True(UnityEngine.UI.Finger.Type(scene.Find(name), text), "no input field " + name);
		}

		/// <summary>
		/// A new player on the server sends the player with the given id a rose; n tells the senders apart.
		/// </summary>
		public void RoseFromAnother(string to, int n)
		{
			object profile = null, gift = null;
			server.Update(m =>
			{
				profile = m.Profile(m.CreatePlayer("other-device-" + n, "guest"));
				gift = m.GiftJson(new GameServer.GiftRecord { Id = "rose", Count = 1, Diamonds = 1 });
			});
			server.Push(to, "Gift.sent", new { player = profile, gift = gift });
		}

		/// <summary>
		/// From a first launch: accepts the terms and logs in as a guest, up to the lobby.
		/// </summary>
		public void GuestToLobby()
		{
			Until(() => scene.Find("ModuleWindowTerms/btnAccept") != null, "the terms window");
			Click("ModuleWindowTerms/btnAccept");
			Until(() => scene.Find("ModuleWindowLogin/btnGuest") != null, "the login window");
			Click("ModuleWindowLogin/btnGuest");
			// The lobby shows at authOk; the player's state arrives just after it.
			Until(() => STATE.VIEW.scene.val == nState.State.Scene.lobby && !string.IsNullOrEmpty(STATE.CONT.profile.person.Name), "the lobby");
		}

		/// <summary>
		/// The popups keep their queues and cached views in statics, ServerApi its pending
		/// requests and event handlers, and CrutchGifts its gift pictures and running downloads
		/// (a game that ends mid-download leaves them unloaded for good); every game run in Unity
		/// starts them empty. One test process runs many games, so each starts them empty again.
		/// </summary>
		static void ResetStatics()
		{
			var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
			((System.Collections.IDictionary)typeof(Server.ServerApi).GetField("mRequests", flags).GetValue(null)).Clear();
			((System.Collections.IDictionary)typeof(Server.ServerApi).GetField("mEvents", flags).GetValue(null)).Clear();
			((System.Collections.IDictionary)typeof(nModule.nView.nPopups.ModulePopups).GetField("mQueue", flags).GetValue(null)).Clear();
			((System.Collections.IDictionary)typeof(nModule.nView.nPopups.Queue).GetField("mCache", flags).GetValue(null)).Clear();
			var stack = typeof(nModule.nView.nPopups.QueueStack).GetField("mStack", flags);
			stack.SetValue(null, System.Activator.CreateInstance(stack.FieldType));
			CrutchGifts.views.Clear();
			typeof(CrutchGifts).GetField("currentReq", flags).SetValue(null, 0);
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			Host.ApplicationQuit();
			Host.Reset();
			server.Stop();
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
