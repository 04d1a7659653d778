/*
 * List of Prop values that, beside its base's list notices, tells each item through OnCollection
 * when it is added, about to be removed, or shifted to another index. Its indexer setter and
 * WatchItems only log a warning, so items change by removing and adding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nState
{
	public class PropListOfProps<T> : PropList<Prop<T>>
	{
		public PropListOfProps(List<Prop<T>> list) : base(list)
		{
		}

		public static implicit operator PropListOfProps<T>(List<Prop<T>> value)
		{
			return new PropListOfProps<T>(value);
		}

		public static implicit operator PropListOfProps<T>(State.Empty value)
		{
			return new PropListOfProps<T>(new List<Prop<T>>());
		}

		/// <summary>
		/// These members hide rather than override, so calls through a
		/// PropList&lt;Prop&lt;T&gt;&gt; reference skip the per-item notices.
		/// </summary>
		public new void Add(Prop<T> item)
		{
			base.Add(item);
			item.OnCollection(PropItemAction.Added);
		}

		public new void AddRange(IEnumerable<Prop<T>> items)
		{
			base.AddRange(items);
			// items is enumerated a second time here, after the base has added them.
			foreach (Prop<T> item in items)
			{
				item.OnCollection(PropItemAction.Added);
			}
		}

		public new void Insert(int index, Prop<T> item)
		{
			base.Insert(index, item);
			item.OnCollection(PropItemAction.Added);
			int ii = _list.Count;
			// Items after the insertion shifted by one: inserting at 1 into [a, b, c] marks b and
			// c Moved.
			for (int i = index + 1; i < ii; i++)
			{
				_list[i].OnCollection(PropItemAction.Moved);
			}
		}

		public new void InsertRange(int index, IEnumerable<Prop<T>> items)
		{
			int count = 0;
			base.InsertRange(index, items);
			foreach (Prop<T> item in items)
			{
				count++;
				item.OnCollection(PropItemAction.Added);
			}

			int ii = _list.Count;
			// Items from index + count onward are the ones pushed back by the insert.
			for (int i = index + count; i < ii; i++)
			{
				_list[i].OnCollection(PropItemAction.Moved);
			}
		}

		public new void Remove(Prop<T> item)
		{
			// Items after the removed one are told they moved, as in RemoveAt; an absent item
			// (index -1) moves none.
			int index = _list.IndexOf(item);
			// The item is told before removal, even when it is not in the list.
			item.OnCollection(PropItemAction.WillBeRemoved);
			base.Remove(item);
			int ii = _list.Count;
			for (int i = index; i >= 0 && i < ii; i++)
			{
				_list[i].OnCollection(PropItemAction.Moved);
			}
		}

		public new void RemoveAt(int index)
		{
			_list[index].OnCollection(PropItemAction.WillBeRemoved);
			base.RemoveAt(index);
			int ii = _list.Count;
			for (int i = index; i < ii; i++)
			{
				// After removal the item now at index has shifted too, so the loop starts there.
				_list[i].OnCollection(PropItemAction.Moved);
			}
		}

		public new void RemoveRange(int index, int count)
		{
			int to = index + count;
			// Each outgoing item hears first, while still listed; afterward the items that slid
			// down to index onward are marked Moved.
			for (int i = index; i < to; i++)
			{
				_list[i].OnCollection(PropItemAction.WillBeRemoved);
			}

			base.RemoveRange(index, count);
			to = _list.Count;
			for (int i = index; i < to; i++)
			{
				_list[i].OnCollection(PropItemAction.Moved);
			}
		}

		public new void Clear()
		{
			foreach (Prop<T> item in _list)
			{
				item.OnCollection(PropItemAction.WillBeRemoved);
			}

			base.Clear();
		}

		public new void WatchItems(ChangedItem changed)
		{
			Debug.LogWarning("You cant watch Collection item change. Watch Prop item instead.");
		}

		public new Prop<T> this[int index]
		{
			get { return _list[index]; }
			set { Debug.LogWarning("You cant rewrite Prop in Collection. Instead use Add, Remove etc..."); }
		}
	}
}
