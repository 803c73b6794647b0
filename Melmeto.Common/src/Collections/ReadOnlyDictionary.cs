using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmeto.Common.Collections
{
    /// <summary>
    /// Provides a read-only wrapper for an existing <see cref="IDictionary&lt;TKey, TValue&gt;"/>.
    /// </summary>
    /// <typeparam name="TKey">The data type of the keys in the dictionary.</typeparam>
    /// <typeparam name="TValue">The data tye of the values in the dictionary.</typeparam>
    public sealed class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// The wrapper keeps a reference to the dictionary rather than a copy, so changes made
        /// through the original show up here.
        /// </summary>
        private readonly IDictionary<TKey, TValue> m_InnerDictionary;

        /// <summary>
        /// Initialises a new instance of the <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> class.
        /// </summary>
        /// <param name="dictionary">The existing dictionary that is being wrapped.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dictionary"/> is <value>null</value></exception>
        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // Null is rejected here so that later members never need to check the inner dictionary
            // for null.
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            m_InnerDictionary = dictionary;
        }

        #region IDictionary<TKey,TValue> Members

        /// <summary>
        /// Adds an element with the provided key and value to this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.
        /// Not supported.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        public void Add(TKey key, TValue value)
        {
            // Every mutating member throws NotSupportedException instead of passing the call
            // through.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> contains an element with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</param>
        /// <returns><value>true</value> if this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> contains an element with the key; otherwise <value>false</value>.</returns>
        public bool ContainsKey(TKey key)
        {
            return m_InnerDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Gets an <see cref="ICollection&lt;TKey&gt;"/> containing the keys of this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.
        /// </summary>
        public ICollection<TKey> Keys
        {
            // Returns the inner dictionary's own collection. Whether that collection can be
            // changed depends on the inner dictionary, not on this wrapper.
            get { return m_InnerDictionary.Keys; }
        }

        /// <summary>
        /// Removes the element with the specified key from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>. Not supported.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns><value>true</value> if the element is successfully removed; otherwise false.</returns>
        public bool Remove(TKey key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>. This parameter is passed uninitialized.</param>
        /// <returns><value>true</value> if this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> contains an element with the specified key; otherwise, <value>false</value>.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_InnerDictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets an <see cref="ICollection&lt;TValue&gt;"/> containing the values in this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.
        /// </summary>
        public ICollection<TValue> Values
        {
            // As with Keys, this is the inner dictionary's collection, not a copy.
            get { return m_InnerDictionary.Values; }
        }

        /// <summary>
        /// Gets or sets the value associated with the specified key. Not supported.
        /// </summary>
        /// <param name="key">The key of the value to get or set.</param>
        /// <returns>The value of the key/value pair at the specified index.</returns>
        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws whatever the inner dictionary throws, usually
                // KeyNotFoundException.
                return m_InnerDictionary[key];
            }
            set
            {
                // The getter is still available; only assignment is blocked.
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Adds an item to this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> in the form of a <see cref="KeyValuePair&lt;TKey,TValue&gt;"/>.
        /// Not supported.
        /// </summary>
        /// <param name="item">The object to add to this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</param>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes all items from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>. Not supported.
        /// </summary>
        public void Clear()
        {
            // Clear throws like the other mutators.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> contains a specific value.
        /// </summary>
        /// <param name="item">The <see cref="KeyValuePair&lt;TKey,TValue&gt;"/> object to locate in this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</param>
        /// <returns><value>true</value> if <paramref name="item"/> is found in this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>; otherwise, <value>false</value>.</returns>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches on both key and value, as defined by the inner dictionary.
            return m_InnerDictionary.Contains(item);
        }

        /// <summary>
        /// Copies the elements of this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Argument checking is left to the inner dictionary.
            m_InnerDictionary.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.
        /// </summary>
        public int Count
        {
            get { return m_InnerDictionary.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // Always true, whether or not the inner dictionary is writable.
            get { return true; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>. Not supported.
        /// </summary>
        /// <param name="item">The object to remove from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</param>
        /// <returns><value>true</value> if item was successfully removed from this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>; otherwise, <value>false</value>. This method also returns <value>false</value> if <paramref name="item"/> is not found in the original <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</returns>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Returns an enumerator that iterates through this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.
        /// </summary>
        /// <returns>An enumerator that iterates through this <see cref="ReadOnlyDictionary&lt;TKey,TValue&gt;"/>.</returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumeration is live, so changes made through the original while enumerating follow
            // the inner dictionary's rules.
            return m_InnerDictionary.GetEnumerator();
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
