using System.Collections.Generic;
using nCore;
using nModule.nBackend;
using nState;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A module that records when it registers and signals ready when told.
	/// </summary>
	public class RecordingModule : Module
	{
		/// <summary>
		/// These are static and shared by every test, so NewScene clears them before each scene is
		/// built.
		/// </summary>
		public static List<string> registered = new List<string>();
		public static Dictionary<string, RecordingModule> byName = new Dictionary<string, RecordingModule>();
		public bool readyAtOnce = true;

		protected override void OnRegister()
		{
			registered.Add(name);
			byName[name] = this;
			SetMeta(new State.Meta());
			if (readyAtOnce)
			{
				Ready();
			}
		}

		public void ReadyNow()
		{
			Ready();
		}
	}

	public class CoreTests
	{
		static Main scene;

		/// <summary>
		/// Builds a proxy under parent. Priority picks its load group. Without a prefab it has
		/// nothing to load. With readyAtOnce false the module stays unready until ReadyNow is
		/// called.
		/// </summary>
		static ModuleProxy Proxy(Transform parent, string name, int priority, bool withPrefab = true, bool readyAtOnce = true)
		{
			var proxy = new GameObject(name).AddComponent<ModuleProxy>();
			proxy.transform.SetParent(parent, false);
			proxy.autoloadPriority = priority;
			if (withPrefab)
			{
				proxy.embededPrefab = new GameObject(name);
				Host.Prefab(proxy.embededPrefab);
				proxy.embededPrefab.AddComponent<RecordingModule>().readyAtOnce = readyAtOnce;
			}
			return proxy;
		}

		static Transform NewScene()
		{
			Host.Reset();
			RecordingModule.registered.Clear();
			RecordingModule.byName.Clear();
			var root = new GameObject("Main");
			scene = root.AddComponent<Main>();
			return root.transform;
		}

		[Fact]
		public void MainLoadsGroupsInOrderChildrenFirstAndIsReadyAfterTheLastReady()
		{
			var root = NewScene();
			// The proxies are added out of priority order, so the order they register in comes
			// from their priority and not from their sibling order.
			Proxy(root, "late", 2, readyAtOnce: false);
			var parent = Proxy(root, "parent", 1);
			// The child sits inside the parent's prefab and must register before the parent does.
			Proxy(parent.embededPrefab.transform, "child", 0);
			Proxy(root, "first", 0);
			Host.Frame();

			Assert.Equal(new[] { "first", "child", "parent", "late" }, RecordingModule.registered);
			// "late" has not signalled ready yet, so Main is not ready either.
			Assert.False(scene.STATE._meta.isReady.val);
			RecordingModule.byName["late"].ReadyNow();
			Assert.True(scene.STATE._meta.isReady.val);
		}

		[Fact]
		public void AProxyWithoutPrefabIsSkippedAndTheLaterGroupsLoad()
		{
			var root = NewScene();
			Proxy(root, "broken", 0, withPrefab: false);
			Proxy(root, "next", 1);
			Host.Frame();
			// The second frame gives a group the chance to load after the one that was skipped.
			Host.Frame();

			Assert.Equal(new[] { "next" }, RecordingModule.registered);
			Assert.True(scene.STATE._meta.isReady.val);
		}

		[Fact]
		public void PropsNotifyChangesOnlyAndWatchUntilEndsOnTrue()
		{
			Prop<int> prop = 1;
			var seen = new List<int>();
			prop.Watch(v => seen.Add(v));
			var until = new List<int>();
			prop.WatchUntil(v => { until.Add(v); return v == 3; });
			// Setting the value it already holds notifies no watcher, so 1 is never seen.
			prop.val = 1;
			prop.val = 2;
			prop.val = 3;
			prop.val = 4;
			Assert.Equal(new[] { 2, 3, 4 }, seen);
			// WatchUntil drops its watcher once the callback returns true at 3, so 4 never reaches
			// it.
			Assert.Equal(new[] { 2, 3 }, until);
			// A one-time watcher that watches again while it runs is called on the next change.
			var once = new List<int>();
			Prop<int>.Changed rewatch = null;
			// The watcher arms itself again only while it has seen fewer than 2 values. For 5, 6
			// and 7 it therefore sees 5 and 6 and misses 7.
			rewatch = v => { once.Add(v); if (once.Count < 2) prop.WatchOneTime(rewatch); };
			prop.WatchOneTime(rewatch);
			prop.val = 5;
			prop.val = 6;
			prop.val = 7;
			Assert.Equal(new[] { 5, 6 }, once);

			PropTrig trig = new PropTrig();
			var fired = 0;
			trig.Watch(() => fired++);
			trig.Trigger();
			trig.Trigger();
			Assert.Equal(2, fired);

			// A one-time watcher that watches again while it runs is called on the next trigger.
			var rearmed = 0;
			PropTrig.Changed again = null;
			again = () =>
			{
				if (++rearmed < 2)
				{
					trig.WatchOneTime(again);
				}
			};
			trig.WatchOneTime(again);
			trig.Trigger();
			trig.Trigger();
			trig.Trigger();
			Assert.Equal(2, rearmed);
		}

		[Fact]
		public void ListAndDictPropsReportAddedAndWillBeRemoved()
		{
			PropList<string> list = new List<string>();
			var listActions = new List<string>();
			// The count is read inside the callback. It is 1 after Add, still 1 for WillBeRemoved
			// because the item is not yet gone, and AddRange reports once, at index 0, with both
			// items already in.
			list.Watch((action, index, count) => listActions.Add(action + " " + index + " " + list.Count()));
			list.Add("a");
			list.RemoveAt(0);
			list.AddRange(new[] { "b", "c" });
			Assert.Equal(new[] { "Added 0 1", "WillBeRemoved 0 1", "Added 0 2" }, listActions);

			// Every prop after a removed one is told it moved, by RemoveAt as by Remove.
			PropListOfProps<int> props = new List<Prop<int>>();
			var moves = new List<string>();
			for (var i = 0; i < 4; i++)
			{
				Prop<int> item = i;
				item.WatchInCollection(action =>
				{
					if (action == PropItemAction.Moved)
					{
						moves.Add(item.val + " at " + props.IndexOf(item));
					}
				});
				props.Add(item);
			}
			// With 0..3 in the list, removing index 0 moves 1, 2 and 3 to 0, 1 and 2. Removing
			// props[1], which holds 2, then moves 3 to 1. IndexOf already gives the new place when
			// Moved is reported.
			props.RemoveAt(0);
			props.Remove(props[1]);
			Assert.Equal(new[] { "1 at 0", "2 at 1", "3 at 2", "3 at 1" }, moves);

			PropDict<string, int> dict = new Dictionary<string, int>();
			var dictActions = new List<string>();
			dict.Watch((action, key, value) => dictActions.Add(action + " " + key + " " + value + " " + dict.Count()));
			dict.Add("k", 5);
			dict.Remove("k");
			// The dictionary still holds "k" when WillBeRemoved is reported, so the count is 1.
			Assert.Equal(new[] { "Added k 5 1", "WillBeRemoved k 5 1" }, dictActions);
		}

		[Fact]
		public void StateMachineTakesOnlyTheTransitionsOfTheCurrentState()
		{
			var entered = new List<string>();
			var machine = new StateMachine<string>();
			machine.State("idle").OnEnter(() => entered.Add("idle")).Jump("go", "running");
			machine.State("running").OnEnter(() => entered.Add("running")).Jump("stop", "idle");
			machine.Start();

			// "stop" belongs only to running and "go" only to idle, so each fails in the other
			// state.
			Assert.False(machine.TryJump("stop"));
			Assert.True(machine.TryJump("go"));
			Assert.False(machine.TryJump("go"));
			Assert.Equal("running", machine.Current.StateId);
			Assert.Equal(new[] { "idle", "running" }, entered);

			// Going back enters each state again with the values it was first entered with.
			var back = new StateMachine<string>();
			back.State("list").OnEnter(() => entered.Add("list")).Jump("open", "item");
			back.State<int>("item").OnEnter(id => entered.Add("item " + id)).Jump("more", "info");
			back.State("info").OnEnter(() => entered.Add("info"));
			entered.Clear();
			back.Start();
			Assert.True(back.TryJump("open", 7));
			Assert.True(back.TryJump("more"));
			// Two steps back go from info to item and on to list, and item is entered again with
			// the 7 it was opened with.
			back.TryJumpBack();
			back.TryJumpBack();
			Assert.Equal(new[] { "list", "item 7", "info", "item 7", "list" }, entered);
		}

		/// <summary>
		/// Runs frames until Time.time passes now plus seconds. The sleep keeps each loop from
		/// spinning.
		/// </summary>
		static void FramesFor(float seconds)
		{
			var end = Time.time + seconds;
			while (Time.time < end)
			{
				Host.Frame();
				System.Threading.Thread.Sleep(5);
			}
		}

		[Fact]
		public void AStillFingerKeepsThePinchZoom()
		{
			Host.Reset();
			var pinch = new GameObject("photo").AddComponent<PinchScaler>();
			pinch.transform.localScale = new Vector3(2f, 2f, 1f);
			// One finger held still for 0.2 s must leave the 2x scale alone. The finger is
			// released in finally so later tests do not start with it down.
			Finger.Hold(1);
			try
			{
				FramesFor(0.2f);
			}
			finally
			{
				Finger.Hold(0);
			}
			Assert.Equal(2f, pinch.transform.localScale.x);
		}

		[Fact]
		public void AnAutohidingScrollbarLeavesOtherScrollListenersOnDisable()
		{
			Host.Reset();
			var scroll = new GameObject("list").AddComponent<ScrollRect>();
			var bar = new GameObject("scrollbar").AddComponent<ScrollbarAutohide>();
			bar.scrollRect = scroll;
			// The bar gets one frame to start before our listener is added and the bar is
			// disabled.
			Host.Frame();
			var heard = 0;
			scroll.onValueChanged.AddListener(v => heard++);
			bar.gameObject.SetActive(false);
			scroll.onValueChanged.Invoke(Vector2.zero);
			// Only the test's own listener is left, and it must still hear the change after the
			// bar is disabled.
			Assert.Equal(1, heard);
		}

		/// <summary>
		/// A vertical snap over five pages of 400 in a view of 400, its content hanging from the
		/// view's top edge as in a vertical scroll view.
		/// </summary>
		[Fact]
		public void AVerticalSnapMovesTheWayTheFingerDoes()
		{
			Host.Reset();
			var snap = new GameObject("snap").AddComponent<ScrollSnap>();
			var view = (RectTransform)snap.transform;
			// With the top pivot and top anchors, page i starts 400·i down the content, so page 3
			// lies at y 1200 and page 4, the last, at 1600.
			view.sizeDelta = new Vector2(600, 400);
			view.pivot = new Vector2(0.5f, 1f);
			var content = (RectTransform)new GameObject("content").transform;
			content.SetParent(view, false);
			content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1f);
			content.sizeDelta = new Vector2(600, 2000);
			snap.gameObject.AddComponent<ScrollRect>().content = content;
			for (var i = 0; i < 5; i++)
			{
				var page = (RectTransform)new GameObject("page" + i).transform;
				page.SetParent(content, false);
				page.sizeDelta = new Vector2(600, 400);
			}
			snap.direction = ScrollDirection.Vertical;
			snap.swipeFixedAmount = true;
			Host.Frame();

			// An upward swipe moves a block of pages on.
			snap.OnEndDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(0, 50) });
			Assert.Equal(3, snap.PageIndex);
			FramesFor(0.5f);
			Assert.Equal(1200f, content.anchoredPosition.y);

			// From the bottom an earlier page is still reached.
			content.anchoredPosition = new Vector2(0, 1600);
			snap.SnapTo(1);
			FramesFor(0.5f);
			Assert.Equal(400f, content.anchoredPosition.y);

			// Pulled past the top, it settles on the first page.
			snap.swipeFixedAmount = false;
			snap.maxPageOffset = 1;
			content.anchoredPosition = Vector2.zero;
			snap.OnBeginDrag(new PointerEventData(EventSystem.current));
			content.anchoredPosition = new Vector2(0, -100);
			snap.OnEndDrag(new PointerEventData(EventSystem.current));
			FramesFor(0.5f);
			Assert.Equal(0, snap.PageIndex);
			Assert.Equal(0f, content.anchoredPosition.y);
		}

		[Fact]
		public void ASocketRequestSendsItsFieldsOnTheWire()
		{
			string sent = null;
			nModule.Game.STATE = new State();
			// A new State is set so Send goes through this capture and not through any earlier
			// test's backend.
			nModule.Game.STATE.backend.actionSend = request => sent = Newtonsoft.Json.JsonConvert.SerializeObject(request);

			new SocketRequestGiftSendAsk("rose", 3, "Rose").Send();

			var json = Newtonsoft.Json.Linq.JObject.Parse(sent);
			Assert.Equal("Gift.sendAsk", (string)json["cmd"]);
			Assert.Equal("rose", (string)json["giftId"]);
			Assert.Equal(3, (int)json["count"]);
		}

		[Fact]
		public void AnErrorWhoseRequestIdIsNoGuidIsParsedWithoutThrowing()
		{
			var parser = new BackendParser(false);
			// "42" is no GUID. Record.Exception returns null only when Parse throws nothing.
			Assert.Null(Record.Exception(() => parser.Parse("{\"cmd\":\"error\",\"requestId\":\"42\",\"text\":\"wrong data\"}")));
		}
	}
}
