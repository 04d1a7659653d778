/*
 * Observable value. Setting val notifies only when the value differs; SetByForce always notifies,
 * in order: permanent watchers, one-time watchers, then until-watchers, each removed once it
 * returns true. Collection notices come separately through OnCollection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace nState
{
	public class Prop<T>
	{
		public delegate void Changed(T value);

		public delegate bool ChangedUntil(T value);

		/// <summary>
		/// Receives the PropItemAction notices that a PropListOfProps sends when this Prop is
		/// added, moved or about to be removed.
		/// </summary>
		public delegate void ChangedInCollection(PropItemAction action);

		private Changed dChanged;
		private Changed dChangedOneTime;
		private List<ChangedUntil> dChangeUntil;
		private ChangedInCollection dChangedInCollection;

		private T _val;

		public Prop(T value)
		{
			_val = value;
		}

		public T val
		{
			get { return _val; }
			set
			{
				// Null to null notifies nothing; otherwise Equals decides, so a reference type
				// without an override notifies for every new instance.
				if (_val == null)
				{
					if (value != null)
					{
						SetByForce(value);
					}
				}
				else if (!_val.Equals(value))
				{
					SetByForce(value);
				}
			}
		}

		public static implicit operator Prop<T>(T value)
		{
			return new Prop<T>(value);
		}

		/// <summary>
		/// State.Empty gives a Prop holding default(T), e.g. 0 or null.
		/// </summary>
		public static implicit operator Prop<T>(State.Empty value)
		{
			return new Prop<T>(default(T));
		}

		public void SetByForce(T value)
		{
			_val = value;
			if (dChanged != null)
			{
				dChanged(_val);
			}

			if (dChangedOneTime != null)
			{
				// Cleared before the watchers run, so one that subscribes again while running waits
				// for the next change.
				Changed oneTime = dChangedOneTime;
				dChangedOneTime = null;
				oneTime(_val);
			}

			if (dChangeUntil != null)
			{
				// i tracks the remaining count; a removed watcher steps both back so the one
				// sliding into slot j is not skipped. With [a, b, c] and b returning true, c is
				// called next at index 1. Watchers added during the loop wait for the next change.
				for (int i = dChangeUntil.Count, j = 0; j < i; j++)
				{
					ChangedUntil del = dChangeUntil[j];
					bool catched = del(_val);
					if (catched)
					{
						StopWatchUntil(del);
						i--;
						j--;
					}
				}
			}
		}

		public void OnCollection(PropItemAction action)
		{
			if (dChangedInCollection != null)
			{
				dChangedInCollection(action);
			}
		}

		public void Watch(Changed changed)
		{
			dChanged += changed;
		}

		public void Watch(bool init, Changed changed)
		{
			Watch(changed);
			if (init)
			{
				// Only this watcher gets the current value at once; other watchers are not
				// notified.
				changed(val);
			}
		}

		public void StopWatch(Changed changed)
		{
			dChanged -= changed;
		}

		public void WatchOneTime(Changed changed)
		{
			dChangedOneTime += changed;
		}

		public void WatchOneTime(bool init, Changed changed)
		{
			WatchOneTime(changed);
			if (init)
			{
				changed(val);
			}
		}

		public void StopWatchOneTime(Changed changed)
		{
			dChangedOneTime -= changed;
		}

		public void WatchInCollection(ChangedInCollection changed)
		{
			dChangedInCollection += changed;
		}

		public void StopWatchInCollection(ChangedInCollection changed)
		{
			dChangedInCollection -= changed;
		}

		public void WatchUntil(ChangedUntil changed)
		{
			if (dChangeUntil == null)
			{
				dChangeUntil = new List<ChangedUntil>();
			}

			dChangeUntil.Add(changed);
		}

		public void WatchUntil(bool init, ChangedUntil changed)
		{
			if (init)
			{
				// A watcher already satisfied by the current value is never added.
				if (changed(val))
				{
					return;
				}
			}

			WatchUntil(changed);
		}

		public void StopWatchUntil(ChangedUntil changed)
		{
			if (dChangeUntil != null && dChangeUntil.Contains(changed))
			{
				dChangeUntil.Remove(changed);
				if (dChangeUntil.Count == 0)
				{
					dChangeUntil = null;
				}
			}
			else
			{
				Debug.LogWarning("StopWatchUntil: cant find delegate");
			}
		}

		public override string ToString()
		{
			return $"[PROP: {typeof(T)} = {val}]";
		}
	}
}
