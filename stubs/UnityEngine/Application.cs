// Stand-in for UnityEngine (engine core): Application, PlayerPrefs, Screen, SystemInfo, Resources, JsonUtility,
// and the device services a desktop build answers (Input, TouchScreenKeyboard, Handheld, Android bridge).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Russian = 30
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static bool isEditor => false;
		public static bool isQuitting { get; internal set; }
		public static string version { get; set; } = "1.0.0";

		public static RuntimePlatform platform
		{
			get
			{
				switch (Environment.OSVersion.Platform)
				{
					case PlatformID.Win32NT:
						return RuntimePlatform.WindowsPlayer;
					case PlatformID.MacOSX:
						return RuntimePlatform.OSXPlayer;
					default:
						return RuntimePlatform.LinuxPlayer;
				}
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				return lang == "ru" ? SystemLanguage.Russian : lang == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
			Console.Out.Flush();
		}

		public static void Quit()
		{
			isQuitting = true;
			Console.Out.WriteLine("Application.Quit");
			Console.Out.Flush();
		}

		/// <summary>
		/// A handler that throws is skipped, as the engine does, so logging never fails.
		/// </summary>
		internal static void RaiseLog(string text, string stack, LogType type)
		{
			foreach (var handlers in new[] { logMessageReceived, logMessageReceivedThreaded })
			{
				foreach (var handler in handlers?.GetInvocationList() ?? new Delegate[0])
				{
					try
					{
						((LogCallback)handler)(text, stack, type);
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}

	/// <summary>Key/value settings kept in memory and written to persistentDataPath/prefs.json on Save (and each set).</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
						foreach (KeyValuePair<string, object> kv in raw ?? new Dictionary<string, object>())
						{
							values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value;
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		/// <summary>Stand-in only: forget the in-memory copy so the next read comes from the file.</summary>
		internal static void Reload()
		{
			values = null;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 96f;
	}

	public static class SystemInfo
	{
		private static string deviceId;

		/// <summary>A random id made once and kept under persistentDataPath.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string file = Path.Combine(Application.persistentDataPath, "device-id");
					if (File.Exists(file))
					{
						deviceId = File.ReadAllText(file).Trim();
					}
					if (string.IsNullOrEmpty(deviceId))
					{
						deviceId = Guid.NewGuid().ToString("N");
						File.WriteAllText(file, deviceId);
					}
				}
				return deviceId;
			}
		}

		internal static void Reload()
		{
			deviceId = null;
		}

		public static string deviceModel => "PC";
		public static string operatingSystem => Environment.OSVersion.ToString();
		/// <summary>Megabytes of RAM (MemTotal of /proc/meminfo; 0 where there is none).</summary>
		public static int systemMemorySize
		{
			get
			{
				if (File.Exists("/proc/meminfo"))
				{
					foreach (string line in File.ReadLines("/proc/meminfo"))
					{
						string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length >= 2 && parts[0] == "MemTotal:")
						{
							return (int)(long.Parse(parts[1]) / 1024);
						}
					}
				}
				return 0;
			}
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No mouse; the host drives the UI through its components, and may hold fingers still on the screen (Finger.Hold).</summary>
	public static class Input
	{
		public static int touchCount { get; internal set; }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return new Touch { phase = TouchPhase.Stationary };
		}

		public static bool GetMouseButton(int button) => false;
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		NamePhonePad = 6
	}

	/// <summary>
	/// The on-screen keyboard as an object the finger can reach: Open puts a "TouchScreenKeyboard" at
	/// the scene root with an InputField holding the text; typing into it (ending the edit) makes the
	/// keyboard done with that text, its "btnCancel" cancels it. Either closes it.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			var keyboard = new TouchScreenKeyboard { text = text };
			var screen = new GameObject("TouchScreenKeyboard");
			var input = screen.AddComponent<UI.InputField>();
			input.text = text;
			input.onEndEdit.AddListener(typed =>
			{
				keyboard.text = typed;
				keyboard.done = true;
				Object.Destroy(screen);
			});
			var cancel = new GameObject("btnCancel").AddComponent<UI.Button>();
			cancel.transform.SetParent(screen.transform, false);
			cancel.onClick.AddListener(() =>
			{
				keyboard.wasCanceled = true;
				Object.Destroy(screen);
			});
			return keyboard;
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Console.Out.WriteLine("Vibrate");
			Console.Out.Flush();
		}
	}

	/// <summary>Loads assets from a folder: Resources.Folder, else env GAME_RESOURCES_DIR, else "Resources" beside the program.
	/// A ScriptableObject from NAME.json (its fields as JsonUtility reads them), a TextAsset from NAME.json/.txt/.bytes.</summary>
	public static class Resources
	{
		private static string folder;

		public static string Folder
		{
			get
			{
				if (folder != null)
				{
					return folder;
				}
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				return !string.IsNullOrEmpty(env) ? env : Path.Combine(Application.dataPath, "Resources");
			}
			set { folder = value; }
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		private static Object Load(string path, Type type)
		{
			string baseName = Path.Combine(Folder, path);
			string name = Path.GetFileName(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				if (!File.Exists(baseName + ".json"))
				{
					return null;
				}
				var so = ScriptableObject.CreateInstance(type);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(baseName + ".json"), so);
				so.name = name;
				return so;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in new[] { ".json", ".txt", ".bytes", ".xml", ".csv", "" })
				{
					if (File.Exists(baseName + ext))
					{
						return new TextAsset(File.ReadAllBytes(baseName + ext)) { name = name };
					}
				}
			}
			return null;
		}
	}

	/// <summary>The engine's JSON: public and [SerializeField] fields of [Serializable] types, no properties.</summary>
	public static class JsonUtility
	{
		private sealed class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						{
							list.Add(f);
						}
					}
				}
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				p.PropertyName = member.Name;
				return p;
			}
		}

		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		private static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		internal static void FromJsonOverwrite(string json, object target)
		{
			JsonConvert.PopulateObject(json, target, settings);
		}
	}

	/// <summary>No Java VM on a desktop build: calls do nothing and answer the default (false, null, 0).</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
	}
}
