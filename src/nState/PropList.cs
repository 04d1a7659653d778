/*
 * Wraps a list and reports structural changes to Changed watchers as action, start index and
 * count, and indexer writes to ChangedItem watchers. Additions are reported after the list
 * changes, removals and clears before, so watchers can still read the outgoing items. Sort, reads
 * and enumeration report nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace nState
{
	public class PropList<T> : IEnumerable<T>, IEnumerable
	{
		public delegate void Changed(PropCollectionAction action, int index, int count);

		public delegate void ChangedItem(int index, T value);

		protected List<T> _list;

		/// <summary>
		/// Both start with an empty delegate, so Invoke needs no null check, even after every
		/// watcher is removed.
		/// </summary>
		private Changed dChanged = delegate { };
		private ChangedItem dChangedItem = delegate { };

		public PropList(List<T> list)
		{
			// The list is kept, not copied; changes made to it directly are not reported.
			_list = list;
		}


		public static implicit operator PropList<T>(List<T> value)
		{
			return new PropList<T>(value);
		}

		public static implicit operator PropList<T>(State.Empty value)
		{
			return new PropList<T>(new List<T>());
		}

		public void Add(T item)
		{
			_list.Add(item);
			dChanged.Invoke(PropCollectionAction.Added, _list.Count - 1, 1);
		}

		public void AddRange(IEnumerable<T> items)
		{
			var index = _list.Count;
			_list.AddRange(items);
			// The index passed is the first added item's, as in Add and Insert.
			dChanged.Invoke(PropCollectionAction.Added, index, _list.Count - index);
		}

		public void Insert(int index, T item)
		{
			_list.Insert(index, item);
			dChanged.Invoke(PropCollectionAction.Added, index, 1);
		}

		public void InsertRange(int index, IEnumerable<T> items)
		{
			var size = _list.Count;
			_list.InsertRange(index, items);
			// The count comes from the size change: inserting three items at 2 reports (Added, 2,
			// 3).
			dChanged.Invoke(PropCollectionAction.Added, index, _list.Count - size);
		}

		public void Remove(T item)
		{
			// An absent item is reported at index -1, then List.Remove leaves the list unchanged.
			dChanged.Invoke(PropCollectionAction.WillBeRemoved, _list.IndexOf(item), 1);
			_list.Remove(item);
		}

		public void RemoveAt(int index)
		{
			dChanged.Invoke(PropCollectionAction.WillBeRemoved, index, 1);
			_list.RemoveAt(index);
		}

		public void RemoveRange(int index, int count)
		{
			dChanged.Invoke(PropCollectionAction.WillBeRemoved, index, count);
			_list.RemoveRange(index, count);
		}

		public void Clear()
		{
			// Reports the old count, e.g. (WillBeCleared, 0, 4), and fires even for an empty list
			// with count 0.
			dChanged.Invoke(PropCollectionAction.WillBeCleared, 0, _list.Count);
			_list.Clear();
		}

		public bool Contains(T item)
		{
			return _list.Contains(item);
		}

		public T[] ToArray()
		{
			return _list.ToArray();
		}

		public void Sort(IComparer<T> comparer)
		{
			_list.Sort(comparer);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int IndexOf(T item)
		{
			return _list.IndexOf(item);
		}

		public int Count()
		{
			return _list.Count;
		}

		public T this[int index]
		{
			get { return _list[index]; }
			set
			{
				_list[index] = value;
				// Only ChangedItem watchers hear of a replacement; Changed watchers do not.
				dChangedItem.Invoke(index, value);
			}
		}

		public void Watch(Changed changed)
		{
			dChanged += changed;
		}

		public void StopWatch(Changed changed)
		{
			dChanged -= changed;
		}

		public void WatchItems(ChangedItem changed)
		{
			dChangedItem += changed;
		}

		public void StopWatchItems(ChangedItem changed)
		{
			dChangedItem -= changed;
		}
	}
}
