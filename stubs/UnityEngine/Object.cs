// Stand-in for UnityEngine (engine core): Object with Unity's null semantics, Instantiate/Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId = 1;
		private int id = nextId++;
		internal bool destroyed;
		internal bool destroyQueued;
		private string objName;

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public HideFlags hideFlags { get; set; }

		internal void NewId()
		{
			id = nextId++;
			destroyed = false;
			destroyQueued = false;
		}

		public int GetInstanceID()
		{
			return id;
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb)
			{
				return la == lb;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return !Alive(this);
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, worldPositionStays);
		}

		/// <summary>Marks the object for destruction at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Alive(obj))
			{
				return;
			}
			if (t > 0f)
			{
				Loop.After(t, () => Destroy(obj));
				return;
			}
			if (!obj.destroyQueued)
			{
				obj.destroyQueued = true;
				Loop.QueueDestroy(obj);
			}
		}

		/// <summary>
		/// This stub ignores allowDestroyingAssets, whereas Unity refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (Alive(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			while (go != null && go.transform.parent != null)
			{
				go = go.transform.parent.gameObject;
			}
			if (go != null)
			{
				go.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>The components (or GameObjects) of that type on active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject root in Loop.Roots())
			{
				if (!root.activeInHierarchy)
				{
					continue;
				}
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.gameObject is T go)
					{
						list.Add(go);
					}
					foreach (Component c in t.gameObject.AllComponents())
					{
						if (c is T tc)
						{
							list.Add(tc);
						}
					}
				}
			}
			return list.ToArray();
		}
	}
}
