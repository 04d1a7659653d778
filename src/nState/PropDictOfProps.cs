/*
 * Specialises PropDict for Prop values so each Prop is also told through OnCollection when it
 * joins or leaves. Add notifies collection watchers first, then the Prop; Remove and Clear tell
 * the Props before the base notifies and removes. Indexer writes and per-item watching only log a
 * warning, so changes go through Add, Remove or Clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace nState {
	// One level deep
	[Serializable]
	public class PropDictOfProps<TKey, TValue> : PropDict<TKey, Prop<TValue>> {
		public PropDictOfProps (  Dictionary<TKey, Prop<TValue>> dictValues = null ) : base ( dictValues ) {}

		#region IMPLICIT
		public static implicit operator PropDictOfProps<TKey,TValue> ( Dictionary<TKey, Prop< TValue>> value ) {
			return new PropDictOfProps<TKey,TValue>(value);
		}

		public static implicit operator PropDictOfProps<TKey,TValue> ( State.Empty value ) {
			return new PropDictOfProps<TKey,TValue>(new Dictionary<TKey, Prop<TValue>>());
		}
		#endregion


		#region Methods
		public void Add ( TKey key,  Prop<TValue> value ) {
			base.Add( key, value );
			value.OnCollection( PropItemAction.Added );
		}

		public new void Remove ( TKey key ) {
			_dict[key].OnCollection( PropItemAction.WillBeRemoved );
			base.Remove(key);
		}

		public new void Clear ( ) {
			// Every Prop gets WillBeRemoved, then base.Clear raises one WillBeCleared for
			// collection watchers.
			foreach( var kv in _dict ) {
				kv.Value.OnCollection( PropItemAction.WillBeRemoved );
			}
			base.Clear();
		}
		#endregion


		#region Indexers
		public new  Prop<TValue> this [TKey key] {
			get {
				return _dict[key];
			} 
			set {
				Debug.LogWarning("You cant rewrite Prop in Collection. Use Add, Remove etc...");
			}
		}
		#endregion 


		public new void WatchItems ( ChangedItem changed ) {
			Debug.LogWarning("You cant watch Collection item change. Watch Prop item.");
		}
	}
}
