using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Runs the scene's frame loop and reads the player's commands from standard input:
	/// click NAME, type NAME TEXT, show, hold FINGERS, pause, resume, quit (or the end of input). NAME is an object's name or the end of its path
	/// (e.g. ModuleWindowLogin/btnGuest).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var settings = Settings.From(args);
			var scene = Scene.Build(settings);

			var commands = new ConcurrentQueue<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					commands.Enqueue(line);
				}
				// The end of input ends the program, as quit does.
				commands.Enqueue("quit");
			}) { IsBackground = true };
			reader.Start();

			while (true)
			{
				string line;
				while (commands.TryDequeue(out line))
				{
					if (!scene.Command(line))
					{
						var backend = scene.STATE.backend;
						var connected = backend.phase.val == nState.State.SocketPhase.CONNECTED;
						backend.closeReason = null;
						Host.ApplicationQuit();
						// The socket closes on its own thread while no frame runs (as in Unity after a
						// quit): its close handler sets closeReason; two seconds at most.
						var closing = System.Diagnostics.Stopwatch.StartNew();
						while (connected && backend.closeReason == null && closing.Elapsed.TotalSeconds < 2)
						{
							Thread.Sleep(15);
						}
						return 0;
					}
				}
				Host.Frame();
				Thread.Sleep(15);
			}
		}
	}
}
