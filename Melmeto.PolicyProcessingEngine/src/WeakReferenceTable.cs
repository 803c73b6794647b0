/*
 * Maps keys to values while holding each key only through a WeakReference, so entries go away once
 * their keys are collected. Every operation takes one lock and walks the whole map through
 * WalkAllKeys. WalkAllKeys passes each live key to a callback and then removes entries whose keys
 * have died. Lookups compare keys by default equality rather than by hashing, so they take linear
 * time. Values stay strongly held until that pruning runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    [DebuggerDisplay("Count = {Count}")]
    internal sealed class WeakReferenceTable<TKey, TValue>: IEnumerable<KeyValuePair<TKey, TValue>>
        where TKey: class
    {
        // lock on this
        private readonly object _padlock = new object();

        /// <summary>
        /// Keyed by WeakReference objects, which compare by reference, so a key can only be found
        /// by scanning, and each InternalAdd makes a new entry.
        /// </summary>
        private readonly IDictionary<WeakReference, TValue> _referenceMap = new Dictionary<WeakReference, TValue>();

        private const string LogArea = "ppe.wrt";

        #region Properties

        public int Count
        {
            get
            {
                lock (_padlock)
                {
                    var count = 0;
                    // Counting also prunes dead entries, and the result covers only keys that are
                    // alive at that moment.
                    WalkAllKeys(candidate => ++count);
                    return count;
                }
            }
        }
        #endregion

        #region Indexers

        public TValue this[TKey key]
        {
            get
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                lock (_padlock)
                {
                    var location = FindKeyValue(key);
                    if (!location.HasValue)
                    {
                        throw new KeyNotFoundException();
                    }

                    return location.Value.KeyValue.Value;
                }

            }
            set
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                lock (_padlock)
                {
                    var location = FindKeyValue(key);
                    if (!location.HasValue)
                    {
                        InternalAdd(key, value);
                    }
                    else
                    {
                        // Overwrites the value under the existing WeakReference and leaves the
                        // key's weak handle unchanged.
                        _referenceMap[location.Value.Reference] = value;
                    }
                }
            }

        }
        #endregion

        #region Public methods

        public void Add(TKey key, TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            lock (_padlock)
            {
                // The duplicate check uses the same equality as lookup, so an equal but distinct
                // key object also counts as present.
                if (FindKeyValue(key).HasValue)
                {
                    throw new ArgumentException(string.Format("Duplicate key '{0}'", key));
                }

                InternalAdd(key, value);
            }

        }

        public bool Contains(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            lock (_padlock)
            {
                var location = FindKeyValue(key);
                return location.HasValue;
            }
        }
        #endregion

        #region Private methods

        private TableReference<TKey, TValue>? FindKeyValue(TKey key)
        {
            ExDebug.Print(LogArea, () => string.Format("Attempting to find key {0}", key));

            TableReference<TKey, TValue>? result = default(TableReference<TKey, TValue>?);
            
            // The default comparer uses IEquatable or an overridden Equals, so distinct but equal
            // key objects match.
            var keyComparer = EqualityComparer<TKey>.Default;
            WalkAllKeys(candidate =>
                            {
                                // The walk continues after a match, so every entry is visited and
                                // pruning completes.
                                if (keyComparer.Equals(candidate.KeyValue.Key, key))
                                {
                                    result = candidate;
                                }
                            });

            return result;
        }

        private void InternalAdd(TKey key, TValue value)
        {
            // Only the key is weak; if the value references its key, the key stays reachable and
            // the entry is not pruned.
            _referenceMap.Add(new WeakReference(key), value);
        }

        private void WalkAllKeys(Action<TableReference<TKey, TValue>> liveKeyAction)
        {
            List<WeakReference> deadReferences = null;
            foreach (var keyValuePair in _referenceMap)
            {
                // Target becomes null once the key is collected; keys are never null when added,
                // so null here means dead.
                var tryKey = (TKey)keyValuePair.Key.Target;
                if (tryKey == null)
                {
                    ExDebug.Print(LogArea, "Encountered dead reference; adding to delete list");
                    deadReferences = deadReferences ?? (new List<WeakReference>());
                    deadReferences.Add(keyValuePair.Key);
                }
                else
                {
                    liveKeyAction(new TableReference<TKey, TValue>(keyValuePair.Key, tryKey, keyValuePair.Value));
                }
            }

            // Removal waits until the loop ends, because a Dictionary cannot be changed while it
            // is being enumerated.
            if (deadReferences != null)
            {
                ExDebug.Print(LogArea, "Terminating dead references");
                foreach (var deadReference in deadReferences)
                {
                    _referenceMap.Remove(deadReference);
                }
            }
        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (_padlock)
            {
                // The snapshot is built under the lock, so callers iterate a copy that later
                // changes and collections do not affect.
                var results = new List<KeyValuePair<TKey, TValue>>(_referenceMap.Count);

                WalkAllKeys(candidate => { results.Add(candidate.KeyValue); });

                return results.GetEnumerator();
            }
        }
        #endregion
        
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
