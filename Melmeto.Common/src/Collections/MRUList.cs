using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Melmeto.Common.Extensions;

namespace Melmeto.Common.Collections
{
    /// <summary>
    /// Represents a most recently used (MRU) list, that stores a list of unique items. When an item is added, deleted, or
    /// accessed, its last accessed date is updated. When required, the least recently used items can be purged
    /// to maintain the MRU list size. Once the list has reached the maximum number of items, the older items will be
    /// considered for purging when new items are added.
    /// </summary>
    /// <typeparam name="T">
    /// The data type of the items in the list. Must support <c>IComparable&lt;T&gt;</c> for sorting, and lookup.
    /// </typeparam>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    public class MRUList<T> : ICollection<T> where T : IComparable<T>
    {
        /// <summary>
        /// Used by the parameterless constructor and by the constructor that takes only a source
        /// collection.
        /// </summary>
        private const int defaultMaxMRU = 16;

        /// <summary>
        /// Kept sorted by MRUDataComparer, newest access first, with ties broken by value; the
        /// indexer and the enumerator read it in this order.
        /// </summary>
        private readonly IList<MRUData> m_MRUList;
        private readonly int m_MaxItems;
        /// <summary>
        /// Maps each item to the exact MRUData stored in m_MRUList. BinarySearch can find the list
        /// entry only because the map holds the same timestamp, so the two must always be updated
        /// together.
        /// </summary>
        private readonly IDictionary<T, MRUData> m_MRUItemMap;
        /// <summary>
        /// Handlers are stored through EventRaiser, so the public events below only forward to
        /// these fields.
        /// </summary>
        private EventRaiser<MRUPurgingEventArgs<T>> m_Purging = EventRaiser<MRUPurgingEventArgs<T>>.Create();
        private EventRaiser<MRUPurgedEventArgs<T>> m_Purged = EventRaiser<MRUPurgedEventArgs<T>>.Create();

        /// <summary>
        /// Initialises a new instance of the <see cref="MRUList&lt;T&gt;"/> class that is empty and has the default
        /// initial capacity. Defaults to a maximum MRU storage size of 16.
        /// </summary>
        public MRUList()
            : this(defaultMaxMRU)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MRUList&lt;T&gt;"/> class that is empty and has the specified
        /// initial capacity.
        /// </summary>
        /// <param name="maxItems">
        /// The maximum number of items to store in the MRU list. This size must be greater than zero.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The size of <paramref name="maxItems"/> is less than or equal to zero.
        /// </exception>
        public MRUList(int maxItems)
        {
            // Zero is rejected because Add purges whenever Count reaches MaxItems, and with a
            // limit of zero no item could ever be held.
            if (maxItems <= 0)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            m_MRUList = new List<MRUData>();
            m_MRUItemMap = new Dictionary<T, MRUData>();
            m_MaxItems = maxItems;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MRUList&lt;T&gt;"/> class that contains elements copied from
        /// the specified collection and that has Has a maximum MRU storage size of 16 items.
        /// </summary>
        /// <param name="source">
        /// The collection whose elements are copied to the new list. If <paramref name="source"/> is
        /// <value>null</value>, then there are not elements copied to the list.
        /// </param>
        public MRUList(IEnumerable<T> source)
            : this(defaultMaxMRU, source)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MRUList&lt;T&gt;"/> class that contains elements copied from
        /// the specified collection and that has has the specified maximum MRU storage size.
        /// </summary>
        /// <param name="maxItems">
        /// The maximum number of items to store in the MRU list. This size must be greater than zero.
        /// </param>
        /// <param name="source">
        /// The collection whose elements are copied to the new list. If <paramref name="source"/> is
        /// <value>null</value>, then there are not elements copied to the list.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The size of <paramref name="maxItems"/> is less than or equal to zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="source"/> has duplicate values.
        /// </exception>
        public MRUList(int maxItems, IEnumerable<T> source)
            : this(maxItems)
        {
            // A null source gives an empty list. Each item goes through Add, so a duplicate throws
            // ArgumentException, and a source longer than maxItems purges the older entries as it
            // loads.
            if (source != null)
            {
                foreach (T item in source)
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Offers entries to Purging, oldest first, until enough have been chosen to leave room for
        /// one more item. Handlers may skip an entry (Continue) or stop the whole scan (Cancel).
        /// Entries chosen before a Cancel are still removed.
        /// </summary>
        private MRUPurgeAction PurgeItems()
        {
            MRUPurgeAction purgeAction = MRUPurgeAction.Default;

            // Capacity is only a size hint. With Count 16 and MaxItems 16 it reserves room for 1
            // entry.
            List<MRUData> purgeItems = new List<MRUData>(Count - MaxItems + 1);

            // The list is sorted newest first, so walking it in reverse offers the oldest entry
            // first. Enumerable.Reverse buffers the items, so the Remove calls made later cannot
            // disturb this sequence.
            IEnumerable<MRUData> reverseMRUList = m_MRUList.Reverse();
            bool needsPurging = true;
            foreach (MRUData item in reverseMRUList)
            {
                MRUPurgingEventArgs<T> eventArgs = new MRUPurgingEventArgs<T>(item.Value, item.LastAccessed);
                OnPurging(eventArgs);
                switch (eventArgs.Action)
                {
                    case MRUPurgeAction.Cancel:
                        purgeAction = MRUPurgeAction.Cancel;
                        // This break leaves only the switch. The check below sees needsPurging
                        // false, so the scan stops here and Cancel is returned.
                        needsPurging = false;
                        break;
                    case MRUPurgeAction.Continue:
                        // Inside a switch, continue moves on to the next loop iteration, so the
                        // entry is kept and the needsPurging check is skipped.
                        continue;
                    default:
                        purgeItems.Add(item);
                        // Stops once the removals leave room for exactly one new item. With Count
                        // 16 and MaxItems 16, the scan stops after 1 removal, since 16 + 1 - 1 ==
                        // 16.
                        if ((Count + 1 - purgeItems.Count) == MaxItems)
                        {
                            needsPurging = false;
                        }
                        break;
                }

                if (!needsPurging)
                {
                    break;
                }
            }

            // Purged is raised after Remove, so handlers run once the item has left the list.
            foreach (MRUData item in purgeItems)
            {
                Remove(item.Value);
                OnPurged(new MRUPurgedEventArgs<T>(item.Value, item.LastAccessed));
            }

            return purgeAction;
        }

        /// <summary>
        /// Raises the <see cref="Purging"/> event.
        /// </summary>
        /// <param name="e">An <see cref="MRUPurgingEventArgs&lt;T&gt;"/> that contains the event data.</param>
        protected virtual void OnPurging(MRUPurgingEventArgs<T> e)
        {
            m_Purging.Raise(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Purged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="MRUPurgedEventArgs&lt;T&gt;"/> that contains the event data.</param>
        protected virtual void OnPurged(MRUPurgedEventArgs<T> e)
        {
            m_Purged.Raise(this, e);
        }

        /// <summary>
        /// Occurs just prior to an item being purged from the list.
        /// </summary>
        public event EventHandler<MRUPurgingEventArgs<T>> Purging
        {
            add { m_Purging.AddHandler(value); }
            remove { m_Purging.RemoveHandler(value); }
        }

        /// <summary>
        /// Occurs after an item has been purged from the list.
        /// </summary>
        public event EventHandler<MRUPurgedEventArgs<T>> Purged
        {
            add { m_Purged.AddHandler(value); }
            remove { m_Purged.RemoveHandler(value); }
        }

        /// <summary>
        /// Gets the maximum number of items the most recently used list can store. Items in the list will be removed
        /// when the number of added items exceeds <see cref="MaxItems"/>.
        /// </summary>
        public int MaxItems
        {
            get { return m_MaxItems; }
        }

        /// <summary>
        /// Gets the item at the specified <paramref name="index"/> in the most recently used list.
        /// The items are sorted such that the leftmost item is the last accessed.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than 0.-or-index is equal to or greater than
        /// <see cref="MRUList&lt;T&gt;.Count"/>.
        /// </exception>
        public T this[int index]
        {
            get
            {
                // The check is explicit so the exception names this index and states the valid
                // range, rather than coming from the inner list.
                if (index < 0 || index >= m_MRUList.Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Index outside the range of the list");
                }
                return m_MRUList[index].Value;
            }
        }

        /// <summary>
        /// Updates the date and time the item was last accessed to be
        /// <value>DateTime.Now</value>. If the specified item is not in the MRU list, the list is not modified.
        /// </summary>
        /// <param name="item">The item whose last accessed date will be updated.</param>
        public void UpdateLastAccessed(T item)
        {
            UpdateLastAccessed(item, DateTime.Now);
        }

        /// <summary>
        /// Updates the last datetime the item was accessed to be the supplied value. If the specified
        /// item is not in the MRU list, the list is not modified.
        /// </summary>
        /// <param name="item">The item whose last accessed date will be updated.</param>
        /// <param name="lastAccessed">The <see cref="DateTime"/> of when the item was last accessed.</param>
        public void UpdateLastAccessed(T item, DateTime lastAccessed)
        {
            MRUData mruData;
            // An item that is not in the list is ignored, as the summary states.
            if (m_MRUItemMap.TryGetValue(item, out mruData))
            {
                // The search uses the stored MRUData, with its old timestamp, so the current
                // position is found in the time-ordered list.
                int existingIndex = m_MRUList.BinarySearch(mruData, MRUDataComparer.Default);

                if (existingIndex >= 0)
                {
                    MRUData newMruData = new MRUData(item, lastAccessed);

                    // Remove the mru data
                    m_MRUList.RemoveAt(existingIndex);
                    // The item is taken out of both the list and the map before it is re-added,
                    // because Dictionary.Add would throw on a key that is still present.
                    m_MRUItemMap.Remove(item);

                    // Insert the new last access date
                    int newIndex = m_MRUList.BinarySearch(newMruData, MRUDataComparer.Default);
                    // The new entry cannot already be in the list after the removal, so
                    // BinarySearch returns the complement of the insertion point. ~newIndex turns
                    // that into the index that keeps the list sorted.
                    m_MRUList.Insert(~newIndex, newMruData);
                    m_MRUItemMap.Add(item, newMruData);
                }
            }
        }

        #region ICollection<T> Members

        /// <summary>
        /// Adds an item to the MRU list. If the maximum amount of MRU items have been added, the oldest item will
        /// be removed.
        /// </summary>
        /// <param name="item">The item to be added to the list.</param>
        /// <exception cref="ArgumentException">  
        /// <paramref name="item"/> already exists in the MRU list.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// The list has reached the maximum number of items and older items cannot be purged
        /// (as instructed by <see cref="Purging"/> event handlers).
        /// </exception>
        public void Add(T item)
        {
            // The duplicate check runs before any purge, so a rejected item never causes other
            // entries to be removed.
            if (m_MRUItemMap.ContainsKey(item))
            {
                throw new ArgumentException("Item already exists in the collection");
            }

            // Purging happens only when the list is full. If Purging handlers keep enough entries,
            // PurgeItems may return Default without freeing a slot, and then the list grows past
            // MaxItems.
            if (Count >= MaxItems)
            {
                var purgeAction = PurgeItems();
                if (purgeAction == MRUPurgeAction.Cancel)
                {
                    throw new InvalidOperationException("The list has reached the maximum number of items and older items cannot be purged");
                }
            }

            // The implicit conversion stamps the item with DateTime.Now, so a new item always
            // sorts at or near the front.
            MRUData mruData = item;
            int index = m_MRUList.BinarySearch(mruData, MRUDataComparer.Default);
            m_MRUList.Insert(~index, mruData);
            m_MRUItemMap.Add(item, mruData);
        }

        /// <summary>
        /// Removes all items from the MRU list.
        /// </summary>
        public void Clear()
        {
            m_MRUList.Clear();
            m_MRUItemMap.Clear();
        }

        /// <summary>
        /// Determines whether an item is in the MRU list.
        /// </summary>
        /// <param name="item">
        /// The item to locate in the MRU list. The value can be null.
        /// </param>
        /// <returns><value>true</value> if <paramref name="item"/> is found in the MRU list; otherwise <value>false</value>.</returns>
        public bool Contains(T item)
        {
            return item != null && m_MRUItemMap.ContainsKey(item);
        }

        /// <summary>
        /// Copies the items of the MRU list to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array"/> that is the destination of the items copied from the list The
        /// <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is <value>null</value>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="arrayIndex"/>is less than zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="array"/> is multidimensional.
        /// -or -
        /// <paramref name="arrayIndex"/> is equal to or greater than the length of <paramref name="array"/>.
        /// -or -
        /// The number of elements in the source <see cref="ICollection"/> is greater than the available space from
        /// <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.
        /// </exception>       
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies a snapshot in MRU order, newest first. Argument checks and their exceptions
            // come from Array.CopyTo.
            T[] itemArray = m_MRUList.Select(data => data.Value).ToArray();
            itemArray.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of items in the MRU list.
        /// </summary>
        public int Count
        {
            get { return m_MRUList.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the list is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific item from the MRU list.
        /// </summary>
        /// <param name="item">The item to remove from the list.</param>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the list; otherwise, <value>false</value>.
        /// This method also returns false if item is not found in the list.
        /// </returns>
        public bool Remove(T item)
        {
            bool success = false;

            MRUData mruData;
            
            
            if (m_MRUItemMap.TryGetValue(item, out mruData))
            {
                // The stored MRUData is searched for, rather than the bare item, because the list
                // is ordered by timestamp first.
                int existingIndex = m_MRUList.BinarySearch(mruData, MRUDataComparer.Default);

                if (existingIndex >= 0)
                {
                    m_MRUList.RemoveAt(existingIndex);
                    m_MRUItemMap.Remove(item);
                    success = true;
                }
            }

            return success;
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the MRU list.
        /// </summary>
        /// <returns>A <see cref="MRUList&lt;T&gt;"/> enumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Wraps the List enumerator, so changing the list while enumerating throws as it would
            // for List<T>.
            return new MRUEnumerator(m_MRUList.GetEnumerator());
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion

        /// <summary>
        /// An immutable pairing of an item with its access time. Any change in access time means
        /// replacing the entry, never mutating it.
        /// </summary>
        [Serializable]
        private struct MRUData
        {
            private readonly T m_Value;
            private readonly DateTime m_LastAccessed;

            public MRUData(T value)
                : this(value, DateTime.Now)
            {
            }

            public MRUData(T value, DateTime lastAccessed)
            {
                m_Value = value;
                m_LastAccessed = lastAccessed;
            }

            public T Value
            {
                get { return m_Value; }
            }

            public DateTime LastAccessed
            {
                get { return m_LastAccessed; }
            }

            /// <summary>
            /// Lets Add treat a bare item as a new entry accessed now.
            /// </summary>
            public static implicit operator MRUData(T value)
            {
                return new MRUData(value);
            }

            public static explicit operator T(MRUData data)
            {
                return data.Value;
            }
        }

        private class MRUDataComparer : IComparer<MRUData>
        {
            private static MRUDataComparer s_Default = new MRUDataComparer();

            public static MRUDataComparer Default
            {
                get { return s_Default; }
            }

            #region IComparer<MRUData> Members

            /// <summary>
            /// The DateTime comparison is negated so the most recently accessed entry sorts first.
            /// The value comparison makes the order total, so two items with equal timestamps still
            /// have distinct positions and BinarySearch can find each one.
            /// </summary>
            public int Compare(MRUData x, MRUData y)
            {
                int result;
                result = -Comparer<DateTime>.Default.Compare(x.LastAccessed, y.LastAccessed);

                if (result != 0)
                {
                    return result;
                }

                return Comparer<T>.Default.Compare(x.Value, y.Value);
            }

            #endregion
        }

        /// <summary>
        /// Exposes only the values of the inner MRUData enumerator, so callers never see the
        /// timestamps.
        /// </summary>
        private class MRUEnumerator : IEnumerator<T>
        {
            private readonly IEnumerator<MRUData> m_InnerEnumerator;

            public MRUEnumerator(IEnumerator<MRUData> innerEnumerator)
            {
                m_InnerEnumerator = innerEnumerator;
            }

            #region IEnumerator<T> Members

            public T Current
            {
                // Uses the explicit operator on MRUData to unwrap the value.
                get { return (T)m_InnerEnumerator.Current; }
            }

            public void Dispose()
            {
                m_InnerEnumerator.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return m_InnerEnumerator.MoveNext();
            }

            public void Reset()
            {
                m_InnerEnumerator.Reset();
            }

            #endregion
        }
    }
}
