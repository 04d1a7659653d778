/*
 * A parameterless event: Trigger calls persistent watchers first, then the one-time watchers,
 * which are dropped once run. Watch and StopWatch manage persistent watchers, WatchOneTime and
 * StopWatchOneTime the one-time ones.
 */
using UnityEngine;

namespace nState {
	public class PropTrig {
		public delegate void Changed ();
		Changed dChanged;
		Changed dChangedOneTime;

		public PropTrig () {}


		#region IMPLICIT
		public static implicit operator PropTrig ( State.Empty value ) {
			return new PropTrig();
		}
		#endregion


		#region Change methods
		public void Watch ( Changed changed ) {
			dChanged += changed;
		}

		public void StopWatch ( Changed changed  ) {
			dChanged -= changed;
		}

		public void WatchOneTime ( Changed changed  ) {
			dChangedOneTime += changed;
		}

		public void StopWatchOneTime ( Changed changed ) {
			dChangedOneTime -= changed;
		}

		public void Trigger ( ) {
			// Null checks are needed because both delegates start unassigned and become null again
			// when all watchers are removed.
			if (dChanged != null) dChanged();
			if (dChangedOneTime != null) {
				// Cleared before the watchers run, so one added during this call waits for the
				// next trigger.
				Changed oneTime = dChangedOneTime;
				dChangedOneTime = null;
				oneTime();
			}
		}
		#endregion
	}
}
