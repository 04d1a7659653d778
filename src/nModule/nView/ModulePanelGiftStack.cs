/*
 * Shows a timed stack of gift notifications with fireworks for large gifts. GiftStack keeps
 * entries that each expire after lifeTime seconds. A repeat of the same player, gift and receiver
 * refreshes the existing entry instead of adding one. A coroutine polls every 0.25 s while the
 * stack is not empty and raises events on add, update and removal. ModulePanelGiftStack feeds
 * gifts from the state's watchers into GiftStack and mirrors those events into a TweenStack. It
 * also plays one of three firework objects when an item's gift count enters a threshold range.
 */
using nModule.nBackend;
using nState;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using nModule.nView;

[Serializable]
public class GiftStackItem
{
	/// <summary>
	/// Seconds on the realtimeSinceStartup clock. An entry expires once the current time passes
	/// bornTime plus lifeTime.
	/// </summary>
	public float lifeTime;
	public float bornTime;

	public GiftStackItem(PlayerGift data, float bornTime, float lifeTime)
	{
		this.Data = data;
		this.bornTime = bornTime;
		this.lifeTime = lifeTime;
	}

	public PlayerGift Data { get; private set; }
}


public class GiftStack : MonoBehaviour
{
	private const float updateTime = 0.25f;
	private Coroutine stackUpdate;

	public List<GiftStackItem> stack = new List<GiftStackItem>();

	public event Action<GiftStackItem> OnItemAdd;
	public event Action<PlayerGift, bool> OnItemRemove;
	public event Action<GiftStackItem> OnItemUpdate;

	public void Add(GiftStackItem item)
	{
		// Entries match on sender id, gift id and receiver name together.
		var giftStackItem = stack.Find(x =>
			x.Data.player.id == item.Data.player.id &&
			x.Data.gift.id == item.Data.gift.id &&
			x.Data.receiverName == item.Data.receiverName);

		if (giftStackItem != null)
		{
			// A match only has its timer restarted. The update event is raised with the incoming
			// item, and nothing is added.
			UpdateLifeTime(giftStackItem);
			if(OnItemUpdate != null)
				OnItemUpdate(item);
			return;
		}
		else
		{
			stack.Add(item);

			if (OnItemAdd != null)
				OnItemAdd(item);

			// Only one polling coroutine runs at a time. It runs on the shared coroutinator's
			// MonoBehaviour and clears stackUpdate itself when the stack empties.
			if (stackUpdate == null)
				stackUpdate = nModule.Game.STATE.coroutinator.mono.StartCoroutine(StackUpdate(updateTime));
		}
	}

	public void RemoveAt(int index, bool isExpired)
	{
		// An index out of range logs a warning and raises no event.
		if(index < 0 || index >= stack.Count)
		{
			Debug.LogWarning("GiftStack: There is no item at index: " + index);
			return;
		}
		var data = stack[index].Data;
		stack.RemoveAt(index);
		if(OnItemRemove != null)
			OnItemRemove(data, isExpired);
	}

	IEnumerator StackUpdate(float updateTime)
	{
		while (stack.Count > 0)
		{
			for(int i = 0; i < stack.Count; i++)
			{
				// For example, an entry born at 10.0 with a lifeTime of 5 is removed at the first
				// check after 15.0, within about 0.25 s.
				if (Time.realtimeSinceStartup > stack[i].bornTime + stack[i].lifeTime)
				{
					RemoveAt(i, true);
				}
			}

			yield return new WaitForSeconds(updateTime);
		}

		// Reset so that the next Add starts polling again.
		stackUpdate = null;
	}

	void UpdateLifeTime(GiftStackItem item)
	{
		item.bornTime = Time.realtimeSinceStartup;
	}

	public void Clear()
	{
		// Raises no OnItemRemove events. A running coroutine ends at its next check because the
		// stack is empty.
		stack.Clear();
	}
}

namespace nModule.nView
{
	public class ModulePanelGiftStack : ModuleVisible<nState.State.View.Panel.GiftStack>
	{
		public GiftStack giftStack;
		public TweenStack tweenStack;
		public GameObject[] fires;
		private Coroutine coFireworks;
		public float[] fireworksTimes;
		private Dictionary<TweenStackItem, bool[]> fireworkedItems;
		public Texture2D[] leagues;
		public float itemLifetime = 5f;

		Dictionary<string, Texture2D> leagueSprites = new Dictionary<string, Texture2D>();

		protected override void OnRegister()
		{
			BindState(STATE.VIEW.PANEL.giftStack);

			Ready(true);

			state.ShowGift.Watch(Add);
			state.ShowGiftHuge.Watch(AddHuge);

			giftStack.OnItemAdd += onItemAdd;
			giftStack.OnItemRemove += onItemRemove;
			giftStack.OnItemUpdate += onItemUpdate;
			foreach (var league in leagues) leagueSprites.Add(league.name, league);
		}

