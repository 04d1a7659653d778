using System.Collections.Generic;
using nCore;
using nModule.nBackend;
using nState;
using Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A module that records when it registers and signals ready when told.
	/// </summary>
	public class RecordingModule : Module
	{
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
			Proxy(root, "late", 2, readyAtOnce: false);
			var parent = Proxy(root, "parent", 1);
			Proxy(parent.embededPrefab.transform, "child", 0);
			Proxy(root, "first", 0);
			Host.Frame();

			Assert.Equal(new[] { "first", "child", "parent", "late" }, RecordingModule.registered);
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
			prop.val = 1;
			prop.val = 2;
			prop.val = 3;
			prop.val = 4;
			Assert.Equal(new[] { 2, 3, 4 }, seen);
			Assert.Equal(new[] { 2, 3 }, until);

			PropTrig trig = new PropTrig();
			var fired = 0;
			trig.Watch(() => fired++);
			trig.Trigger();
			trig.Trigger();
			Assert.Equal(2, fired);
		}

		[Fact]
		public void ListAndDictPropsReportAddedAndWillBeRemoved()
		{
			PropList<string> list = new List<string>();
			var listActions = new List<string>();
			list.Watch((action, index, count) => listActions.Add(action + " " + index + " " + list.Count()));
			list.Add("a");
			list.RemoveAt(0);
			Assert.Equal(new[] { "Added 0 1", "WillBeRemoved 0 1" }, listActions);

			PropDict<string, int> dict = new Dictionary<string, int>();
			var dictActions = new List<string>();
			dict.Watch((action, key, value) => dictActions.Add(action + " " + key + " " + value + " " + dict.Count()));
			dict.Add("k", 5);
			dict.Remove("k");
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

			Assert.False(machine.TryJump("stop"));
			Assert.True(machine.TryJump("go"));
			Assert.False(machine.TryJump("go"));
			Assert.Equal("running", machine.Current.StateId);
			Assert.Equal(new[] { "idle", "running" }, entered);
		}

		[Fact]
		public void ASocketRequestSendsItsFieldsOnTheWire()
		{
			string sent = null;
			nModule.Game.STATE = new State();
			nModule.Game.STATE.backend.actionSend = request => sent = Newtonsoft.Json.JsonConvert.SerializeObject(request);

			new SocketRequestGiftSendAsk("rose", 3, "Rose").Send();

			var json = Newtonsoft.Json.Linq.JObject.Parse(sent);
			Assert.Equal("Gift.sendAsk", (string)json["cmd"]);
			Assert.Equal("rose", (string)json["giftId"]);
			Assert.Equal(3, (int)json["count"]);
		}
	}
}
