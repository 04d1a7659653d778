using DeltaDNA;

namespace nModule.nDeltaDna
{
	/// <summary>
	/// Optional parameters: each adds its parameter only when there is a value, and returns the
	/// event so calls chain with AddParam.
	/// </summary>
	public static class GameEventExtensions
	{
		/// <summary>
		/// Leaves out null and empty strings.
		/// </summary>
		public static GameEvent AddNotEmptyString(this GameEvent gameEvent, string key, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				gameEvent.AddParam(key, value);
			}

			return gameEvent;
		}

		/// <summary>
		/// Leaves out 0.
		/// </summary>
		public static GameEvent AddNotEmptyInt(this GameEvent gameEvent, string key, int value)
		{
			if (value != 0)
			{
				gameEvent.AddParam(key, value);
			}

			return gameEvent;
		}
	}
}
