using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using nCore;
using nModule;
using nModule.nApp;
using nModule.nAppsFlyer;
using nModule.nAuth;
using nModule.nBackend;
using nModule.nBaccarat;
using nModule.nConnection;
using nModule.nCont;
using nModule.nCont.nGifts;
using nModule.nCoroutine;
using nModule.nDeltaDna;
using nModule.nFacebook;
using nModule.nLocalization;
using nModule.nLogger;
using nModule.nSound;
using nModule.nStats;
using nModule.nStore;
using nModule.nView;
using nModule.nView.nDialog.nBalanceUpdate;
using nModule.nView.nDialog.nNews;
using nModule.nView.nDialog.nPrivateRoom;
using nModule.nView.nPopups;
using nModule.nView.nRaffle;
using nModule.nWeChat;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The scene Unity would load, built in code: a root with nCore.Main, one ModuleProxy per
	/// module with its embededPrefab (filled as a loaded prefab is), in priority groups that give
	/// each module at register time what it reads; and the serialized settings a scene holds.
	/// </summary>
	public class Scene
	{
		public Main main;
		public nState.State STATE { get { return main.STATE; } }

		readonly Settings settings;

		Scene(Settings settings)
		{
			this.settings = settings;
		}

		public static Scene Build(Settings settings)
		{
			var scene = new Scene(settings);
			scene.Create();
			return scene;
		}

		void Create()
		{
			if (!string.IsNullOrEmpty(settings.facebookUser))
			{
				var parts = settings.facebookUser.Split(':');
				Facebook.Unity.FB.StandInUser = new Facebook.Unity.StandInFacebookUser(parts[0], parts.Length > 1 ? parts[1] : parts[0], "token-" + parts[0]);
			}

			var root = new GameObject("Main");
			main = root.AddComponent<Main>();
			var canvas = new GameObject("Canvas").AddComponent<Canvas>();
			canvas.transform.SetParent(root.transform, false);
			var ui = canvas.transform;

			// services
			Proxy<ModuleStorage>(root.transform, 0);
			Proxy<ModuleDeltaDna>(root.transform, 0);
			Proxy<ModuleCoroutinator>(root.transform, 0);
			Proxy<ModuleApp>(root.transform, 0);
			Proxy<ModuleLogger>(root.transform, 1);
			Proxy<ModuleLocalization>(root.transform, 1, m => m.texts = Texts());
			Proxy<ModuleBackend>(root.transform, 1, m =>
			{
				m.endpoint = nState.State.Endpoint.dev;
				m.endpointDev = "127.0.0.1:" + settings.port;
			});
			Proxy<ModuleSound>(root.transform, 1, m => m.sounds = Sounds.Select(name => new AudioClip { name = name }).ToArray());
			Proxy<ModuleWeb>(root.transform, 1);
			Proxy<ModuleAppsFlyer>(root.transform, 1);
			Proxy<ModuleFacebook>(root.transform, 1);
			Proxy<ModuleWechat>(root.transform, 1);
			Proxy<ModuleCont>(root.transform, 1);
			Proxy<ModuleContProfile>(root.transform, 2);
			Proxy<ModuleContGifts>(root.transform, 2);
			Proxy<ModuleContBaccarat>(root.transform, 2);
			Proxy<ModuleStats>(root.transform, 2);
			Proxy<ModuleBonus>(root.transform, 2);
			Proxy<ModuleStore>(root.transform, 2);

			// views
			Proxy<ModuleViewSwitcher>(ui, 3);
			Proxy<ModuleWindowLogin>(ui, 3);
			Proxy<ModuleWindowTerms>(ui, 3);
			Proxy<ModuleWindowLobby>(ui, 3);
			Proxy<ModuleDialogBlock>(ui, 3);
			Room(ui, "", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0);
				Proxy<ModulePanelChat>(p, 0);
				Proxy<ModulePanelBroadcaster>(p, 0);
				Proxy<ModulePanelGifts>(p, 0);
				Proxy<ModulePanelStream>(p, 0);
				Proxy<ModulePanelGiftStack>(p, 0);
			});
			Room(ui, "autodeal", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, null, "autodeal");
				Proxy<ModulePanelChat>(p, 0, null, "autodeal");
			});
			Room(ui, "private", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, null, "private");
				Proxy<ModulePanelChat>(p, 0, null, "private");
				Proxy<ModulePanelPartner>(p, 0);
			});
			Room(ui, "tutorial", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, null, "tutorial");
				Proxy<ModulePanelChat>(p, 0, null, "tutorial");
				Proxy<ModulePanelBroadcaster>(p, 0, null, "tutorial");
				Proxy<ModulePanelGifts>(p, 0, null, "tutorial");
			});
			Room(ui, "raffle", p => Proxy<ModulePanelRaffle>(p, 0));
			Proxy<ModulePanelProfile>(ui, 3);
			Proxy<ModuleDialogBroadcaster>(ui, 3);
			Proxy<ModuleDialogFriends>(ui, 3);
			Proxy<ModuleDialogLeader>(ui, 3);
			Proxy<ModuleDialogLeaderPromote>(ui, 3);
			Proxy<ModuleDialogLeaderUnlock>(ui, 3);
			Proxy<ModuleDialogLoginLogout>(ui, 3);
			Proxy<ModuleDialogNoRes>(ui, 3);
			Proxy<ModuleDialogProfile>(ui, 3);
			Proxy<ModuleDialogReport>(ui, 3);
			Proxy<ModuleDialogRules>(ui, 3);
			Proxy<ModuleDialogSettings>(ui, 3);
			Proxy<ModuleDialogStore>(ui, 3);
			Proxy<ModuleDialogRename>(ui, 3);
			Proxy<ModuleDialogWelcomeOffer>(ui, 3);
			Proxy<ModuleDialogTutorial>(ui, 3);
			Proxy<ModuleDialogBalanceUpdate>(ui, 3);
			Proxy<ModuleDialogNews>(ui, 3);
			Proxy<ModuleDialogPrivateRoom>(ui, 3);
			Proxy<ModulePopups>(ui, 3);

			// starts once every module is ready
			Proxy<ModuleConnection>(root.transform, 4);
		}

		/// <summary>
		/// The clips the code plays by name (blank placeholders).
		/// </summary>
		static readonly string[] Sounds =
		{
			"btn", "tap", "new_round", "winning", "you_won", "you_win", "lose", "Huge_win", "Collection",
			"leagues_open_popup", "girl_respawn", "tap_arrow", "fireworks", "doing_great", "tutorial_completed"
		};

		void Room(Transform parent, string variant, Action<Transform> panels)
		{
			var proxy = Proxy<ModuleWindowRoom>(parent, 3, null, variant);
			panels(proxy.embededPrefab.transform);
		}

		/// <summary>
		/// A proxy object under parent, with a prefab carrying the module T, its inspector fields
		/// filled, then set by configure as the scene would.
		/// </summary>
		ModuleProxy Proxy<T>(Transform parent, int priority, Action<T> configure = null, string variant = "") where T : Module
		{
			// A view is saved hidden: it shows through Ready(true) or its visible state. The popups
			// module hosts every popup, so it stays active like the services.
			var prefab = new GameObject(typeof(T).Name);
			prefab.SetActive(!IsView(typeof(T)) || typeof(T) == typeof(ModulePopups));
			Host.Prefab(prefab);
			var module = prefab.AddComponent<T>();
			Host.Fill(module);
			configure?.Invoke(module);

			var proxy = new GameObject(typeof(T).Name + (variant.Length > 0 ? "." + variant : "")).AddComponent<ModuleProxy>();
			proxy.transform.SetParent(parent, false);
			proxy.autoloadPriority = priority;
			proxy.variant = variant;
			proxy.embededPrefab = prefab;
			return proxy;
		}

		static bool IsView(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ModuleVisible<>))
				{
					return true;
				}
			}
			return false;
		}

		LocalizationText Texts()
		{
			var texts = new LocalizationText();
			foreach (var field in typeof(LocalizationText).GetFields())
			{
				if (field.FieldType == typeof(TextAsset))
				{
					var file = System.IO.Path.Combine(settings.dataDir, field.Name == "localization" ? "localization.json" : field.Name + ".txt");
					field.SetValue(texts, new TextAsset(File.ReadAllText(file)) { name = field.Name });
				}
				else if (field.FieldType == typeof(string))
				{
					field.SetValue(texts, DocumentKey(field.Name));
				}
			}
			return texts;
		}

		/// <summary>
		/// The keys the code looks the documents up by (PopupApi, ModuleDialogRules).
		/// </summary>
		static string DocumentKey(string field)
		{
			var key = "TXT_" + field.ToUpperInvariant();
			return field.StartsWith("rules") ? key : key.Replace("LUCKYSTARZ", "STARZ");
		}

		// ==============================================
		// the screen and the finger
		// ==============================================

		/// <summary>
		/// Runs one command; false on quit.
		/// </summary>
		public bool Command(string line)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3);
			switch (parts[0])
			{
				case "":
					break;
				case "quit":
					return false;
				case "show":
					Console.Write(Show());
					break;
				case "click":
					if (parts.Length < 2 || !Finger.Click(Find(parts[1])))
					{
						Console.WriteLine("click: nothing took it: " + (parts.Length > 1 ? parts[1] : ""));
					}
					break;
				case "type":
					if (parts.Length < 2 || !Finger.Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""))
					{
						Console.WriteLine("type: no input field: " + (parts.Length > 1 ? parts[1] : ""));
					}
					break;
				default:
					Console.WriteLine("commands: click NAME, type NAME TEXT, show, quit");
					break;
			}
			return true;
		}

		/// <summary>
		/// The first active object whose name, or the end of whose path, is name.
		/// </summary>
		public GameObject Find(string name)
		{
			foreach (var go in Active())
			{
				var path = Path(go.transform);
				if (go.name == name || path.EndsWith("/" + name))
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// The active objects, each with its text, input, toggle or button state.
		/// </summary>
		public string Show()
		{
			var sb = new StringBuilder();
			foreach (var go in Active())
			{
				var parts = new List<string>();
				var text = go.GetComponent<Text>();
				if (text != null && !string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
				var input = go.GetComponent<InputField>();
				if (input != null) parts.Add("input \"" + input.text + "\"");
				var toggle = go.GetComponent<Toggle>();
				if (toggle != null) parts.Add(toggle.isOn ? "[on]" : "[off]");
				var button = go.GetComponent<Button>();
				if (button != null) parts.Add(button.interactable ? "[button]" : "[button disabled]");
				if (parts.Count > 0)
				{
					sb.Append(Path(go.transform)).Append(' ').Append(string.Join(" ", parts)).Append('\n');
				}
			}
			return sb.ToString();
		}

		static IEnumerable<GameObject> Active()
		{
			var stack = new Stack<Transform>();
			foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Reverse())
			{
				if (root.activeSelf) stack.Push(root.transform);
			}
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				yield return t.gameObject;
				for (var i = t.childCount - 1; i >= 0; i--)
				{
					var child = t.GetChild(i);
					if (child.gameObject.activeSelf) stack.Push(child);
				}
			}
		}

		static string Path(Transform t)
		{
			var path = t.name;
			for (var p = t.parent; p != null; p = p.parent)
			{
				path = p.name + "/" + path;
			}
			return path;
		}
	}
}
