using DeltaDNA;
using UnityEngine;

namespace nModule.nDeltaDna
{
	/// <summary>
	/// Base of the analytics event helpers. Send records an event with the DeltaDNA SDK, unless the
	/// server marked this player as excluded from analytics at login.
	/// </summary>
	public class DnaEvent
	{
		/// <summary>
		/// Static, so the static helpers (DnaEventRaffle) send the same way. Takes GameEvent and
		/// Transaction alike.
		/// </summary>
		protected static void Send<T>(T gameEvent) where T : GameEvent<T>
		{
			var STATE = Game.STATE;
			var trace = STATE != null && STATE.deltaDna.trace;

			// connection.noAnalytic is "1" when the login answer excluded the player.
			if (STATE != null && STATE.connection.noAnalytic == "1")
			{
				if (trace)
				{
					Debug.Log("[DeltaDNA] skipped (no analytic): " + gameEvent.Name);
				}

				return;
			}

			if (trace)
			{
				Debug.Log("[DeltaDNA] send: " + gameEvent.Name);
			}

			DDNA.Instance.RecordEvent(gameEvent);
		}
	}
}
