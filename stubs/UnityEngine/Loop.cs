// Stand-in for UnityEngine (engine core): the single-threaded frame loop, messages, coroutines, Invoke, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the engine's single-threaded frame from one static class. It keeps the scene roots and
	/// the behaviours, queues Awake/OnEnable and Start, and sends messages by reflection. It steps
	/// coroutines through a stack of nested enumerators and runs the Invoke entries. Time is
	/// advanced from a stopwatch at the start of each frame. Unlike Unity, there is no physics step
	/// or rendering, so FixedUpdate is never sent, and WaitForEndOfFrame resumes right after
	/// LateUpdate and the same frame's Invoke calls.
	/// </summary>
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int steppedFrame = -1;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float until;

		public WaitForSecondsRealtime(float time)
		{
			until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => predicate();
	}

	public abstract class AsyncOperation : YieldInstruction
	{
		public abstract bool isDone { get; }
	}

	/// <summary>Read from the real clock at the start of each frame (deltaTime at most 1/3 s, as Unity's default).</summary>
	public static class Time
	{
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static int frameCount;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
	}

	/// <summary>The engine's frame loop and bookkeeping (internal; driven through Host).</summary>
	internal static class Loop
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		// Until the first frame objects are being "loaded": Awake/OnEnable wait for the frame, as in a scene load.
		internal static bool loading = true;
		private static double lastReal;

		private class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public Action action;
			public float at;
			public float rate;
		}

		// ---- scene roots ----

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go))
			{
				roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return roots.ToArray();
		}

		internal static int RootIndex(GameObject go)
		{
			return Math.Max(0, roots.IndexOf(go));
		}

		internal static void SetRootIndex(GameObject go, int index)
		{
			if (roots.Remove(go))
			{
				roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
			}
		}

		// ---- lifecycle ----

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
			}
		}

		/// <summary>The behaviour's object is (now) active in the hierarchy: Awake, then OnEnable if enabled.</summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (loading)
			{
				if (!pendingAwake.Contains(mb))
				{
					pendingAwake.Add(mb);
				}
				return;
			}
			if (!Object.Alive(mb) || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake", null);
			}
			if (Object.Alive(mb) && mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.enableCalled = true;
				Send(mb, "OnEnable", null);
				if (!mb.started && !mb.startQueued)
				{
					mb.startQueued = true;
					pendingStart.Add(mb);
				}
			}
		}

		internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Send(mb, "OnDisable", null);
			}
			if (stopCoroutines)
			{
				StopCoroutines(mb, c => true);
			}
		}

		internal static void ActivationChanged(GameObject go, bool before)
		{
			bool after = go.activeInHierarchy;
			if (before == after)
			{
				return;
			}
			Walk(go, after, true);
		}

		private static void Walk(GameObject go, bool on, bool top)
		{
			// Below the object that changed, a child that is inactive itself was not affected.
			if ((!top && !go.activeSelf) || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.AllComponents())
			{
				if (c is MonoBehaviour mb)
				{
					if (on)
					{
						Activate(mb);
					}
					else
					{
						Deactivate(mb, true);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Walk(child.gameObject, on, false);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				Activate(mb);
			}
			else
			{
				Deactivate(mb, false);
			}
		}

		internal static void Removing(Component c)
		{
			if (!(c is MonoBehaviour mb))
			{
				return;
			}
			Deactivate(mb, true);
			CancelInvoke(mb, null);
			if (mb.awoken)
			{
				Send(mb, "OnDestroy", null);
			}
			behaviours.Remove(mb);
			pendingAwake.Remove(mb);
		}

		internal static void QueueDestroy(Object o)
		{
			destroyQueue.Add(o);
		}

		// ---- messages ----

		/// <summary>The nearest declaration (any visibility) of a method with that name and parameter count.</summary>
		private static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = Tuple.Create(type, name, parameters);
			if (methods.TryGetValue(key, out MethodInfo found))
			{
				return found;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				found = Array.Find(t.GetMethods(flags), m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls the named method with arg (or without arguments when arg is null) if the behaviour has one;
		/// exceptions are logged as Unity does; a method that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, 1) : null;
			m = m ?? FindMethod(mb.GetType(), name, 0);
			if (m == null)
			{
				return false;
			}
			object[] args = m.GetParameters().Length == 1 ? new[] { arg } : new object[0];
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && Object.Alive(mb))
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.Alive(mb) && mb.gameObject.activeInHierarchy && !mb.gameObject.asset)
				{
					Send(mb, name, arg);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!owner.gameObject.activeInHierarchy && !loading)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == (object)owner && match(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		private static void Advance(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = y;
				if (y is WaitForSeconds w)
				{
					co.until = Time.time + w.seconds;
				}
				return;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		private static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case null:
					return true;
				case WaitForSeconds _:
					return Time.time >= co.until;
				case WaitForEndOfFrame _:
					return false;
				case CustomYieldInstruction c:
					return !c.keepWaiting;
				case Coroutine other:
					return other.done;
				case AsyncOperation op:
					return op.isDone;
				default:
					return true;
			}
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !Object.Alive(co.owner))
				{
					if (!co.done)
					{
						Finish(co);
					}
					continue;
				}
				bool go = endOfFrame ? co.wait is WaitForEndOfFrame : co.steppedFrame != Time.frameCount && Ready(co);
				if (go)
				{
					Advance(co);
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + time, rate = rate });
		}

		internal static void After(float seconds, Action action)
		{
			invokes.Add(new InvokeEntry { action = action, at = Time.time + seconds, rate = -1f });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.at > Time.time || !invokes.Contains(e))
				{
					continue;
				}
				if (e.rate > 0f)
				{
					e.at += e.rate;
				}
				else
				{
					invokes.Remove(e);
				}
				if (e.action != null)
				{
					e.action();
				}
				else if (Object.Alive(e.target))
				{
					if (!Send(e.target, e.method, null))
					{
						Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
					}
				}
				else
				{
					invokes.Remove(e);
				}
			}
		}

		// ---- the frame ----

		internal static void Frame()
		{
			double now = Time.clock.Elapsed.TotalSeconds;
			float real = (float)(now - lastReal);
			lastReal = now;
			if (Time.frameCount == 0)
			{
				real = 0f;
			}
			Time.frameCount++;
			Time.unscaledDeltaTime = real;
			Time.unscaledTime = (float)now;
			// Unity multiplies this by Time.timeScale, which this stub does not have, so game time
			// here always runs at real speed except for the one-third-second cap.
			Time.deltaTime = Math.Min(real, 1f / 3f);
			Time.time += Time.deltaTime;

			if (loading)
			{
				loading = false;
				foreach (MonoBehaviour mb in pendingAwake.ToArray())
				{
					Activate(mb);
				}
				pendingAwake.Clear();
			}
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.Alive(mb) && mb.started && mb.enableCalled)
				{
					Send(mb, "Update", null);
				}
			}
			RunStarts();
			StepCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.Alive(mb) && mb.started && mb.enableCalled)
				{
					Send(mb, "LateUpdate", null);
				}
			}
			RunInvokes();
			// Objects passed to Destroy during this frame are still only queued when these
			// coroutines resume, since the destroy pass comes after them. In Unity, destruction
			// happens before rendering, so those objects are already gone by its end-of-frame
			// resume.
			StepCoroutines(true);
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					if (Object.Alive(o))
					{
						o.DestroyNow();
					}
				}
			}
		}

		private static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour mb = pendingStart[0];
				pendingStart.RemoveAt(0);
				mb.startQueued = false;
				if (Object.Alive(mb) && !mb.started && mb.enableCalled)
				{
					mb.started = true;
					Send(mb, "Start", null);
				}
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
			{
				MarkDestroyed(go);
			}
			roots.Clear();
			behaviours.Clear();
			pendingAwake.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			loading = true;
			PlayerPrefs.Reload();
			SystemInfo.Reload();
			Application.isQuitting = false;
		}

		private static void MarkDestroyed(GameObject go)
		{
			foreach (Transform t in go.transform.children)
			{
				MarkDestroyed(t.gameObject);
			}
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			go.transform.destroyed = true;
			go.destroyed = true;
		}
	}
}
