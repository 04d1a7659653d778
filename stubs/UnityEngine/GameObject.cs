// Stand-in for UnityEngine (engine core): GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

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
		public int layer { get; set; }
		public string tag { get; set; }
		public bool isStatic { get; set; }
		public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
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

		public bool CompareTag(string t)
		{
			return tag == t;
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
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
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

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (Alive(c) && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			if (type.IsInstanceOfType(transform))
			{
				return transform;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in AllComponents())
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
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
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in AllComponents())
			{
				if (c is T tc)
				{
					results.Add(tc);
				}
			}
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in AllComponents())
			{
				if (type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			foreach (Component c in GetComponentsInChildren(type, includeInactive))
			{
				return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive))
			{
				results.Add((T)(object)c);
			}
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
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

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			foreach (Component c in GetComponentsInParent(type, includeInactive))
			{
				return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (Component c in GetComponentsInParent(typeof(T), includeInactive))
			{
				list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in t.gameObject.AllComponents())
				{
					if (type.IsInstanceOfType(c))
					{
						list.Add(c);
					}
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (Component c in AllComponents())
			{
				if (c is MonoBehaviour mb)
				{
					found |= Loop.Send(mb, methodName, value, true);
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
			{
				found |= Loop.Send(mb, methodName, parameter, true);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject root in Loop.Roots())
			{
				if (!root.activeInHierarchy)
				{
					continue;
				}
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (slash > 0 && root.name == path.Substring(0, slash))
					{
						Transform t = root.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
					continue;
				}
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.name == name)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in Loop.Roots())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.gameObject.tag == tag)
					{
						list.Add(t.gameObject);
					}
				}
			}
			return list.ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			for (int i = components.Count - 1; i >= 0; i--)
			{
				Component c = components[i];
				if (Alive(c))
				{
					Loop.Removing(c, wasActive);
				}
			}
			transform.SetParent(null, false);
			Loop.RemoveRoot(this);
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			transform.destroyed = true;
			destroyed = true;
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

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string t) => owner.CompareTag(t);
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public Component GetComponent(string type) => owner.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
		public Component[] GetComponents(Type type) => owner.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => owner.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> results) => owner.GetComponentsInChildren(results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => owner.GetComponentInParent(type, includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.BroadcastMessage(methodName, parameter, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, null, options);

		internal override void DestroyNow()
		{
			if (destroyed || this is Transform)
			{
				return;
			}
			if (owner != null && !owner.destroyed)
			{
				Loop.Removing(this, owner.activeInHierarchy);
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

		public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy && Loop.IsAwake(this);
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Loop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Loop.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
			return Loop.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Loop.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Loop.StopCoroutines(this, c => c.root == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Loop.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Loop.StopCoroutines(this, c => true);
		}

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

		public bool IsInvoking()
		{
			return Loop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Loop.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
