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
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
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
		Russian = 30,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool isQuitting { get; internal set; }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0.0";
		public static string identifier => "game.client";
		public static string productName => "game-client";
		public static string companyName => "";
		public static string unityVersion => "standin";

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
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();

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

		internal static void RaiseLog(string text, string stack, LogType type)
		{
			logMessageReceived?.Invoke(text, stack, type);
			logMessageReceivedThreaded?.Invoke(text, stack, type);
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
							values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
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

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Rect safeArea => new Rect(0f, 0f, width, height);
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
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
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => (int)(GC.GetTotalMemory(false) >> 20) + 4096;
		public static int processorCount => Environment.ProcessorCount;
		public static string graphicsDeviceName => "none";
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
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>No touch screen or mouse: the host drives the UI through its components.</summary>
	public static class Input
	{
		public static int touchCount => 0;
		public static bool touchSupported => false;
		public static Vector3 mousePosition => Vector3.zero;
		public static bool multiTouchEnabled { get; set; }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static float GetAxis(string axis) => 0f;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
		NintendoNetworkAccount,
		Social,
		Search
	}

	/// <summary>A desktop build has no on-screen keyboard: Open gives one that is at once cancelled.</summary>
	public class TouchScreenKeyboard
	{
		public static bool isSupported => false;
		public static bool visible => false;
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool active { get; set; }
		public bool done => true;
		public bool wasCanceled => true;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			return new TouchScreenKeyboard { text = text };
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}

	/// <summary>Loads assets from a folder: Resources.Folder, else env GAME_RESOURCES_DIR, else "Resources" beside the program.
	/// A TextAsset from NAME.json/.txt/.bytes, a Texture2D/Sprite from NAME.png/.jpg, a ScriptableObject from NAME.json (JsonUtility).</summary>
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

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			string baseName = Path.Combine(Folder, path);
			string name = Path.GetFileName(path);
			if (typeof(Texture2D).IsAssignableFrom(type) || type == typeof(Sprite))
			{
				foreach (string ext in new[] { ".png", ".jpg", ".jpeg" })
				{
					if (File.Exists(baseName + ext))
					{
						var tex = new Texture2D(2, 2) { name = name };
						tex.LoadImage(File.ReadAllBytes(baseName + ext));
						if (type == typeof(Sprite))
						{
							return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						}
						return tex;
					}
				}
				return null;
			}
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

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var list = new List<T>();
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					if (Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), typeof(T)) is T t)
					{
						list.Add(t);
					}
				}
			}
			return list.ToArray();
		}

		public static void UnloadUnusedAssets()
		{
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

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		public static void FromJsonOverwrite(string json, object target)
		{
			JsonConvert.PopulateObject(json, target, settings);
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("AndroidJavaObject: no Java VM on this platform (" + className + ")");
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T Get<T>(string fieldName)
		{
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = javaInterface;
		}
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
		public static long GetTotalReservedMemoryLong() => System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
		public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
		public static void BeginSample(string name)
		{
		}
		public static void EndSample()
		{
		}
	}
}
