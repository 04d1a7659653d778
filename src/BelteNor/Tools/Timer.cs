using System;

namespace BelteNor.Tools
{
	/// <summary>
	/// Counts up from a moment on the frame loop. onUpdate gets the time elapsed since from, in
	/// whole seconds, once at the start and again each time that number changes, until Stop.
	/// </summary>
	public class Timer
	{
		private readonly DateTime from;
		private readonly Action<TimeSpan> onUpdate;
		private long lastSeconds = long.MinValue;
		private bool stopped;

		public Timer(DateTime from, Action<TimeSpan> onUpdate)
		{
			this.from = from;
			this.onUpdate = onUpdate;
			Publish();
			Runner.Instance.Add(Tick);
		}

		public void Stop()
		{
			stopped = true;
		}

		private bool Tick()
		{
			if (stopped)
			{
				return false;
			}

			Publish();
			return true;
		}

		private void Publish()
		{
			var seconds = (long)Math.Floor((DateTime.Now - from).TotalSeconds);
			if (seconds != lastSeconds)
			{
				lastSeconds = seconds;
				if (onUpdate != null)
				{
					onUpdate(TimeSpan.FromSeconds(seconds));
				}
			}
		}
	}
}
