using System;

namespace BelteNor.Tools
{
	/// <summary>
	/// Counts down to zero on the frame loop. onUpdate gets the time left, rounded up to whole
	/// seconds, once at the start and again each time that number changes; at the end it gets zero
	/// and then onFinish runs. A zero or negative duration finishes on the next frame.
	/// </summary>
	public class Countdown
	{
		private readonly DateTime end;
		private readonly Action<TimeSpan> onUpdate;
		private readonly Action onFinish;
		private long lastSeconds = -1;
		private bool stopped;

		public Countdown(TimeSpan duration, Action<TimeSpan> onUpdate, Action onFinish = null)
		{
			end = DateTime.Now + duration;
			this.onUpdate = onUpdate;
			this.onFinish = onFinish;

			// The first value is shown at once; finishing waits for the frame loop, so the caller
			// has stored this object before onFinish can run.
			if (duration > TimeSpan.Zero)
			{
				Publish(duration);
			}

			Runner.Instance.Add(Tick);
		}

		/// <summary>
		/// Stops without calling onFinish.
		/// </summary>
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

			var left = end - DateTime.Now;
			if (left <= TimeSpan.Zero)
			{
				stopped = true;
				if (onUpdate != null)
				{
					onUpdate(TimeSpan.Zero);
				}

				if (onFinish != null)
				{
					onFinish();
				}

				return false;
			}

			Publish(left);
			return true;
		}

		private void Publish(TimeSpan left)
		{
			var seconds = (long)Math.Ceiling(left.TotalSeconds);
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
