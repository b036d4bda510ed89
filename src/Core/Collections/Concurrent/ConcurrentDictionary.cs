/*
 * Wraps a plain Dictionary so that every member takes the same private lock before touching it,
 * giving threads a serialized view of one map. Reads that hand data out of the lock (enumeration,
 * Keys, Values) return copies made while locked, so later writes never show up in them or
 * invalidate them. The indexer setter goes through AddOrUpdate, so assigning never throws whether
 * or not the key exists. Add keeps Dictionary's duplicate-key exception. Several members are
 * explicit interface implementations and can only be reached through an IDictionary or ICollection
 * reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace Core.Collections.Concurrent
{
    public class ConcurrentDictionary<TKey,TValue> : IDictionary<TKey,TValue>
    {
        /// <summary>
        /// The single lock guarding Inner; every member below synchronizes on it, so no two
        /// operations on the map overlap.
        /// </summary>
        private readonly object rl = new object();

        // Methods
        public ConcurrentDictionary()
        {
            this.Inner = new Dictionary<TKey,TValue>();
        }

        /// <summary>
        /// ToDictionary throws on duplicate keys, so the source must have unique keys; no lock is
        /// taken because no other thread can see the object yet.
        /// </summary>
        public ConcurrentDictionary(IEnumerable<KeyValuePair<TKey,TValue>> collection)
        {
            this.Inner = collection.ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// Explicit implementation, usable only through an IDictionary reference; the public
        /// surface is Add, AddOrUpdate, Count and the indexer.
        /// </summary>
        bool System.Collections.Generic.IDictionary<TKey,TValue>.ContainsKey(TKey key)
        {
            lock(rl)
            {
                return this.Inner.ContainsKey(key);
            }
        }

        /// <summary>
        /// Throws like Dictionary.Add when the key already exists; use AddOrUpdate or the indexer
        /// to overwrite.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock(rl)
            {
                this.Inner.Add(key, value);
            }
        }

        bool System.Collections.Generic.IDictionary<TKey,TValue>.Remove(TKey key)
        {
            lock(rl)
            {
                return this.Inner.Remove(key);
            }
        }

        /// <summary>
        /// The out value is read while the lock is held, so a true result and its value come from
        /// the same state of the map.
        /// </summary>
        bool System.Collections.Generic.IDictionary<TKey,TValue>.TryGetValue(TKey key, out TValue value)
        {
            lock(rl)
            {
                return this.Inner.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// The check and the write share one lock, so no other thread can add the same key between
        /// them and make Add throw.
        /// </summary>
        public void AddOrUpdate(TKey key, TValue value)
        {
            lock(rl)
            {
                if(this.Inner.ContainsKey(key))
                {
                    this.Inner[key] = value;
                }
                else
                {
                    this.Inner.Add(key, value);
                }
            }
        }

        void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.Add(System.Collections.Generic.KeyValuePair<TKey,TValue> item)
        {
            lock(rl)
            {
                this.Inner.Add(item.Key, item.Value);
            }
        }

        void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.Clear()
        {
            lock(rl)
            {
                this.Inner.Clear();
            }
        }

        bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.Contains(System.Collections.Generic.KeyValuePair<TKey,TValue> item)
        {
            lock(rl)
            {
                return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>)this.Inner).Contains(item);
            }
        }

        /// <summary>
        /// Throws like Dictionary.CopyTo when the array lacks room from arrayIndex on; the copied
        /// pairs reflect one locked moment.
        /// </summary>
        void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.CopyTo(System.Collections.Generic.KeyValuePair<TKey,TValue>[] array, int arrayIndex)
        {
            lock(rl)
            {
                ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>)this.Inner).CopyTo(array, arrayIndex);
            }
        }

        bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.Remove(System.Collections.Generic.KeyValuePair<TKey,TValue> item)
        {
            lock(rl)
            {
                return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>)this.Inner).Remove(item);
            }
        }

        /// <summary>
        /// ToList copies the pairs while locked. The returned enumerator walks that snapshot after
        /// the lock is released, so concurrent writes neither appear in it nor break it.
        /// </summary>
        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey,TValue>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey,TValue>>.GetEnumerator()
        {
            lock(rl)
            {
                return this.Inner.ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock(rl)
            {
                return this.Inner.ToList().GetEnumerator();
            }
        }

        // Properties
        protected System.Collections.Generic.Dictionary<TKey,TValue> Inner { get; private set; }

        /// <summary>
        /// The count is read under the lock but may be stale as soon as the lock is released.
        /// </summary>
        public int Count
        {
            get
            {
                lock(rl)
                {
                    return this.Inner.Count;
                }
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, as Dictionary does; probe with
        /// TryGetValue through the interface instead.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock(rl)
                {
                    return this.Inner[key];
                }
            }
            // Delegates to AddOrUpdate, which takes the lock itself, so no lock is taken here.
            set
            {
                this.AddOrUpdate(key, value);
            }
        }

        bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>.IsReadOnly
        {
            get
            {
                lock(rl)
                {
                    return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,TValue>>)this.Inner).IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Returns an array copy of the keys made under the lock; it is detached from the map, and
        /// as an array it rejects Add and Remove through ICollection.
        /// </summary>
        System.Collections.Generic.ICollection<TKey> System.Collections.Generic.IDictionary<TKey,TValue>.Keys
        {
            get
            {
                lock(rl)
                {
                    return this.Inner.Keys.ToArray<TKey>();
                }
            }
        }

        System.Collections.Generic.ICollection<TValue> System.Collections.Generic.IDictionary<TKey,TValue>.Values
        {
            get
            {
                lock(rl)
                {
                    return this.Inner.Values.ToArray<TValue>();
                }
            }
        }
    }

}
