// Stand-in only (no such class in Unity): how the host (example, tests) drives the engine stand-in.
//   Host.Frame()                  runs one frame: pending Awake/OnEnable, Start, Update, coroutines, LateUpdate,
//                                 Invoke/InvokeRepeating, end-of-frame coroutines, then end-of-frame Destroy.
//   Host.Fill(component, depth)   what a prefab's serialized references give: every null public or [SerializeField]
//                                 field of a UnityEngine.Object type gets a new child GameObject named after the field
//                                 carrying that component type (filled the same way, to depth), a GameObject field a
//                                 new child, an asset field (Sprite, TextAsset...) a blank asset; arrays/lists stay.
//   Host.Prefab(gameObject)       takes an object out of the scene as a prefab asset: never active, gets no messages,
//                                 not found by Find; Instantiate(prefab) gives live copies.
//   Host.WebHosts[name] = "host:port"   where WWW/UnityWebRequest send URLs naming that host (a hosts file);
//                                 "scheme://host:port" sends them there with that scheme.
//   Host.Reset()                  forgets every object and pending callback (tests); PlayerPrefs and the device id
//                                 are read again from persistentDataPath (GAME_DATA_DIR) on next use.
//   Host.ApplicationPause/Focus/Quit   send OnApplicationPause(bool)/OnApplicationFocus(bool)/OnApplicationQuit.
// Objects made before the first Frame (or after Reset) are "loading", as in a scene load: their Awake/OnEnable
// wait for that frame, so the host can fill and set their fields first. Once the loop runs, Awake and OnEnable
// are called at once (AddComponent, SetActive, Instantiate), as in Unity.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static void Frame()
		{
			Loop.Frame();
		}

		public static void Fill(Component c, int depth = 3)
		{
			if (depth <= 0 || !Object.Alive(c))
			{
				return;
			}
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				FillFields(c, t, c.transform, depth);
			}
		}

		/// <summary>
		/// The serialized fields of target declared on type t; children go under owner. As the
		/// serializer gives them: a null array or list is empty, a null [Serializable] class a new
		/// one (its own fields filled the same way).
		/// </summary>
		private static void FillFields(object target, Type t, Transform owner, int depth)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (FieldInfo f in t.GetFields(flags))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
				{
					continue;
				}
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (!typeof(Object).IsAssignableFrom(ft))
				{
					if (value != null || ft.IsValueType || ft == typeof(string) || ft.IsAbstract || typeof(Delegate).IsAssignableFrom(ft))
					{
						continue;
					}
					if (ft.IsArray)
					{
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
					{
						f.SetValue(target, Activator.CreateInstance(ft));
					}
					else if (ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object created = Activator.CreateInstance(ft);
						f.SetValue(target, created);
						for (Type nt = ft; nt != null && nt != typeof(object); nt = nt.BaseType)
						{
							FillFields(created, nt, owner, depth);
						}
					}
					continue;
				}
				if (value is Object current && current != null)
				{
					continue;
				}
				if (ft == typeof(GameObject))
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(owner, false);
					f.SetValue(target, go);
				}
				else if (ft == typeof(Transform) || ft == typeof(RectTransform))
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(owner, false);
					f.SetValue(target, go.transform);
				}
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
					{
						continue;
					}
					var go = new GameObject(f.Name);
					go.transform.SetParent(owner, false);
					Component added = go.AddComponent(ft);
					// A button, toggle or field made in the editor comes with its Image.
					if (added is UI.Selectable && go.GetComponent<UI.Graphic>() == null)
					{
						go.AddComponent<UI.Image>();
					}
					f.SetValue(target, added);
					Fill(added, depth - 1);
				}
				else if (!ft.IsAbstract && ft != typeof(Object) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var asset = (Object)Activator.CreateInstance(ft, true);
					asset.name = f.Name;
					f.SetValue(target, asset);
				}
			}
		}

		public static void Prefab(GameObject go)
		{
			bool before = go.activeInHierarchy;
			go.transform.SetParent(null, false);
			go.asset = true;
			Loop.RemoveRoot(go);
			Loop.ActivationChanged(go, before);
		}

		/// <summary>
		/// Host names the device's network resolves elsewhere ("host:port"), as a hosts file would;
		/// WWW and UnityWebRequest send a URL naming one of them there ("scheme://host:port": with that scheme).
		/// </summary>
		public static readonly System.Collections.Generic.Dictionary<string, string> WebHosts = new System.Collections.Generic.Dictionary<string, string>();

		public static void Reset()
		{
			Loop.Reset();
		}

		public static void ApplicationPause(bool paused)
		{
			Loop.Broadcast("OnApplicationPause", paused);
		}

		public static void ApplicationFocus(bool focus)
		{
			Loop.Broadcast("OnApplicationFocus", focus);
		}

		public static void ApplicationQuit()
		{
			Loop.Broadcast("OnApplicationQuit", null);
		}
	}
}
