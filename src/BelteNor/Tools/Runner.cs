using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelteNor.Tools
{
	/// <summary>
	/// Hidden scene object that drives the tools on the engine's frame loop: Timer and Countdown
	/// tick in its Update, SpriteLoader runs its downloads as its coroutines. Created on first use
	/// and kept across scene loads.
	/// </summary>
	internal class Runner : MonoBehaviour
	{
		private static Runner instance;

		/// <summary>
		/// Each tick returns false when it is done and should be dropped.
		/// </summary>
		private readonly List<Func<bool>> ticks = new List<Func<bool>>();

		public static Runner Instance
		{
			get
			{
				// Compares with the engine's null, so a destroyed runner is created again.
				if (instance == null)
				{
					var go = new GameObject("BelteNor.Tools.Runner");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<Runner>();
				}

				return instance;
			}
		}

		public void Add(Func<bool> tick)
		{
			ticks.Add(tick);
		}

		private void Update()
		{
			// A tick may add new ticks (a finished countdown starting another), so it runs over a
			// copy.
			var current = ticks.ToArray();
			foreach (var tick in current)
			{
				bool keep;
				try
				{
					keep = tick();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					keep = false;
				}

				if (!keep)
				{
					ticks.Remove(tick);
				}
			}
		}
	}
}
