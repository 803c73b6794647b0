using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Melmeto.Common.Collections;
using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// List of reference-type items that raises Modified after every change made through it; reads
    /// and searches raise nothing.
    /// </summary>
    public class PPEList<T> : IList<T> where T : class
    {
        private List<T> internalList;
        public int Count
        {
            get
            {
                if (this.internalList == null)
                {
                    return 0;
                }
                else
                {
                    return this.internalList.Count;
                }
            }
        }
        public T this[int index]
        {
            get
            {
                // An empty list throws here before the range check, so the caller gets the "empty"
                // message instead of the range message.
                if (this.internalList == null || this.internalList.Count <= 0)
                {
                    throw new IndexOutOfRangeException("The collection is empty.");
                }
                if (index < 0 || index >= this.internalList.Count)
                {
                    throw new IndexOutOfRangeException(
                        string.Format("Invalid index of the element in the collection. Expected 0..{0}. Requested: {1}.", this.internalList.Count - 1, index));
                }
                return this.internalList[index];
            }
            set
            {
                if (this.internalList == null || this.internalList.Count <= 0)
                {
                    throw new IndexOutOfRangeException("The collection is empty.");
                }
                if (index < 0 || index >= this.internalList.Count)
                {
                    throw new IndexOutOfRangeException(
                        string.Format("Invalid index of the element in the collection. Expected 0..{0}. Requested: {1}.", this.internalList.Count - 1, index));
                }
                // Modified is raised even when the new value equals the old one.
                this.internalList[index] = value;
                this.OnModified(EventArgs.Empty);
            }
        }
        public event EventHandler Modified;
        /// <summary>
        /// Instantiates the new PPEList object.
        /// </summary>
        public PPEList()
        {
            this.internalList = new List<T>();
        }

        /// <summary>
        /// Instantiates the new PPEList object taking the data from the provided IEnumerable collection.
        /// </summary>
        /// <param name="collection">The initial value of the collection.</param>
        public PPEList(IEnumerable<T> collection)
        {
            // The items are copied, so later changes to the source collection are not seen here,
            // and no Modified event is raised.
            this.internalList = new List<T>(collection);
        }

        /// <summary>
        /// Fires the Modified event.
        /// </summary>
        protected virtual void OnModified(EventArgs args)
        {
            // Handlers are called on the calling thread in subscription order; an exception from a
            // handler reaches the caller after the list has already changed.
            if (this.Modified != null)
            {
                this.Modified(this, args);
            }
        }

        /// <summary>
        /// Adds the object to the collection.
        /// </summary>
        /// <param name="element">The object to be added.</param>
        public T Add(T element)
        {
            this.internalList.Add(element);
            this.OnModified(EventArgs.Empty);
            return element;
        }

        /// <summary>
        /// Adds the objects from the provided collection to the collection.
        /// </summary>
        /// <param name="elements">The collection containing objects to be added.</param>
        public void AddRange(IEnumerable<T> elements)
        {
            // Modified is raised once after all items are added, even when the sequence is empty.
            foreach (T element in elements)
            {
                this.internalList.Add(element);
            }
            this.OnModified(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the provided object from the collection.
        /// </summary>
        /// <param name="element">The object to be removed.</param>
        public void Remove(T element)
        {
            // Nothing sets Cancel on these args, so the early return below is never taken.
            BeforeCollectionChangedEventArgs<T> e = new BeforeCollectionChangedEventArgs<T>(element);
            if (e.Cancel)
            {
                return;
            }
            // Only the first equal item is removed, and Modified is raised even when nothing
            // matched.
            this.internalList.Remove(element);
            this.OnModified(EventArgs.Empty);
        }

        public void Clear()
        {
            this.RemoveAll();
        }

        public void RemoveAll()
        {
            this.internalList.Clear();
            this.OnModified(EventArgs.Empty);
        }

        /// <summary>
        /// Finds the first element in the collection.
        /// </summary>
        /// <returns>The first element in the collection.</returns>
        public T FindFirst()
        {
            // An empty list returns null here.
            if (this.internalList.Count > 0)
            {
                return this.internalList[0];
            }
            return default(T);
        }

        /// <summary>
        /// Matching is by equality, so with duplicates the item after the first match is returned;
        /// an absent or last item gives null.
        /// </summary>
        public T FindNext(T element)
        {
            if (this.internalList.Contains(element) && this.internalList.IndexOf(element) < (this.internalList.Count - 1))
            {
                return this.internalList[this.internalList.IndexOf(element) + 1];
            }
            return default(T);
        }


        /// <summary>
        /// Finds the first element matching the specified criteria.
        /// </summary>
        /// <param name="predicate">The predicate encapsulating the search criteria.</param>
        /// <returns>The first object from the collection matching the criteria.</returns>
        public T FindFirst(Predicate<T> predicate)
        {
            foreach (T element in this.internalList)
            {
                if (predicate(element))
                {
                    return element;
                }
            }
            // A null result means no match or a matching null item.
            return null;
        }

        /// <summary>
        /// Finds all the elements matching the provided criteria in the collection.
        /// </summary>
        /// <param name="predicate">The encapsulation of the search criteria.</param>
        /// <returns>The collection of found elements matching the criteria.</returns>
        public IEnumerable<T> FindAll(Predicate<T> predicate)
        {
            // This runs lazily over the live list, so changing the list while enumerating the
            // result throws.
            foreach (T element in this.internalList)
            {
                if (predicate(element))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Executes the provided method for all the elements in the collection.
        /// </summary>
        /// <param name="action">The method to be executed for all the elements.</param>
        public void ForEach(Action<T> action)
        {
            foreach (T element in this.internalList)
            {
                action(element);
            }
        }

        public void RemoveAll(Predicate<T> predicate)
        {
            // The matches are copied first so that removing items does not change the list being
            // enumerated; Modified is raised once per removed item.
            List<T> toRemove = new List<T>(this.FindAll(predicate));
            foreach (T element in toRemove)
            {
                this.Remove(element);
            }
        }

        /// <summary>
        /// Concatenates all the collection items' strings using the list separator of the current culture.
        /// </summary>
        /// <returns>Concatenated string.</returns>
        public override string ToString()
        {
            // The separator is culture dependent, so the same list can give different text on
            // different machines.
            return this.ToString(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
        }

        public string ToString(string delimiter)
        {
            StringBuilder toReturn = new StringBuilder();
            foreach (T element in this.internalList)
            {
                // Null items are skipped and produce no separator, so ["a", null, "b"] with ","
                // gives "a, b".
                if (element != null)
                {
                    if (toReturn.Length > 0)
                    {
                        toReturn.Append(delimiter);
                        toReturn.Append(" ");
                    }
                    toReturn.Append(element.ToString());
                }
            }
            return toReturn.ToString();
        }
        public IEnumerator<T> GetEnumerator()
        {
            return this.internalList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.internalList.GetEnumerator();
        }
        public int IndexOf(T item)
        {
            return this.internalList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            this.internalList.Insert(index, item);
            this.OnModified(EventArgs.Empty);
        }

        public void RemoveAt(int index)
        {
            this.internalList.RemoveAt(index);
            this.OnModified(EventArgs.Empty);
        }

        public bool Contains(T item)
        {
            return this.internalList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.internalList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Never read-only; every write goes through methods that raise Modified.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        bool ICollection<T>.Remove(T item)
        {
            // Returns whether the item was in the list before the removal.
            bool found = this.internalList.Contains(item);
            this.Remove(item);
            return found;
        }
    }
}
