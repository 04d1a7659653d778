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

			// The device's network: the web host the code names itself (the abuse-report CMS of the
			// dev endpoint) resolves to the server stand-in, which answers its https over plain http.
			Host.WebHosts["dev.cms.example"] = "http://127.0.0.1:" + settings.port;

			var root = new GameObject("Main");
			main = root.AddComponent<Main>();
			var canvas = new GameObject("Canvas").AddComponent<Canvas>();
			canvas.transform.SetParent(root.transform, false);
			var ui = canvas.transform;

			// services
			Proxy<ModuleApp>(root.transform, 0);
			Proxy<ModuleStorage>(root.transform, 0);
			Proxy<ModuleDeltaDna>(root.transform, 0);
			Proxy<ModuleCoroutinator>(root.transform, 0);
			Proxy<ModuleLogger>(root.transform, 1, m =>
			{
				// The console's parts sit in its container (hidden until opened); the FPS overlay
				// beside it starts off, as its toggle.
				foreach (var part in new Component[] { m.txtLog, m.txtScroll, m.txtLines, m.txtVersion, m.scrollbarV, m.scrollbarH, m.btnDev, m.btnStage, m.btnProd, m.btnClean, m.togClearData, m.togStats })
				{
					part.transform.SetParent(m.container.transform, false);
				}
				typeof(DebugInfo).GetField("enabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m.stats, false);
				Nest(m.stats.area, m.stats.txtParticles, m.stats.txtFPS, m.stats.txtMemory, m.stats.txtMaterials);
			});
			Proxy<ModuleLocalization>(root.transform, 1, m => m.texts = Texts());
			Proxy<ModuleBackend>(root.transform, 1, m =>
			{
				m.endpoint = nState.State.Endpoint.dev;
				m.endpointDev = "127.0.0.1:" + settings.port;
			});
			Proxy<ModuleSound>(root.transform, 1, m =>
			{
				m.sounds = Sounds.Select(name => new AudioClip { name = name, length = 1 }).ToArray();
				m.music.clip = new AudioClip { name = "music", length = 60 };
			});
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
			Proxy<ModuleWindowLobby>(ui, 3, m =>
			{
				m.container = ScrollList(m.pool, true, Template<ModuleWindowLobbyItem>(new Vector2(320, 480)));
				Group(m.togAll, m.togEn, m.togCn, m.togTw, m.togTh);
				BonusCollect(m.tweenDBCollect);
				Badge(m.txtNewsCount);
				Nest(m.bonusTimer, m.txtCollectTimer);
			});
			Proxy<ModuleDialogBlock>(ui, 3);
			Room(ui, "", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, Baccarat);
				Proxy<ModulePanelChat>(p, 0, Chat);
				Proxy<ModulePanelBroadcaster>(p, 0, m => m.leagues = Blanks(LeagueIds));
				Proxy<ModulePanelGifts>(p, 0, Gifts);
				Proxy<ModulePanelStream>(p, 0);
				Proxy<ModulePanelGiftStack>(p, 0, GiftStack);
			});
			Room(ui, "autodeal", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, Baccarat, "autodeal");
				Proxy<ModulePanelChat>(p, 0, Chat, "autodeal");
			});
			Room(ui, "private", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, Baccarat, "private");
				Proxy<ModulePanelChat>(p, 0, Chat, "private");
				Proxy<ModulePanelPartner>(p, 0, Partner);
			});
			Room(ui, "tutorial", p =>
			{
				Proxy<ModulePanelBaccarat>(p, 0, Baccarat, "tutorial");
				Proxy<ModulePanelChat>(p, 0, Chat, "tutorial");
				Proxy<ModulePanelBroadcaster>(p, 0, m => m.leagues = Blanks(LeagueIds), "tutorial");
				Proxy<ModulePanelGifts>(p, 0, Gifts, "tutorial");
			});
			Room(ui, "raffle", p =>
			{
				Proxy<ModulePanelRaffle>(p, 0, Raffle);
				Proxy<ModulePanelChat>(p, 0, Chat, "raffle");
				Proxy<ModulePanelStream>(p, 0, null, "raffle");
			});
			Proxy<ModulePanelProfile>(ui, 3, m => m.leagues = Blanks(LeagueIds));
			Proxy<ModuleDialogBroadcaster>(ui, 3, DealerDialog);
			Proxy<ModuleDialogFriends>(ui, 3, m =>
			{
				// A row of the pool holds two friend cells side by side.
				var row = new GameObject("row");
				Host.Prefab(row);
				((RectTransform)row.transform).sizeDelta = new Vector2(640, 100);
				for (var i = 0; i < 2; i++)
				{
					var cell = new GameObject("friend" + i);
					cell.transform.SetParent(row.transform, false);
					Host.Fill(cell.AddComponent<ModuleDialogFriendsItem>());
				}
				m.itemPrefab = row;
				m.container = ScrollList(m.scrollPool, false, row);
			});
			Proxy<ModuleDialogLeader>(ui, 3, Leader);
			Proxy<ModuleDialogLeaderPromote>(ui, 3, m => m.icons = LeagueIcons(m.transform));
			Proxy<ModuleDialogLeaderUnlock>(ui, 3);
			Proxy<ModuleDialogLoginLogout>(ui, 3, m => Nest(m.areaLogin, m.btnLoginFB, m.btnLoginWC, m.areaLogout, m.btnLogout, m.btnCancel));
			Proxy<ModuleDialogNoRes>(ui, 3, m => m.btnClose = new[] { Child<Button>(m.transform, "btnClose"), Child<Button>(m.transform, "btnBgClose") });
			Proxy<ModuleDialogProfile>(ui, 3, ProfileDialog);
			Proxy<ModuleDialogReport>(ui, 3);
			Proxy<ModuleDialogRules>(ui, 3);
			Proxy<ModuleDialogSettings>(ui, 3, m =>
			{
				m.flags = Enum.GetNames(typeof(Server.Generated.Payload.LangCode)).Select(Flag).ToArray();
				// The close button and the background hide the popup (inspector-wired clicks).
				m.btnClose.onClick.AddPersistentListener(m.tweenPopup, "Hide");
				m.btnBgClose.onClick.AddPersistentListener(m.tweenPopup, "Hide");
			});
			Proxy<ModuleDialogStore>(ui, 3, m =>
			{
				m.itemPrefab = StoreRow();
				m.infoText.transform.SetParent(m.info.transform, false);
			});
			Proxy<ModuleDialogRename>(ui, 3, m => Nest(m.popupWarning, m.btnProceed, m.popupError, m.btnErrorOk, m.txtError, m.txtErrorDetails,
				m.popupErrorDays, m.txtErrorDays, m.popupConfirmAsk, m.txtConfirmName, m.btnConfirmCancel, m.btnConfirmOk));
			Proxy<ModuleDialogWelcomeOffer>(ui, 3, WelcomeOffer);
			Proxy<ModuleDialogTutorial>(ui, 3, Tutorial);
			Proxy<ModuleDialogBalanceUpdate>(ui, 3, m =>
			{
				m.prefabAdd = BalanceCard("BalanceAdd", false);
				m.prefabReduce = BalanceCard("BalanceReduce", true);
			});
			Proxy<ModuleDialogNews>(ui, 3, News);
			Proxy<ModuleDialogPrivateRoom>(ui, 3, PrivateRoom);
			Proxy<ModulePopups>(ui, 3, Popups);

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

		/// <summary>
		/// A list item template (a prefab the code Instantiates): the component T, its fields
		/// filled, at the given size.
		/// </summary>
		static GameObject Template<T>(Vector2 size) where T : Component
		{
			var item = new GameObject(typeof(T).Name);
			Host.Prefab(item);
			Host.Fill(item.AddComponent<T>());
			((RectTransform)item.transform).sizeDelta = size;
			return item;
		}

		/// <summary>
		/// A ScrollPool as its prefab holds it: the ScrollRect beside it scrolls one way only, its
		/// content is the pool's child, and the pool spawns the item template. Returns the content.
		/// </summary>
		static Transform ScrollList(ScrollPool pool, bool horizontal, GameObject item)
		{
			var scroll = pool.GetComponent<ScrollRect>();
			scroll.horizontal = horizontal;
			scroll.vertical = !horizontal;
			scroll.content = pool.content;
			pool.scroll = scroll;
			pool.prefab = item;
			return scroll.content;
		}

		/// <summary>
		/// The store's row template: one chips icon and one diamonds icon per row position; the best
		/// and popular labels sit on the special-offer badge.
		/// </summary>
		static GameObject StoreRow()
		{
			var row = Template<ModuleDialogStoreItem>(new Vector2(600, 120)).GetComponent<ModuleDialogStoreItem>();
			row.txtBest.transform.SetParent(row.specialOffer.transform, false);
			row.txtPopular.transform.SetParent(row.specialOffer.transform, false);
			row.icoChips = Children(row.transform, "icoChips", 3);
			row.icoDiamonds = Children(row.transform, "icoDiamonds", 3);
			return row.gameObject;
		}

		static GameObject[] Children(Transform parent, string name, int count)
		{
			var list = new GameObject[count];
			for (var i = 0; i < count; i++)
			{
				list[i] = new GameObject(name + i);
				list[i].transform.SetParent(parent, false);
			}
			return list;
		}

		/// <summary>
		/// The welcome offer holds one item slot per offer pack the server lists (one), and a close
		/// button.
		/// </summary>
		static void WelcomeOffer(ModuleDialogWelcomeOffer m)
		{
			var item = new GameObject("item0").AddComponent<ModuleDialogWelcomeOfferItem>();
			item.transform.SetParent(m.transform, false);
			Host.Fill(item);
			m.items = new[] { item };
			m.buyButtons = new[] { item.btnBuy };
			CloseButton(m.transform, m.tweenPopup);
		}

		/// <summary>
		/// A close button that hides the dialog's popup (an inspector-wired click).
		/// </summary>
		static void CloseButton(Transform dialog, TweenPopup popup)
		{
			var close = new GameObject("btnClose").AddComponent<Button>();
			close.gameObject.AddComponent<Image>();
			close.transform.SetParent(dialog, false);
			close.onClick.AddPersistentListener(popup, "Hide");
		}

		/// <summary>
		/// A balance card prefab: its root's own RectTransform and CanvasGroup, the value texts in
		/// the double-value group (on a reduce card each in its own part), a close button.
		/// </summary>
		static GameObject BalanceCard(string name, bool reduce)
		{
			var card = new GameObject(name);
			Host.Prefab(card);
			var item = card.AddComponent<BalanceUpdateItem>();
			item.transform = (RectTransform)card.transform;
			item.cg = card.AddComponent<CanvasGroup>();
			Host.Fill(item);
			if (reduce)
			{
				Nest(item.gChips, item.txtChips, item.gDiamonds, item.txtDiamonds);
				Nest(item.valueDouble, item.gChips.transform, item.gSpacer.transform, item.gDiamonds.transform);
			}
			else
			{
				Nest(item.valueDouble, item.txtChips, item.txtDiamonds);
			}
			Child<Button>(card.transform, "btnClose").onClick.AddPersistentListener(item, "Close");
			return card;
		}

		/// <summary>
		/// A blank flag sprite named after the language code.
		/// </summary>
		static Sprite Flag(string lang)
		{
			return Sprite.Create(new Texture2D(4, 4) { name = "flag_" + lang }, new Rect(0, 0, 4, 4), Vector2.zero);
		}

		/// <summary>
		/// The popup templates under the popups module, one per view type and named as PopupApi
		/// asks for them. Each holds an "Area" of the dialog's size with a Text per text property
		/// ("txt" + name; the contact form's fields are inputs, "inp" + name), an Image per icon and
		/// a button per action ("btn" + method), bound to the view as its prefab binds them; the
		/// flags show the control named beside them (IsValid enables it).
		/// </summary>
		static void Popups(ModulePopups m)
		{
			var views = new[] { typeof(ViewButton1), typeof(ViewButton2), typeof(ViewButton1Input), typeof(ViewButton1Tall), typeof(ViewRaffleTicketBuy), typeof(ViewTicketInfo), typeof(ViewTermsConditions) };
			var flags = new Dictionary<string, string>
			{
				{ "IsCloseable", "btnClose" }, { "IsValid", "btnApply" }, { "IsTermsActive", "txtTerms" },
				{ "Item0Active", "btnBuyItem0" }, { "Item1Active", "btnBuyItem1" }, { "Item2Active", "btnBuyItem2" },
			};
			foreach (var type in views)
			{
				var view = (View)new GameObject(type.Name).AddComponent(type);
				view.transform.SetParent(m.transform, false);
				var area = (RectTransform)new GameObject("Area").transform;
				area.SetParent(view.transform, false);
				area.sizeDelta = new Vector2(830, 560);
				var controls = new Dictionary<string, UnityEngine.Object>();
				foreach (var method in type.GetMethods().Where(x => x.DeclaringType != typeof(View) && x.DeclaringType.IsSubclassOf(typeof(View)) && !x.IsSpecialName && !x.Name.StartsWith("On") && x.GetParameters().Length == 0))
				{
					var button = Child<Button>(area, "btn" + method.Name);
					button.onClick.AddPersistentListener(view, method.Name);
					controls[button.name] = button;
				}
				foreach (var property in type.GetProperties().Where(x => x.IsDefined(typeof(BelteNor.Binding.BindableAttribute), true)).OrderBy(x => flags.ContainsKey(x.Name)))
				{
					UnityEngine.Object target = null;
					if (property.PropertyType == typeof(string))
					{
						target = type == typeof(ViewButton1Input) ? (UnityEngine.Object)Child<InputField>(area, "inp" + property.Name) : Child<Text>(area, "txt" + property.Name);
						controls[target.name] = target;
					}
					else if (property.PropertyType == typeof(Sprite))
					{
						target = Child<Image>(area, "img" + property.Name);
					}
					else if (property.Name == "Size")
					{
						target = area;
					}
					else if (flags.ContainsKey(property.Name))
					{
						target = property.Name == "IsValid" ? controls[flags[property.Name]] : ((Component)controls[flags[property.Name]]).gameObject;
					}
					if (target != null)
					{
						Bind(view, property.Name, target);
					}
				}
				if (type == typeof(ViewTermsConditions))
				{
					Bind(view, "IsTermsActive", ((Component)controls["txtConditions"]).gameObject, true);
				}
				if (type == typeof(ViewRaffleTicketBuy))
				{
					// each pack's count and price sit on its buy button
					for (var i = 0; i < 3; i++)
					{
						Nest(((Component)controls["btnBuyItem" + i]).gameObject, (Component)controls["txtItemCount" + i], (Component)controls["txtItemPrice" + i]);
					}
				}
				if (type == typeof(ViewTicketInfo))
				{
					Child<ViewTicketInfoItem>(area, "ticket").TicketNumber = Child<Text>(area.Find("ticket"), "txtNumber");
				}
			}
		}

		static T Child<T>(Transform parent, string name) where T : Component
		{
			var child = new GameObject(name).AddComponent<T>();
			child.transform.SetParent(parent, false);
			Host.Fill(child);
			return child;
		}

		/// <summary>
		/// A binder on the view's own object (it stays active while the controls it switches do not).
		/// </summary>
		static void Bind(BelteNor.Binding.PropertyBindableBehaviourBase view, string property, UnityEngine.Object target, bool invert = false, string match = null)
		{
			var binder = view.gameObject.AddComponent<BelteNor.Binding.PropertyBinder>();
			binder.source = view;
			binder.property = property;
			binder.target = target;
			binder.invert = invert;
			binder.match = match;
		}

		/// <summary>
		/// The partner panel: the details (avatar, league badge, name, chips) beside the invite, and
		/// the league badges.
		/// </summary>
		static void Partner(ModulePanelPartner m)
		{
			Nest(m.details, m.rawAvatar, m.rawLeague, m.txtName, m.txtChips);
			m.leagues = Blanks(LeagueIds);
		}

		/// <summary>
		/// The Lucky Starz panel: the selected raffle's detail view above the list of raffle tiles
		/// (the template the list clones: a toggle of the list's group, with a buy and an info
		/// button wired to its view).
		/// </summary>
		static void Raffle(ModulePanelRaffle m)
		{
			var detail = RaffleTile(m.transform, "detail");
			var list = new GameObject("list", typeof(ToggleGroup)).transform;
			list.SetParent(m.transform, false);
			m.ListItem = RaffleTile(list, "RaffleView");
			m.ListItem.Ref = detail;
			var toggle = m.ListItem.gameObject.AddComponent<Toggle>();
			toggle.group = list.GetComponent<ToggleGroup>();
			toggle.onValueChanged.AddPersistentListener(m.ListItem, "OnClick");
			Child<Button>(m.ListItem.transform, "btnBuy").onClick.AddPersistentListener(m.ListItem, "OnBuyTokens");
			Child<Button>(m.ListItem.transform, "btnInfo").onClick.AddPersistentListener(m.ListItem, "OnInfoClick");
		}

		/// <summary>
		/// A raffle view showing its properties as the prefab binds them: a Text per text ("txt" +
		/// name), the progress as a slider, the icons as images, "yours" while the player holds
		/// tickets and one object per state ("state" + state) shown while the raffle is in it.
		/// </summary>
		static RaffleView RaffleTile(Transform parent, string name)
		{
			var view = new GameObject(name).AddComponent<RaffleView>();
			view.transform.SetParent(parent, false);
			foreach (var property in typeof(RaffleView).GetProperties().Where(x => x.IsDefined(typeof(BelteNor.Binding.BindableAttribute), true)))
			{
				var type = property.PropertyType;
				if (type == typeof(string)) Bind(view, property.Name, Child<Text>(view.transform, "txt" + property.Name));
				if (type == typeof(float)) Bind(view, property.Name, Child<Slider>(view.transform, "sld" + property.Name));
				if (type == typeof(Sprite)) Bind(view, property.Name, Child<Image>(view.transform, "img" + property.Name));
				if (type == typeof(bool)) Bind(view, property.Name, Child<CanvasGroup>(view.transform, "yours").gameObject);
			}
			view.transform.Find("txtTicketsYours").SetParent(view.transform.Find("yours"), false);
			foreach (var state in Enum.GetNames(typeof(RaffleView.States)))
			{
				Bind(view, "State", Child<CanvasGroup>(view.transform, "state" + state).gameObject, false, state);
			}
			return view;
		}

		/// <summary>
		/// The private room dialog: five sub-dialogs, each a CanvasGroup holding its own texts,
		/// inputs and buttons and a close button.
		/// </summary>
		static void PrivateRoom(ModuleDialogPrivateRoom m)
		{
			Nest(m.dialogBuy, m.txtPrice, m.btnBuy,
				m.dialogProlong, m.txtProlongTime, m.txtProlongPrice, m.btnProlong, m.btnProlongCreate,
				m.dialogNewRoom, m.inpNewPwd, m.btnNewCreate,
				m.dialogJoinRoom, m.txtJoinRoomName, m.inpJoinPwd, m.btnJoin,
				m.dialogTip, m.txtTipName, m.inpTipAmount, m.btnTip);
			var dialogs = new[] { m.dialogBuy, m.dialogProlong, m.dialogNewRoom, m.dialogJoinRoom, m.dialogTip };
			m.btnClose = dialogs.Select(d =>
			{
				d.AddComponent<CanvasGroup>();
				var close = new GameObject("btnClose").AddComponent<Button>();
				close.transform.SetParent(d.transform, false);
				return close;
			}).ToArray();
		}

		/// <summary>
		/// Puts the components after each GameObject under it, as the prefab nests them
		/// (e.g. the buttons of a dialog's area).
		/// </summary>
		static void Nest(params UnityEngine.Object[] items)
		{
			Transform area = null;
			foreach (var item in items)
			{
				if (item is GameObject)
				{
					area = ((GameObject)item).transform;
				}
				else
				{
					((Component)item).transform.SetParent(area, false);
				}
			}
		}

		/// <summary>
		/// The daily bonus collect toast: its animator plays a "Collect" clip, the diamonds fly a
		/// path of three points, and the diamond prefab holds a trail (child 0) and an animated
		/// inner part (child 1).
		/// </summary>
		static void BonusCollect(TweenDBCollect t)
		{
			t.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Collect", length = 1f } } };
			t.path2 = Enumerable.Range(0, 3).Select(i => (RectTransform)new GameObject("path" + i).transform).ToList();
			t.path2.ForEach(point => point.SetParent(t.transform, false));
			var diamond = new GameObject("diamond");
			Host.Prefab(diamond);
			new GameObject("trail", typeof(ParticleSystem)).transform.SetParent(diamond.transform, false);
			new GameObject("inner", typeof(Animator)).transform.SetParent(diamond.transform, false);
			t.diamondPrefab = diamond;
		}

		/// <summary>
		/// Smiley ids of the chat's picker ("[id]" in a message, texture "Smile" + id) and the league
		/// ids the server gives (badge textures named after them).
		/// </summary>
		static readonly string[] SmileIds = { "1", "2", "3", "4", "5", "6", "7", "8" };
		static readonly string[] LeagueIds = { "steel", "gold", "platinum", "diamond" };

		static Texture2D[] Blanks(IEnumerable<string> names)
		{
			return names.Select(name => new Texture2D(4, 4) { name = name }).ToArray();
		}

		/// <summary>
		/// The chat panel: its line template, the smiley and league textures, the input and smiley
		/// button in the controls, and the picker's buttons, each wired in the inspector to
		/// PutSmileAndSend with its id.
		/// </summary>
		static void Chat(ModulePanelChat m)
		{
			m.prefabItem = Template<ModulePanelChatItem>(new Vector2(600, 40));
			m.smiles = Blanks(SmileIds.Select(id => "Smile" + id));
			m.leagues = Blanks(LeagueIds);
			Nest(m.chatControls, m.inMessage, m.btnSmile);
			foreach (var id in SmileIds)
			{
				var button = new GameObject("smile" + id, typeof(Image)).AddComponent<Button>();
				button.transform.SetParent(m.chatSmiles.transform, false);
				button.onClick.AddPersistentListener(m, "PutSmileAndSend", id);
			}
		}

		/// <summary>
		/// The gifts panel: its gift toggle template, the snap on the gifts' scroll, and the count
		/// toggles in their group, x1 on.
		/// </summary>
		static void Gifts(ModulePanelGifts m)
		{
			var gift = new GameObject("gift");
			Host.Prefab(gift);
			var item = gift.AddComponent<ModulePanelGiftsItem>();
			item.tog = gift.GetComponent<Toggle>();
			Host.Fill(item);
			m.prefabGift = gift;
			m.giftSnap.scroll = m.giftScroll;
			m.giftScroll.horizontal = true;
			m.giftScroll.vertical = false;
			foreach (var toggle in new[] { m.btnCount1, m.btnCount10, m.btnCount66, m.btnCount188, m.btnCount520, m.btnCount1314 })
			{
				toggle.group = m.togCount;
			}
			// saved with x1 chosen, so the group has no toggle to switch on
			m.btnCount1.isOn = true;
		}

		/// <summary>
		/// Card faces by the codes the server deals: rank A, 2-10, J, Q, K and suit S, H, D, C.
		/// </summary>
		static readonly string[] CardCodes = (
			from suit in new[] { "S", "H", "D", "C" }
			from rank in new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" }
			select rank + suit).ToArray();

		/// <summary>
		/// The baccarat table: six card slots and the faces, one message object per round message
		/// (the bet time's holds the timer), 15 cells on the history board (the count the stats are
		/// asked for), and the win animations' amounts and tap areas.
		/// </summary>
		static void Baccarat(ModulePanelBaccarat m)
		{
			var cards = m.panelCardsContent;
			cards.cards = Children<TweenCard>(cards.transform, "card", 6);
			cards.cardFaces = Blanks(CardCodes);
			var messages = m.panelMessages;
			messages._messages = Enum.GetValues(typeof(MessageItemModel.Types)).Cast<MessageItemModel.Types>().Select(type =>
			{
				var item = new GameObject(type.ToString());
				item.transform.SetParent(messages.transform, false);
				return new MessageItemModel { Item = item, Type = type };
			}).ToArray();
			Nest(messages._messages.First(x => x.Type == MessageItemModel.Types.BET_TIME).Item, messages._betTimeMessageTxt,
				m.animWinYou, m.txtAnimWinYou, m.animHugeWin, m.txtAnimHugeWin);
			m.panelBeatPlate.items = Children<BeatPlateItem>(m.panelBeatPlate.transform, "cell", 15);
			// The winner animations end with their clip (4 s, the time the table waits on them);
			// the you-win animations are tapped away.
			foreach (var anim in new[] { m.animWinPlayer, m.animWinBanker, m.animWinTie })
			{
				anim.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "win", length = 4f } } };
				anim.AddComponent<AnimDeactivate>().autoDisable = true;
				anim.SetActive(false);
			}
			foreach (var anim in new[] { m.animWinYou, m.animHugeWin })
			{
				var deactivate = anim.AddComponent<AnimDeactivate>();
				deactivate.obj = anim;
				var tap = new GameObject("btnTap", typeof(Image)).AddComponent<Button>();
				tap.transform.SetParent(anim.transform, false);
				tap.onClick.AddPersistentListener(deactivate, "Deactivate");
			}
		}

		/// <summary>
		/// count children of parent, each with the component T, its fields filled.
		/// </summary>
		static T[] Children<T>(Transform parent, string name, int count) where T : Component
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				var child = new GameObject(name + i);
				child.transform.SetParent(parent, false);
				var component = child.AddComponent<T>();
				Host.Fill(component);
				return component;
			}).ToArray();
		}

		/// <summary>
		/// Toggles of which one is on at a time: a ToggleGroup beside them.
		/// </summary>
		static void Group(params Toggle[] toggles)
		{
			var group = new GameObject("group").AddComponent<ToggleGroup>();
			group.transform.SetParent(toggles[0].transform.parent, false);
			foreach (var toggle in toggles)
			{
				toggle.group = group;
			}
		}

		/// <summary>
		/// A count text sits in its badge (the code shows and hides the badge).
		/// </summary>
		static void Badge(Text count)
		{
			var badge = new GameObject(count.name + "Badge");
			badge.transform.SetParent(count.transform.parent, false);
			count.transform.SetParent(badge.transform, false);
		}

		/// <summary>
		/// The news carousel: the snap pages the news list's own scroll rect, a page template,
		/// and the paginator holds its dot template as child 0.
		/// </summary>
		static void News(ModuleDialogNews m)
		{
			((RectTransform)m.rectNews.transform).sizeDelta = new Vector2(800, 500);
			m.rectNews.vertical = false;
			m.snapNews.scroll = m.rectNews;
			m.itemPrefab = Template<ModuleDialogNewsItem>(new Vector2(800, 500));
			var item = m.itemPrefab.GetComponent<ModuleDialogNewsItem>();
			Nest(item.details, item.txtDetails);
			m.txtBtnDetails.transform.SetParent(m.btnDetails.transform, false);
			m.paginatorTransform = m.paginator.transform;
			var close = new GameObject("btnClose", typeof(Image)).AddComponent<Button>();
			close.transform.SetParent(m.transform, false);
			m.btnClose = new[] { close };
			new GameObject("dot", typeof(Image)).transform.SetParent(m.paginator.transform, false);
		}

		/// <summary>
		/// The tutorial: the hostess's five poses, an arrow per pointing step, the scripted
		/// table's card slots, and the reward popup fades as a group.
		/// </summary>
		static void Tutorial(ModuleDialogTutorial m)
		{
			m.sprColleens = Enumerable.Range(0, 5).Select(i => Sprite.Create(new Texture2D(400, 800) { name = "hostess" + i }, new Rect(0, 0, 400, 800), Vector2.zero)).ToArray();
			m.transArrows = Parts<RectTransform>(m.transform, "arrow", 5);
			m.cards.cards = Children<TweenCard>(m.cards.transform, "card", 5);
			m.popupReward.AddComponent<CanvasGroup>();
			Nest(m.transRibbon.gameObject, m.txtRibbonLeft, m.txtRibbonRight,
				m.panelBaccarat, m.btnBaccaratPlayer, m.animBaccarat, m.cards, m.txtPlayerScore, m.txtBankerScore,
				m.panelGifts, m.btnGiftSend, m.panelChat, m.inpChat, m.txtChatInput,
				m.popupReward, m.btnRewardCollect, m.txtReward, m.popupFinal, m.btnPopupFinalClose);
			// saved as the tutorial leaves them when it hides
			foreach (var part in new[] { m.panelBaccarat, m.panelGifts, m.panelChat, m.panelDealer, m.popupReward, m.popupFinal, m.animGift, m.animWin.gameObject, m.btnTutorialRoom.gameObject })
			{
				part.SetActive(false);
			}
			foreach (var arrow in m.transArrows)
			{
				arrow.localScale = new Vector3(0f, 0f, 1f);
				arrow.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The league ids, highest first, as the leaderboard's tabs stand.
		/// </summary>
		static readonly string[] Leagues = { "diamond", "platinum", "gold", "steel" };

		/// <summary>
		/// The leaderboard: one tab per league (each with the league icons), rows for a top of
		/// 50, and the blank avatars.
		/// </summary>
		static void Leader(ModuleDialogLeader m)
		{
			m.btns = Leagues.Select(id =>
			{
				var tab = new GameObject("tab_" + id).AddComponent<ModuleDialogLeaderButton>();
				tab.transform.SetParent(m.containerButtons, false);
				Host.Fill(tab);
				tab.icons = LeagueIcons(tab.transform);
				return tab;
			}).ToArray();
			m.items = Enumerable.Range(0, 50).Select(i =>
			{
				var row = new GameObject("row" + i).AddComponent<ModuleDialogLeaderItem>();
				row.transform.SetParent(m.containerList, false);
				Host.Fill(row);
				return row;
			}).ToArray();
			Nest(m.needMore, m.txtNeedMore, m.txtNeedMoreLimits);
			m.texNoAvatar = new Texture2D(4, 4) { name = "texNoAvatar" };
			m.texNoAvatarTop = new Texture2D(4, 4) { name = "texNoAvatarTop" };
		}

		/// <summary>
		/// One icon per league, named by its id (the code shows the one whose name matches).
		/// </summary>
		static GameObject[] LeagueIcons(Transform parent)
		{
			return Leagues.Select(id =>
			{
				var icon = new GameObject(id);
				icon.transform.SetParent(parent, false);
				return icon;
			}).ToArray();
		}

		/// <summary>
		/// The gift stack: its card template, the flying gift's animation, the three fireworks
		/// (188, 520, 1314 gifts) with how long each plays, and the league badges.
		/// </summary>
		static void GiftStack(ModulePanelGiftStack m)
		{
			var card = new GameObject("giftCard");
			Host.Prefab(card);
			var view = card.AddComponent<TweenStackItemView>();
			view.rectTransform = (RectTransform)card.transform;
			view.cg = card.AddComponent<CanvasGroup>();
			Host.Fill(view);
			view.animGiftAmount.runtimeAnimatorController = Clips("num_in");
			m.tweenStack.itemPrefab = card;
			var flight = m.tweenStack.tweenPlayerGift;
			flight.transform = (RectTransform)((Component)flight).transform;
			flight.animator.runtimeAnimatorController = Clips("AnimGift_02");
			flight.particleEnabler.objs = Parts<Transform>(flight.particleEnabler.transform, "sparks", 1).Select(t => t.gameObject).ToArray();
			m.fires = new[] { "fire188", "fire520", "fire1314" }.Select(name => new GameObject(name)).ToArray();
			foreach (var fire in m.fires)
			{
				fire.transform.SetParent(m.transform, false);
				fire.SetActive(false);
			}
			m.fireworksTimes = new[] { 2f, 3f, 4f };
			m.leagues = Blanks(LeagueIds);
		}

		/// <summary>
		/// The dealer's dialog: the top-3 rows (name, photo, value), the chip/diamond icons, the
		/// language flags (sprite names hold the code), the photo paginator's first point, and the
		/// fans' and winners' values, viewers and language in the parts the code shows and hides.
		/// </summary>
		static void DealerDialog(ModuleDialogBroadcaster m)
		{
			m.icoLangs = new[] { "en", "cn", "tw", "th", "ru" }.Select(lang => Sprite.Create(new Texture2D(4, 4) { name = "lang_" + lang }, new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
			m.txtTop3Names = Parts<Text>(m.top3.transform, "txtTop3Name", 3);
			m.imgTop3Photos = Parts<RawImage>(m.top3.transform, "imgTop3Photo", 3);
			m.txtTop3Values = Parts<Text>(m.top3.transform, "txtTop3Value", 3);
			m.imgChipDiamonds = Parts<Image>(m.top3.transform, "imgChipDiamond", 3);
			var paginator = new GameObject("paginator");
			paginator.transform.SetParent(m.transform, false);
			m.imgPaginatorPoint.transform.SetParent(paginator.transform, false);
			Nest(m.infoFans, m.imgTopGift, m.imgLastGift, m.imgTotalDiamonds, m.txtTopGift, m.txtTopGiftCount, m.txtLastGift, m.txtLastGiftCount, m.txtTotalDiamonds, m.txtTotalDiamondsCount,
				m.infoWinners, m.txtMostChipsWonCount, m.imgMostChipsWon, m.txtHandsDrawCount, m.txtTotalChipsWonCount, m.imgTotalChipsWon,
				m.views, m.txtViewerCount, m.lang, m.imgLangFlag, m.txtLang);
		}

		/// <summary>
		/// The profile dialog: its page snap, the stats' two pages (general, baccarat) with one
		/// indicator each, the Facebook login button saved hidden, a close button.
		/// </summary>
		static void ProfileDialog(ModuleDialogProfile m)
		{
			CloseButton(m.transform, m.tweenPopup);
			Pages(m.snap, 1);
			Pages(m.stats.snap, 2);
			m.stats.currentPageIndicators = Parts<Image>(m.stats.transform, "page", 2);
			Nest(m.stats.viewGift, m.stats.viewGiftRaw, m.stats.txtTopGift);
			// Shown by the code on iOS only.
			m.btnFBLogin.gameObject.SetActive(false);
			// The friends tab: its list is the scroll's content, a friend row and the hint that
			// fills the rest of the view are templates.
			var friends = m.friends;
			friends.scroll.content = (RectTransform)friends.content;
			friends.scroll.viewport = (RectTransform)friends.scroll.transform;
			friends.scroll.viewport.sizeDelta = new Vector2(600, 400);
			friends.content.SetParent(friends.scroll.transform, false);
			friends.itemPrefab = Template<ProfileFriendsItem>(new Vector2(600, 100));
			friends.itemHintPrefab = Template<LayoutElement>(new Vector2(600, 100));
		}

		/// <summary>
		/// A snap's scroll with its content holding count pages.
		/// </summary>
		static void Pages(ScrollSnap snap, int count)
		{
			if (snap.scroll.content == null)
			{
				snap.scroll.content = (RectTransform)new GameObject("content").transform;
				snap.scroll.content.SetParent(snap.scroll.transform, false);
			}
			foreach (var page in Parts<Transform>(snap.scroll.content, "page", count))
			{
				((RectTransform)page).sizeDelta = new Vector2(600, 400);
			}
		}

		/// <summary>
		/// count children of parent, name0, name1..., each carrying a T.
		/// </summary>
		static T[] Parts<T>(Transform parent, string name, int count) where T : Component
		{
			var parts = new T[count];
			for (var i = 0; i < count; i++)
			{
				var go = new GameObject(name + i);
				go.transform.SetParent(parent, false);
				parts[i] = go.GetComponent<T>() ?? go.AddComponent<T>();
			}
			return parts;
		}

		static RuntimeAnimatorController Clips(params string[] names)
		{
			return new RuntimeAnimatorController { animationClips = names.Select(name => new AnimationClip { name = name, length = 1f }).ToArray() };
		}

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
				case "pause":
					// The player switches to another app, then back (resume).
					Host.ApplicationFocus(false);
					Host.ApplicationPause(true);
					break;
				case "resume":
					Host.ApplicationPause(false);
					Host.ApplicationFocus(true);
					break;
				case "hold":
					// That many fingers rest on the screen until "hold 0" (five for a second open the console).
					Finger.Hold(parts.Length > 1 ? int.Parse(parts[1]) : 0);
					break;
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
					Console.WriteLine("commands: click NAME, type NAME TEXT, show, hold FINGERS, pause, resume, quit");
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
