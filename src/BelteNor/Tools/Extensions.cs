using System;

namespace BelteNor.Tools
{
	/// <summary>
	/// Clock-style formatting of time spans; negative spans show as zero.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// "mm:ss", minutes not capped at 59: 1 h 2 min 5 s gives "62:05".
		/// </summary>
		public static string ToMinuteSecond(this TimeSpan span)
		{
			if (span < TimeSpan.Zero)
			{
				span = TimeSpan.Zero;
			}

			return string.Format("{0:00}:{1:00}", (long)span.TotalMinutes, span.Seconds);
		}

		/// <summary>
		/// "hh:mm:ss", hours not capped at 23: 1 day 2 h gives "26:00:00".
		/// </summary>
		public static string ToHourMinuteSecond(this TimeSpan span)
		{
			if (span < TimeSpan.Zero)
			{
				span = TimeSpan.Zero;
			}

			return string.Format("{0:00}:{1:00}:{2:00}", (long)span.TotalHours, span.Minutes, span.Seconds);
		}
	}
}
