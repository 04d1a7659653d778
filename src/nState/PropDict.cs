/*
 * Wraps a caller-supplied Dictionary and raises change events: Add, Remove and Clear go to Watch
 * listeners with a PropCollectionAction, while indexer writes go only to WatchItems listeners.
 * Remove and Clear notify before the dictionary changes, so listeners can still read the entry;
 * Add notifies after. Queries and enumeration pass straight through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using nState;

namespace nState {
	public class PropDict<TKey, TValue> : IEnumerable<KeyValuePair<TKey,TValue>> {

		public delegate void Changed( PropCollectionAction action, TKey key, TValue value );
		public delegate void ChangedItem( TKey key, TValue value );

		/// <summary>
		/// The dictionary is stored, not copied, so edits made on it directly raise no events.
		/// </summary>
		protected Dictionary<TKey, TValue> _dict;
		/// <summary>
		/// Both delegates start as no-op lambdas so they can be invoked without null checks.
		/// </summary>
		Changed dChanged = (a,b,c) => {};
		ChangedItem dChangedItem = (a,b) => {};
		

		public PropDict ( Dictionary<TKey, TValue> dict) {
			_dict = dict;
		}


		#region IMPLICIT
		public static implicit operator PropDict<TKey,TValue> ( Dictionary<TKey, TValue> value ) {
			return new PropDict<TKey,TValue>(value);
		}

		public static implicit operator PropDict<TKey,TValue> ( State.Empty value ) {
			return new PropDict<TKey,TValue>(new Dictionary<TKey, TValue>());
		}
		#endregion


		#region Methods
		public void Add ( TKey key, TValue value ) {
			_dict.Add(key, value);
			dChanged( PropCollectionAction.Added, key, value );
		}

		public void Remove ( TKey key ) {
			// The value is read first so listeners receive it; a missing key throws here, before
			// any listener runs.
			dChanged( PropCollectionAction.WillBeRemoved, key, _dict[key] );
			_dict.Remove(key);
		}

		public void Clear ( ) {
			// Clear has no single entry, so listeners get the default key and value.
			dChanged( PropCollectionAction.WillBeCleared, default(TKey), default(TValue) );
			_dict.Clear();
		}

		public bool ContainsKey ( TKey key ) {
			return _dict.ContainsKey(key);
		}

		public bool ContainsValue ( TValue value ) {
			return _dict.ContainsValue(value);
		}

		public Dictionary<TKey, TValue>.KeyCollection Keys ( ) {
			return _dict.Keys;
		}

		public Dictionary<TKey, TValue>.ValueCollection Values ( ) {
			return _dict.Values;
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator () {
			return (IEnumerator<KeyValuePair<TKey, TValue>>) _dict.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return GetEnumerator();
		}

		public int Count () {
			return _dict.Count;
		}
		#endregion


		#region Indexers
		public TValue this [TKey key] {
			get {
				return _dict[key];
			} 
			set {
				// Only dChangedItem fires, so Watch listeners never see keys added or replaced
				// this way.
				_dict[key] = value;
				dChangedItem(key, value);
			}
		}
		#endregion 


		#region Change methods
		public void Watch ( Changed changed ) {
			dChanged += changed;
		}

		public void StopWatch ( Changed changed ) {
			dChanged -= changed;
		}

		public void WatchItems ( ChangedItem changed ) {
			dChangedItem += changed;
		}

		public void StopWatchItems ( ChangedItem changed ) {
			dChangedItem -= changed;
		}
		#endregion
	}
}
