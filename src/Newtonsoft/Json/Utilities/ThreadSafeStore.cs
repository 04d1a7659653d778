/*
 * Caches values made by a creator function, one per key, creating each lazily on first request.
 * Reads use the current dictionary without locking. Writes happen under a lock by copying the
 * dictionary, adding the entry and swapping the reference, so a dictionary that readers can see is
 * never changed afterward.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;
        private readonly object _lock = new object();

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }

            _creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (_store == null)
            {
                return AddValue(key);
            }

            TValue value;
            if (!_store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }
            return value;
        }

        private TValue AddValue(TKey key)
        {
            // The creator runs outside the lock, so two callers racing on one key may both run it.
            // The re-check under the lock then hands the second caller the value stored first.
            TValue value = _creator(key);

            lock (_lock)
            {
                if (_store == null)
                {
                    _store = new Dictionary<TKey, TValue>
                    {
                        { key, value }
                    };
                }
                else
                {
                    TValue v;
                    if (_store.TryGetValue(key, out v))
                    {
                        return v;
                    }

                    // Copy-on-write: the old dictionary stays untouched for readers still holding
                    // it, and the new one is published by a single reference assignment.
                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store)
                    {
                        [key] = value
                    };
                    _store = newStore;
                }

                return value;
            }
        }
    }
}
