// Stand-in for UnityEngine.Events (engine UI events): UnityAction delegates and UnityEvent with script-added listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	/// <summary>
	/// Holds the listeners of an event. Invoke calls a snapshot of them, so a listener may add or
	/// remove listeners while it runs; the change takes effect from the next Invoke.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		// Listeners added by script are not serialized: a copied object starts without them.
		[NonSerialized]
		List<Delegate> listeners;

		List<Delegate> Listeners
		{
			get { return listeners ?? (listeners = new List<Delegate>()); }
		}

		protected void AddDelegate(Delegate d)
		{
			if (d != null)
			{
				Listeners.Add(d);
			}
		}

		protected void RemoveDelegate(Delegate d)
		{
			// Removes every registration equal to d (same method and target), as the engine does.
			Listeners.RemoveAll(x => x.Equals(d));
		}

		protected Delegate[] Snapshot()
		{
			return Listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		public int GetListenerCount()
		{
			return Listeners.Count;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

		public void Invoke()
		{
			foreach (var d in Snapshot())
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var d in Snapshot())
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (var d in Snapshot())
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (var d in Snapshot())
			{
				((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
			}
		}
	}
}
