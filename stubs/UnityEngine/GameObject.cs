// Stand-in for UnityEngine (engine core): GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each GameObject's components in a list beside its transform, hooks their lifecycle
	/// into the frame loop (register, activate, destroy), and answers component and hierarchy
	/// queries from that list. Unity gives an object a plain Transform until a UI component needs a
	/// RectTransform, but here every object is built with a RectTransform, so a search for a
	/// RectTransform always finds one.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy;
		internal bool asset;
		internal bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tag = "Untagged";
			transform = new RectTransform();
			transform.Attach(this);
			Loop.AddRoot(this);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted here, unlike Unity, where setting a tag that is not defined in
		/// the tag manager throws.
		/// </summary>
		public string tag { get; set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value || destroyed)
			{
				return;
			}
			bool before = activeInHierarchy;
			active = value;
			Loop.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type need in rc.types)
				{
					if (need != null && !need.IsAbstract && GetComponent(need) == null)
					{
						AddComponent(need);
					}
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			AddComponentRaw(c);
			if (activeInHierarchy && c is MonoBehaviour mb)
			{
				Loop.Activate(mb);
			}
			return c;
		}

		internal void AddComponentRaw(Component c)
		{
			c.Attach(this);
			components.Add(c);
			Loop.Register(c);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (Alive(c) && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			// The transform is checked last here, while in Unity it is the first component, so
			// GetComponent<Component>() gives the first added component instead of the transform
			// whenever the object has one.
			if (type.IsInstanceOfType(transform))
			{
				return transform;
			}
			return null;
		}

		internal IEnumerable<Component> AllComponents()
		{
			yield return transform;
			foreach (Component c in components.ToArray())
			{
				if (Alive(c))
				{
					yield return c;
				}
			}
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in AllComponents())
			{
				if (c is T tc)
				{
					list.Add(tc);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.AllComponents())
			{
				if (type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Collect(child.gameObject, type, includeInactive, list);
			}
		}

		/// <summary>On this object or the nearest parent that has one (active objects unless includeInactive).</summary>
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.AllComponents())
					{
						if (c is T tc)
						{
							return tc;
						}
					}
				}
			}
			return default(T);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			for (int i = components.Count - 1; i >= 0; i--)
			{
				if (Alive(components[i]))
				{
					Loop.Removing(components[i]);
				}
			}
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			transform.destroyed = true;
			destroyed = true;
			// Marked first, so leaving the parent wakes nothing.
			transform.SetParent(null, false);
			Loop.RemoveRoot(this);
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;

		public override string name
		{
			get { return owner?.name; }
			set { if (owner != null) owner.name = value; }
		}

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);

		internal override void DestroyNow()
		{
			if (destroyed || this is Transform)
			{
				return;
			}
			if (owner != null && !owner.destroyed)
			{
				Loop.Removing(this);
				owner.components.Remove(this);
			}
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		internal bool awoken, enableCalled, started, startQueued;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				Loop.EnabledChanged(this);
			}
		}

		internal void SetEnabledRaw(bool value)
		{
			isEnabled = value;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Loop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Loop.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Loop.StopCoroutines(this, c => c.root == routine);
		}

		public void StopAllCoroutines()
		{
			Loop.StopCoroutines(this, c => true);
		}

		/// <summary>Calls the named method (any visibility) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			Loop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Loop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Loop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Loop.CancelInvoke(this, methodName);
		}
	}
}
