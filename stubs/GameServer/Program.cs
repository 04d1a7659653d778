// Stand-in for the game server: a WebSocket + HTTP server on 127.0.0.1:<port> (default 8090) that answers the client's protocol from an in-memory model.
using System;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = Server.DefaultPort;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer.exe [port]   (default " + Server.DefaultPort + ")");
				return 2;
			}
			var server = new Server();
			server.Start(port);
			Console.WriteLine("GameServer listening on ws://127.0.0.1:" + port + "/ and http://127.0.0.1:" + port + "/");
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}

	/// <summary>Round timing in seconds; tests may shorten it before Start.</summary>
	public class Timing
	{
		public double FirstStart = 1;
		public double StartToBet = 1;
		public double BetSeconds = 15;
		public double AfterStop = 1.5;
		public double CardInterval = 1;
		public double ResultToBetResult = 1;
		public double ResultToEnd = 2;
		public double EndToNextStart = 10;
	}

	/// <summary>The server: start it with Start(port) (in-process for tests, or from Main).</summary>
	public class Server
	{
		public const int DefaultPort = 8090;

		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAADElEQVR4nGNgoBwAAABEAAHX40j9AAAAAElFTkSuQmCC");

		public Model Model { get; private set; }
		public Timing Timing { get; private set; }
		public int Port { get; private set; }
		/// <summary>Each received and sent cmd, one line each, goes here (stdout by default).</summary>
		public Action<string> Log = Console.WriteLine;
		/// <summary>While set, the server sends nothing (no replies, pongs or pushes), as a stalled link would (tests).</summary>
		public bool Silent;

		internal Handlers Handlers;
		internal Dealing Dealing;
		HttpServer http;
		Timer timer;

		public Server()
		{
			Model = new Model();
			Timing = new Timing();
			Handlers = new Handlers(this);
			Dealing = new Dealing(this);
		}

		public void Start(int port)
		{
			Port = port;
			Model.BaseUrl = "http://127.0.0.1:" + port;
			http = new HttpServer(IPAddress.Loopback, port);
			http.Log.Level = LogLevel.Fatal;
			http.OnGet += OnGet;
			http.OnPost += OnPost;
			http.AddWebSocketService<Connection>("/", c => c.Server = this);
			http.Start();
			timer = new Timer(_ => Tick(), null, 100, 100);
		}

		public void Stop()
		{
			if (timer != null)	timer.Dispose();
			timer = null;
			if (http != null && http.IsListening)	http.Stop();
			http = null;
		}

		/// <summary>Sends one message to a player if online. Returns false if the player has no live socket.</summary>
		public bool Push(string playerId, string cmd, object payload)
		{
			lock (Model)
			{
				var p = Model.FindPlayer(playerId);
				if (p == null || p.Conn == null)	return false;
				Send(p.Conn, cmd, payload, null);
				return true;
			}
		}

		/// <summary>Sends several messages to a player in one frame: a JSON array of message strings.</summary>
		public bool PushBatch(string playerId, params (string cmd, object payload)[] messages)
		{
			lock (Model)
			{
				var p = Model.FindPlayer(playerId);
				if (p == null || p.Conn == null)	return false;
				var batch = new JArray();
				foreach (var m in messages)	batch.Add(Message(m.cmd, m.payload, null).ToString(Formatting.None));
				Log("-> " + p.Id + " batch of " + messages.Length);
				if (!Silent)	p.Conn.SendText(batch.ToString(Formatting.None));
				return true;
			}
		}

		/// <summary>Runs an action on the model under its lock (for tests that change the model).</summary>
		public void Update(Action<Model> change)
		{
			lock (Model)	change(Model);
		}

		/// <summary>Adds chips/diamonds to a player's purse as a server-side change and pushes Player.balanceUpdated.</summary>
		public void AdjustBalance(string playerId, long chips, long diamonds)
		{
			lock (Model)	Handlers.AdjustBalance(Model.FindPlayer(playerId), chips, diamonds);
		}

		/// <summary>Ends a raffle now: draws a winner and pushes the results.</summary>
		public void DrawRaffle(string raffleId)
		{
			lock (Model)	Handlers.DrawRaffle(Model.FindRaffle(raffleId));
		}

		/// <summary>Takes a raffle off sale: removes it and tells the Lucky Starz room.</summary>
		public void RemoveRaffle(string raffleId)
		{
			lock (Model)	Handlers.RemoveRaffle(Model.FindRaffle(raffleId));
		}

		void Tick()
		{
			try
			{
				lock (Model)
				{
					Dealing.Tick();
					Handlers.Tick();
				}
			}
			catch (Exception e)
			{
				Log("tick error: " + e);
			}
		}

		internal void Send(Connection c, string cmd, object payload, string requestId)
		{
			var o = Message(cmd, payload, requestId);
			string who = c.Player != null ? c.Player.Id : c.ID.Substring(0, 6);
			if (Silent)
			{
				Log("-> (silent) " + who + " " + cmd);
				return;
			}
			Log("-> " + who + " " + cmd);
			c.SendText(o.ToString(Formatting.None));
		}

		static JObject Message(string cmd, object payload, string requestId)
		{
			var o = new JObject();
			o["cmd"] = cmd;
			if (!string.IsNullOrEmpty(requestId))	o["requestId"] = requestId;
			if (payload != null)
			{
				var body = payload as JObject ?? JObject.FromObject(payload);
				foreach (var prop in body.Properties())	o[prop.Name] = prop.Value;
			}
			return o;
		}

		internal void Received(Connection c, string text)
		{
			lock (Model)	Handlers.Handle(c, text);
		}

		internal void Closed(Connection c)
		{
			lock (Model)	Handlers.Disconnected(c);
		}

		void OnGet(object sender, HttpRequestEventArgs e)
		{
			string path = e.Request.Url.AbsolutePath;
			Log("GET " + path);
			if (path.StartsWith("/img/") || path.StartsWith("/stream/"))
			{
				e.Response.ContentType = "image/png";
				e.Response.ContentLength64 = BlankPng.Length;
				e.Response.OutputStream.Write(BlankPng, 0, BlankPng.Length);
			}
			else
			{
				e.Response.StatusCode = 404;
			}
			e.Response.Close();
		}

		void OnPost(object sender, HttpRequestEventArgs e)
		{
			string path = e.Request.Url.AbsolutePath;
			string body;
			using (var r = new StreamReader(e.Request.InputStream))	body = r.ReadToEnd();
			if (path.EndsWith("/user-abuse-reports/report-new"))
			{
				Log("POST " + path + " abuse report " + body);
				byte[] ok = System.Text.Encoding.UTF8.GetBytes("{\"ok\":true}");
				e.Response.ContentType = "application/json";
				e.Response.ContentLength64 = ok.Length;
				e.Response.OutputStream.Write(ok, 0, ok.Length);
			}
			else
			{
				Log("POST " + path + " (unknown)");
				e.Response.StatusCode = 404;
			}
			e.Response.Close();
		}
	}

	/// <summary>One client socket.</summary>
	public class Connection : WebSocketBehavior
	{
		internal Server Server;
		public Player Player;
		public string SessionId;
		public string DeviceId;
		public bool Open;

		protected override void OnOpen()
		{
			Open = true;
			Server.Log("ws open " + ID.Substring(0, 6));
		}

		protected override void OnMessage(MessageEventArgs e)
		{
			if (!e.IsText)	return;
			Server.Received(this, e.Data);
		}

		protected override void OnClose(CloseEventArgs e)
		{
			Open = false;
			Server.Log("ws close " + ID.Substring(0, 6));
			Server.Closed(this);
		}

		protected override void OnError(WebSocketSharp.ErrorEventArgs e)
		{
			Server.Log("ws error " + e.Message);
		}

		internal void SendText(string text)
		{
			if (!Open)	return;
			try
			{
				Send(text);
			}
			catch (Exception ex)
			{
				Server.Log("send failed: " + ex.Message);
			}
		}
	}
}
