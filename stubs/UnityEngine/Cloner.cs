// Stand-in for UnityEngine (engine core): Instantiate's deep copy of a hierarchy, with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!Object.Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A shallow memberwise copy: arrays, lists and other reference fields stay shared
				// with the original, while Unity copies the object's serialized data into a
				// separate clone.
				var copy = (Object)memberwise.Invoke(original, null);
				copy.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneObjects(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(c, pair.Value, map);
				}
			}
			Transform rt = root.transform;
			rt.SetParent(parent, false);
			if (parent == null || worldPositionStays)
			{
				rt.position = src.transform.position;
			}
			if (src.activeSelf)
			{
				root.SetActive(true);
			}
			return map[original];
		}

		private static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.active = parent != null && src.activeSelf;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyFrom(src.transform);
			foreach (Component c in src.components)
			{
				if (!Object.Alive(c))
				{
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b)
				{
					((Behaviour)copy).SetEnabledRaw(b.enabled);
				}
				go.AddComponentRaw(copy);
				map[c] = copy;
			}
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			foreach (Transform child in src.transform.children)
			{
				CloneObjects(child.gameObject, go.transform, map);
			}
			return go;
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
			{
				return false;
			}
			// The engine's own components keep all their state; scripts follow the serializer's rules.
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f))
					{
						continue;
					}
					if (CopyValue(f.GetValue(from), f.FieldType, map, depth, out object v))
					{
						f.SetValue(to, v);
					}
				}
			}
		}

		/// <summary>The copy of one serialized value; false when the type is not serialized (the new object keeps its own).</summary>
		private static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null)
			{
				// A null field of a [Serializable] class type stays null in the copy, whereas
				// Unity's serializer gives such a field a fresh instance.
				return Serializable(type);
			}
			if (v is Object o)
			{
				if (map.TryGetValue(o, out Object mapped))
				{
					result = mapped;
				}
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || vt.IsValueType || v is string)
			{
				return true;
			}
			if (depth > 10)
			{
				return false;
			}
			if (v is Array a)
			{
				Type et = vt.GetElementType();
				if (!Serializable(et))
				{
					return false;
				}
				Array copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					CopyValue(a.GetValue(i), et, map, depth + 1, out object e);
					copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				if (!Serializable(et))
				{
					return false;
				}
				var copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v)
				{
					CopyValue(item, et, map, depth + 1, out object e);
					copy.Add(e);
				}
				result = copy;
				return true;
			}
			if (Serializable(vt))
			{
				object copy;
				try
				{
					copy = Activator.CreateInstance(vt, true);
				}
				catch (MissingMethodException)
				{
					copy = FormatterServices.GetUninitializedObject(vt);
				}
				CopyFields(v, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}

		private static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			if (t.IsArray)
			{
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType)
			{
				return true;
			}
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !t.Namespace.StartsWithOrdinal("System");
		}

		private static bool StartsWithOrdinal(this string s, string prefix)
		{
			return s != null && s.StartsWith(prefix, StringComparison.Ordinal);
		}
	}
}
