// Stand-in for UnityEngine.Events (engine UI events): UnityAction delegates and UnityEvent with script-added and inspector-saved (persistent) listeners.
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

		// Listeners set in the inspector are serialized: a copied object keeps them, aimed at the copy's objects.
		[SerializeField]
		List<PersistentCall> persistentCalls;

		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string method;
			public string argument;
		}

		/// <summary>
		/// Stand-in only: what the inspector saves for a listener, a method of a scene object, with
		/// an optional string argument.
		/// </summary>
		public void AddPersistentListener(Object target, string method, string argument = null)
		{
			(persistentCalls ?? (persistentCalls = new List<PersistentCall>())).Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		/// <summary>
		/// A call saved without an argument of its own is dynamic when the event has one: it gets the
		/// event's value.
		/// </summary>
		protected void InvokePersistent(Type dynamicType = null, object dynamicArg = null)
		{
			if (persistentCalls == null)
			{
				return;
			}
			foreach (var call in persistentCalls.ToArray())
			{
				var dynamic = call.argument == null && dynamicType != null;
				call.target.GetType().GetMethod(call.method, call.argument != null ? new[] { typeof(string) } : dynamic ? new[] { dynamicType } : Type.EmptyTypes)
					.Invoke(call.target, call.argument != null ? new object[] { call.argument } : dynamic ? new[] { dynamicArg } : null);
			}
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
			InvokePersistent();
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
			InvokePersistent(typeof(T0), arg0);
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