		void OnDisable()
		{
			giftStack.Clear();
			tweenStack.Clear();
			if(coFireworks != null)
			{
				StopCoroutine(coFireworks);
				coFireworks = null;
			}

			foreach (var go in fires)
				go.SetActive(false);
		}

		void AddHuge(PlayerGift gift)
		{
			// Huge gifts reach the stack 0.25 s later, through the shared coroutinator.
			STATE.coroutinator.mono.StartCoroutine(CR_DelayedAdd(gift, 0.25f));
		}
		IEnumerator CR_DelayedAdd(PlayerGift gift, float delay)
		{
			yield return new WaitForSeconds(delay);
			Add(gift);
		}

		void Add(PlayerGift gift)
		{
			// Gifts are ignored while the panel is inactive, and in the autodeal variant whenever
			// no receiver is named.
			if (!gameObject.activeInHierarchy || variant == "autodeal" && string.IsNullOrEmpty(gift.receiverName))
				return;

			if (!string.IsNullOrEmpty(gift.leagueId) && leagueSprites.ContainsKey(gift.leagueId))
			{
				gift.imgLeague = leagueSprites[gift.leagueId];
			}
			var giftStackItem = new GiftStackItem(gift, Time.realtimeSinceStartup, itemLifetime);
			giftStack.Add(giftStackItem);
		}

		void onItemAdd(GiftStackItem item)
		{
			// A gift counts as the player's own only outside autodeal and only when the profile
			// has a chatPerson.
			bool isMyGift = false;

			if (variant != "autodeal" && STATE.CONT.profile.chatPerson != null)
			{
				isMyGift = item.Data.player.id == STATE.connection.profileId;
			}

			tweenStack.AddItem(item.Data, isMyGift);

			if (fireworkedItems == null)
				fireworkedItems = new Dictionary<TweenStackItem, bool[]>();

			TweenStackItem tweenItem = tweenStack.GetItemByData(item.Data);
			// Three flags per visual item, one per firework level, so each level plays at most
			// once for that item.
			if (!fireworkedItems.ContainsKey(tweenItem))
				fireworkedItems.Add(tweenItem, new bool[3]);

			// Fireworks are only for gifts with no receiver name. The update path checks the same
			// condition.
			if (string.IsNullOrEmpty(item.Data.receiverName))
				ShowFireworks(tweenItem);
		}

		void onItemUpdate(GiftStackItem item)
		{
			tweenStack.UpdateItem(item.Data);

			if (string.IsNullOrEmpty(item.Data.receiverName))
				ShowFireworks(tweenStack.GetItemByData(item.Data));
		}

		void onItemRemove(PlayerGift data, bool isExpired)
		{
			if(fireworkedItems.ContainsKey(tweenStack.GetItemByData(data)))
				fireworkedItems.Remove(tweenStack.GetItemByData(data));
			tweenStack.RemoveItem(data);
		}

		public void ShowFireworks(TweenStackItem item)
		{
			int giftSum = item.giftCount;
			if (fireworksTimes.Length == 0)
				return;

			int index = -1;
			// For example, a count of 600 plays level 1 once. A later update to 1400 plays level
			// 2. A count of 200 after level 0 has played plays nothing.
			if (giftSum >= 188 && giftSum < 520 && !fireworkedItems[item][0])
			{
				index = 0;
				fireworkedItems[item][0] = true;
			}
			else if (giftSum >= 520 && giftSum < 1314 && !fireworkedItems[item][1])
			{
				index = 1;
				fireworkedItems[item][1] = true;
			}
			else if (giftSum >= 1314 && !fireworkedItems[item][2])
			{
				index = 2;
				fireworkedItems[item][2] = true;
			}

			// The level also needs a duration in fireworksTimes, so a shorter array disables the
			// higher levels.
			if (index >= 0 && index < fireworksTimes.Length)
			{
				//Если этот фейерверк уже запущен - не запускаем его
				if (fires[index].activeSelf)
					return;

				// coFireworks holds only the latest run. OnDisable stops that one and hides all
				// fire objects.
				coFireworks = StartCoroutine(CR_TriggerFireworks(fireworksTimes[index], index));
			}
		}

		/// <summary>
		/// The fire object is shown for delay seconds. Then its particle systems stop emitting, and
		/// it is hidden 0.5 s later.
		/// </summary>
		IEnumerator CR_TriggerFireworks(float delay, int index)
		{
			fires[index].SetActive(true);
			yield return new WaitForSeconds(delay);

			var ps = fires[index].GetComponentsInChildren<ParticleSystem>();
			foreach(var p in ps)
				p.Stop();

			yield return new WaitForSeconds(0.5f);
			fires[index].SetActive(false);
		}
	}
}
