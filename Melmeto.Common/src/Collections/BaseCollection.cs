/*
 * Wraps a private List<T> so that every change passes through Insert or RemoveAtIndex. The Add
 * overloads and AddRange reach Insert; Remove, RemoveAt, RemoveAll and Clear reach RemoveAtIndex;
 * the indexer setter uses both. Each of those two raises its Before event with a new args object
 * and stops if Cancel is set. Otherwise it changes the list and then raises the after event. Reads
 * and searches go straight to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Melmeto.Common.Collections
{
    /// <summary>
    /// A list that tells its owner about each element added or removed through it: the Before*
    /// events come first and can cancel the change, the Element* events follow once it is done.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public class BaseCollection<T> : IList<T>
    {
        private readonly List<T> m_List = new List<T>();

        public event EventHandler<BeforeCollectionChangedEventArgs<T>> BeforeElementAdded;
        public event EventHandler<BeforeCollectionChangedEventArgs<T>> BeforeElementRemoved;
        public event EventHandler<CollectionChangedEventArgs<T>> ElementAdded;
        public event EventHandler<CollectionChangedEventArgs<T>> ElementRemoved;

        /// <summary>
        /// A subclass can act on or cancel a change by overriding these; an override that does not
        /// call the base keeps the event from its handlers.
        /// </summary>
        protected virtual void OnBeforeElementAdded(BeforeCollectionChangedEventArgs<T> e)
        {
            if (this.BeforeElementAdded != null)
            {
                this.BeforeElementAdded(this, e);
            }
        }

        protected virtual void OnBeforeElementRemoved(BeforeCollectionChangedEventArgs<T> e)
        {
            if (this.BeforeElementRemoved != null)
            {
                this.BeforeElementRemoved(this, e);
            }
        }

        protected virtual void OnElementAdded(CollectionChangedEventArgs<T> e)
        {
            if (this.ElementAdded != null)
            {
                this.ElementAdded(this, e);
            }
        }

        protected virtual void OnElementRemoved(CollectionChangedEventArgs<T> e)
        {
            if (this.ElementRemoved != null)
            {
                this.ElementRemoved(this, e);
            }
        }

        public int Count
        {
            get { return this.m_List.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return this.m_List[index]; }
            // Setting is a removal then an insert, each with its own events. If the removal is
            // cancelled, the new element still goes in front of the old one, so setting index 0 of
            // [a,b] to c gives [c,a,b]. If the insert is cancelled, the old element is gone and
            // Count drops by one.
            set
            {
                this.RemoveAt(index);
                this.Insert(index, value);
            }
        }

        /// <summary>
        /// Adds the element unless a BeforeElementAdded handler cancels; returns the element either way.
        /// </summary>
        public T Add(T element)
        {
            // Inserting at Count appends; the element is returned even when a handler cancelled.
            this.Insert(this.m_List.Count, element);
            return element;
        }

        void ICollection<T>.Add(T element)
        {
            this.Add(element);
        }

        public void AddRange(IEnumerable<T> elements)
        {
            foreach (T element in elements)
            {
                this.Add(element);
            }
        }

        public void Insert(int index, T element)
        {
            // All handlers of one insert share this object, so a later handler can clear a Cancel
            // that an earlier one set.
            var before = new BeforeCollectionChangedEventArgs<T>(element);
            this.OnBeforeElementAdded(before);
            if (before.Cancel)
            {
                return;
            }

            // An index above Count makes this throw after the Before event has already fired.
            this.m_List.Insert(index, element);
            this.OnElementAdded(new CollectionChangedEventArgs<T>(element));
        }

        public bool Remove(T element)
        {
            // Only the first equal element, by the default equality comparer, is removed; false
            // means either absent or cancelled.
            int index = this.m_List.IndexOf(element);
            if (index < 0)
            {
                return false;
            }

            return this.RemoveAtIndex(index);
        }

        public void RemoveAt(int index)
        {
            this.RemoveAtIndex(index);
        }

        /// <summary>
        /// Removes every element the predicate matches; returns how many were removed.
        /// </summary>
        public int RemoveAll(Predicate<T> match)
        {
            int removed = 0;
            // Walks backwards so a removal never shifts an element not yet tested; cancelled
            // removals are not counted. Example: [a,b,a] matching a removes index 2, then index 0,
            // and returns 2.
            for (int index = this.m_List.Count - 1; index >= 0; index--)
            {
                if (match(this.m_List[index]) && this.RemoveAtIndex(index))
                {
                    removed++;
                }
            }

            return removed;
        }

        public void Clear()
        {
            // Cancelled removals stay, so the list need not be empty afterwards.
            for (int index = this.m_List.Count - 1; index >= 0; index--)
            {
                this.RemoveAtIndex(index);
            }
        }

        private bool RemoveAtIndex(int index)
        {
            // Read before any event, so a bad index throws with no event raised.
            T element = this.m_List[index];
            var before = new BeforeCollectionChangedEventArgs<T>(element);
            this.OnBeforeElementRemoved(before);
            if (before.Cancel)
            {
                return false;
            }

            this.m_List.RemoveAt(index);
            this.OnElementRemoved(new CollectionChangedEventArgs<T>(element));
            return true;
        }

        public T FindFirst(Predicate<T> match)
        {
            foreach (T element in this.m_List)
            {
                if (match(element))
                {
                    return element;
                }
            }

            // Also returned when the match is itself the default, such as null, so the result
            // alone cannot tell the two cases apart.
            return default(T);
        }

        public IEnumerable<T> FindAll(Predicate<T> match)
        {
            // A new list, so later changes to this collection do not show in it.
            return this.m_List.FindAll(match);
        }

        public bool Contains(T element)
        {
            return this.m_List.Contains(element);
        }

        public int IndexOf(T element)
        {
            return this.m_List.IndexOf(element);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.m_List.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The elements' own texts joined by the separator.
        /// </summary>
        public string ToString(string separator)
        {
            var builder = new StringBuilder();
            foreach (T element in this.m_List)
            {
                // The separator needs text already written, and Append(object) writes nothing for
                // null, so [null,"a","b"] with "," gives "a,b".
                if (builder.Length > 0)
                {
                    builder.Append(separator);
                }

                builder.Append(element);
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// The element a <see cref="BaseCollection{T}"/> has added or removed.
    /// </summary>
    public class CollectionChangedEventArgs<T> : EventArgs
    {
        public CollectionChangedEventArgs(T changedElement)
        {
            this.ChangedElement = changedElement;
        }

        public T ChangedElement { get; private set; }
    }

    /// <summary>
    /// The element a <see cref="BaseCollection{T}"/> is about to add or remove; Cancel stops the change.
    /// </summary>
    public class BeforeCollectionChangedEventArgs<T> : CollectionChangedEventArgs<T>
    {
        public BeforeCollectionChangedEventArgs(T changedElement)
            : base(changedElement)
        {
        }

        /// <summary>
        /// Starts false; once a Before handler sets it, Insert or RemoveAtIndex returns without
        /// touching the list or raising the after event.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
