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

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var copy = (T)Cloner.Clone(original, parent, false);
			Transform t = Cloner.TransformOf(copy);
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Cloner.Clone(original, parent, worldPositionStays);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate<Object>(original, position, rotation, null);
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
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in FindObjectsOfType(typeof(T)))
			{
				list.Add((T)o);
			}
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject root in Loop.Roots())
			{
				if (!root.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					foreach (Transform t in root.GetComponentsInChildren<Transform>())
					{
						list.Add(t.gameObject);
					}
				}
				else
				{
					foreach (Component c in root.GetComponentsInChildren(type))
					{
						list.Add(c);
					}
				}
			}
			return list.ToArray();
		}
	}
}
