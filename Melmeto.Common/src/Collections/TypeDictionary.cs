using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melmeto.Common.Extensions;

namespace Melmeto.Common.Collections
{
    /// <summary>
    /// Represents a collection of key/value pairs that are organised by type.
    /// </summary>
    /// <typeparam name="TValue">The type of values in the dictionary.</typeparam>
    /// <remarks>
    /// The <see cref="TypeDictionary&lt;TValue&gt;"/> does not require exact matches for keys, as the normal dictionary does.
    /// The type dictionary will search up the type hierarchy for a match, so if you add a value for
    /// <value>typeof(Stream)</value>, the lookup for <value>typeof(MemoryStream)</value> will succeed.
    /// If there is no exact match, then the value for the nearest base type will be the value returned.
    /// If no match is found, throws an exception.
    /// </remarks>
    public sealed class TypeDictionary<TValue> : IDictionary<Type, TValue>
    {
        /// <summary>
        /// Holds only the exact types that were added. Base-type matching happens at lookup and is
        /// never stored.
        /// </summary>
        private readonly IDictionary<Type, TValue> m_TypeValues;
        /// <summary>
        /// Created on first use of Keys and cached on a writable instance. The read-only form
        /// makes a fresh snapshot on each read of Keys.
        /// </summary>
        private ICollection<Type> m_Keys;
        private ICollection<TValue> m_Values;
        /// <summary>
        /// Only the private constructor sets this, so instances made with the public constructors
        /// are always writable.
        /// </summary>
        private readonly bool m_ReadOnly;
        
        /// <summary>
        /// Initialises a new instance of the <see cref="TypeDictionary&lt;T&gt;"/> class.
        /// </summary>
        public TypeDictionary()
        {
            m_TypeValues = new Dictionary<Type, TValue>();
        }
        
        /// <summary>
        /// Initialises a new instance of the <see cref="TypeDictionary&lt;T&gt;"/> class with the given initial capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity of the dictionary, must be zero or higher.</param>
        /// <exception cref="ArgumentOutOfRangeException"> <paramref name="capacity"/> is less than zero.</exception>
        public TypeDictionary(int capacity)
        {
            m_TypeValues = new Dictionary<Type, TValue>(capacity);
        }

        /// <summary>
        /// The new instance wraps the given dictionary instead of copying it. CreateReadOnly passes
        /// the TypeDictionary itself, so every operation goes back through the original's members.
        /// </summary>
        private TypeDictionary(IDictionary<Type, TValue> original, bool readOnly)
        {
            m_TypeValues = original;
            m_ReadOnly = readOnly;
        }

        /// <summary>
        /// Looks for the key type or any of its base classes. Interfaces are never checked, because
        /// only BaseType is walked.
        /// </summary>
        private bool InternalContainsKey(Type key)
        {
            IEnumerable<Type> matches = GetTypeHierarchy(key)
                .Where(type => m_TypeValues.ContainsKey(type));

            return matches.Any();
        }

        /// <summary>
        /// Returns the value for the closest matching type. The walk goes from the key type up
        /// towards object, so a value for MemoryStream wins over one for Stream.
        /// </summary>
        private bool InternalTryGetValue(Type key, out TValue value)
        {
            bool containsKey = false;
            value = default(TValue);
            foreach (Type type in GetTypeHierarchy(key))
            {
                // TryGetValue sets value to default on a miss, so a failed walk still leaves value
                // at default.
                if (m_TypeValues.TryGetValue(type, out value))
                {
                    containsKey = true;
                    break;
                }
            }
            return containsKey;
        }

        private void InternalSetItem(Type key, TValue value)
        {
            m_TypeValues[key] = value;
        }

        /// <summary>
        /// Yields the type first, then each BaseType up to object. Interfaces and
        /// typeof(object).BaseType, which is null, end the walk after a single step.
        /// </summary>
        private static IEnumerable<Type> GetTypeHierarchy(Type startType)
        {
            Type currentType = startType;
            while (currentType != null)
            {
                yield return currentType;
                currentType = currentType.BaseType;
            }
        }

        /// <summary>
        /// Every mutating member calls this after its null check, so a null key still gives
        /// ArgumentNullException even on a read-only instance.
        /// </summary>
        private void CheckReadOnly()
        {
            if (m_ReadOnly)
                throw new InvalidOperationException("The dictionary is read-only");
        }

        private ICollection<TValue> GetValuesCollection()
        {
            return m_TypeValues.Values;
        }

        private ICollection<Type> GetKeysCollection()
        {
            if (m_ReadOnly)
            {
                // On a read-only instance this returns a snapshot of the current keys. Keys builds
                // a new one on each read, so later changes to the original appear.
                return new ReadOnlyCollection<Type>(m_TypeValues.Keys.ToArray());
            }
            // On a writable instance this is the live keys collection of the inner dictionary.
            return m_TypeValues.Keys;
        }

        /// <summary>
        /// Gets a new instance of <see cref="TypeDictionary&lt;T&gt;"/> that is read-only.
        /// </summary>
        /// <returns>A <see cref="TypeDictionary&lt;T&gt;"/> that is in read-only mode.</returns>
        /// <remarks>Note that it is not a copy, the instance will be linked to the original instance on which this method is called. If
        /// you add or remove items in the original instance these changes will be reflected in the read-only instance.</remarks>
        public TypeDictionary<TValue> CreateReadOnly()
        {
            // The result shares its storage with this instance and does not copy it. Because the
            // inner dictionary here is this TypeDictionary, lookups on the result walk the type
            // hierarchy twice, which still gives the same answer.
            return new TypeDictionary<TValue>(this, true);
        }

        #region IDictionary<Type,TValue> Members

        /// <summary>
        /// Adds a new item, keyed by the type to the dictionary.
        /// </summary>
        /// <param name="key">The item to use as the key of the new element.</param>
        /// <param name="value">The value of the new element.</param>
        /// <exception cref="ArgumentNullException"> <paramref name="key"/> is null.</exception>
        /// <exception cref="ArgumentException">An element with the same key already exists in the
        /// <see cref="TypeDictionary&lt;TValue&gt;"/>.</exception>
        /// <exception cref="InvalidOperationException"> The dictionary is read-only.</exception>
        public void Add(Type key, TValue value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            CheckReadOnly();
            // Stores the exact type only. A value already stored for a base type does not count as
            // a duplicate.
            m_TypeValues.Add(key, value);
        }

        /// <summary>
        /// Adds a new item to the dictionary, keyed by the type of the first parameter.
        /// </summary>
        /// <param name="keyValue">The object to use as the key of the new element, the key will be the type of this parameter.</param>
        /// <param name="value">The value of the new element.</param>
        /// <exception cref="ArgumentNullException"> <paramref name="keyValue"/> is null.</exception>
        /// <exception cref="ArgumentException">An element with the same key already exists in the
        /// <see cref="TypeDictionary&lt;TValue&gt;"/>.</exception>
        public void Add(object keyValue, TValue value)
        {
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");

            CheckReadOnly();
            // The key is the runtime type of keyValue, not its declared type.
            m_TypeValues.Add(keyValue.GetType(), value);
        }

        /// <summary>
        /// Determines whether the <see cref="TypeDictionary&lt;TValue&gt;"/> contains an item for the given type.
        /// </summary>
        /// <param name="key">The type to locate in the <see cref="TypeDictionary&lt;TValue&gt;"/>.</param>
        /// <returns>true if the <see cref="TypeDictionary&lt;TValue&gt;"/> contains an element with the key otherwise false.</returns>
        /// <remarks>It searches the inheritance hierarchy for the type, starting with the type as the root
        /// moving down the hierarchy until <value>typeof(object)</value>.
        /// So if you add a value for <value>typeof(Stream)</value>, then this method will return true for <value>typeof(MemoryStream)</value>.</remarks>
        public bool ContainsKey(Type key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // This is true whenever a base-type entry matches, even though Keys does not list the
            // queried type.
            return InternalContainsKey(key);
        }

        /// <summary>
        /// Determines whether the <see cref="TypeDictionary&lt;TValue&gt;"/> contains an item for the given object.
        /// </summary>
        /// <param name="value">The object whose derived type will be used to locate in the <see cref="TypeDictionary&lt;TValue&gt;"/>.</param>
        /// <returns>true if the <see cref="TypeDictionary&lt;TValue&gt;"/> contains an element with the key otherwise false.</returns>
        /// <remarks>It searches the inheritance hierarchy for the type, starting with the type as the root
        /// moving down the hierarchy until <value>typeof(object)</value>.
        /// So if you add a value for <value>typeof(Stream)</value>, then this method will return true if the object is a <value>MemoryStream</value>.</remarks>
        public bool ContainsKey(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return InternalContainsKey(value.GetType());
        }

        /// <summary>
        /// Gets an <see cref="ICollection&lt;TKey&gt;"/> containing the key types in the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        public ICollection<Type> Keys
        {
            get { return m_ReadOnly ? GetKeysCollection() : (m_Keys ?? (m_Keys = GetKeysCollection())); }
        }

        /// <summary>
        /// Removes the element with the specified key from the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns>true if the element is successfully removed; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException"> <paramref name="key"/> is null.</exception>
        /// <exception cref="InvalidOperationException"> The dictionary is read-only.</exception>
        public bool Remove(Type key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            CheckReadOnly();
            // Removes only an exact-type entry. A base-type entry that would match at lookup is
            // left in place.
            return m_TypeValues.Remove(key);
        }

        /// <summary>
        /// Removes the element with keyed by the type of the given object from the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        /// <param name="keyValue">The object whose type will be removed from the <see cref="TypeDictionary&lt;TValue&gt;"/>.</param>
        /// <returns>true if the element is successfully removed; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException"> <paramref name="keyValue"/> is null.</exception>
        /// <exception cref="InvalidOperationException"> The dictionary is read-only.</exception>
        public bool Remove(object keyValue)
        {
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");

            CheckReadOnly();
            // Only the entry for exactly this runtime type is removed.
            return m_TypeValues.Remove(keyValue.GetType());
        }

        /// <summary>
        /// Tries to retrieve the value associated with the given type.
        /// </summary>
        /// <param name="key">The key for which to retrieve the value,
        /// The type that will be used to retrieve the value from the dictionary, must not be <value>null</value>.</param>
        /// <param name="value">The value associated with the given type or the default value if no match was found.</param>
        /// <returns>
        /// <value>true</value> if the value was found; otherwise <value>false</value>.
        /// </returns>
        /// <exception cref="ArgumentNullException"> <paramref name="key"/> is null.</exception>
        public bool TryGetValue(Type key, out TValue value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            return InternalTryGetValue(key, out value);
        }

        /// <summary>
        /// Tries to retrieve the value associated with the type of the given object.
        /// </summary>
        /// <param name="keyValue">The object whose type will be used to retrieve the value from the dictionary.</param>
        /// <param name="value">The value associated with the object type or the default value if no match was found.</param>
        /// <returns>
        /// <value>true</value> if the value was found; otherwise <value>false</value>.
        /// </returns>
        /// <exception cref="ArgumentNullException"> <paramref name="keyValue"/> is null.</exception>
        public bool TryGetValue(object keyValue, out TValue value)
        {
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");

            return InternalTryGetValue(keyValue.GetType(), out value);
        }

        /// <summary>
        /// Gets an <see cref="ICollection&lt;TKey&gt;"/> containing the values in the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        public ICollection<TValue> Values
        {
            // Cached on first access. No read-only snapshot is taken for values, unlike Keys.
            get { return m_Values ?? (m_Values = GetValuesCollection()); }
        }

        /// <summary>
        /// Gets or sets the value associated with the specified type.
        /// </summary>
        /// <param name="key">The type for the value to get or set.</param>
        /// <returns>The value of the element that has the specified key.</returns>
        /// <exception cref="ArgumentNullException"> <paramref name="key"/> is null.</exception>
        public TValue this[Type key]
        {
            get
            {
                if (key == null)
                    throw new ArgumentNullException("key");

                TValue value;
                // A hierarchy miss throws KeyNotFoundException rather than returning default.
                if (!InternalTryGetValue(key, out value))
                {
                    throw new KeyNotFoundException();
                }

                return value;
            }
            set
            {
                if (key == null)
                    throw new ArgumentNullException("key");

                CheckReadOnly();
                // Assignment stores the exact type and does not replace a base-type entry, so
                // later lookups for this type and its subclasses find the new value first.
                InternalSetItem(key, value);
            }
        }

        /// <summary>
        /// Gets or sets the value associated with the type of the given object.
        /// </summary>
        /// <param name="keyValue">The object whose type will be used as the key for the value to get or set.</param>
        /// <returns>The value of the element that has the specified key.</returns>
        /// <exception cref="ArgumentNullException"> <paramref name="keyValue"/> is null.</exception>
        public TValue this[object keyValue]
        {
            get
            {
                if (keyValue == null)
                    throw new ArgumentNullException("keyValue");

                TValue value;
                if (!InternalTryGetValue(keyValue.GetType(), out value))
                {
                    throw new KeyNotFoundException();
                }

                return value;
            }
            set
            {
                if (keyValue == null)
                    throw new ArgumentNullException("keyValue");

                CheckReadOnly();
                // The key is the runtime type of keyValue, as in Add(object, TValue).
                InternalSetItem(keyValue.GetType(), value);
            }
        }

        #endregion

        #region ICollection<KeyValuePair<Type,TValue>> Members

        /// <summary>
        /// Adds an item to the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        /// <param name="item">The object to add to the dictionary.</param>
        /// <exception cref="InvalidOperationException"> The dictionary is read-only.</exception>
        public void Add(KeyValuePair<Type, TValue> item)
        {
            CheckReadOnly();
            // A null Type in the pair gets no explicit check here; it is left to the inner
            // dictionary.
            m_TypeValues.Add(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        public void Clear()
        {
            // A read-only instance shares storage with its original, so it must refuse to clear.
            CheckReadOnly();
            m_TypeValues.Clear();
        }

        bool ICollection<KeyValuePair<Type, TValue>>.Contains(KeyValuePair<Type, TValue> item)
        {
            // Exact key-and-value match only; the type hierarchy is not walked here.
            return m_TypeValues.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="TypeDictionary&lt;TValue&gt;"/> to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the dictionary. The
        /// <see cref="Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public void CopyTo(KeyValuePair<Type, TValue>[] array, int arrayIndex)
        {
            m_TypeValues.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        public int Count
        {
            // Counts only the entries that were added, not the types that would match through
            // inheritance.
            get { return m_TypeValues.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TypeDictionary&lt;TValue&gt;"/> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_ReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="TypeDictionary&lt;TValue&gt;"/>.</param>
        /// <returns>
        /// true if item was successfully removed from the <see cref="TypeDictionary&lt;TValue&gt;"/>; otherwise, false. This method also returns false if item is not found in the original <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </returns>
        /// <exception cref="InvalidOperationException"> The dictionary is read-only.</exception>
        public bool Remove(KeyValuePair<Type, TValue> item)
        {
            CheckReadOnly();
            return m_TypeValues.Remove(item);
        }

        #endregion

        #region IEnumerable<KeyValuePair<Type,TValue>> Members

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="TypeDictionary&lt;TValue&gt;"/>.
        /// </summary>
        /// <returns>A <see cref="TypeDictionary&lt;T&gt;"/> enumerator.</returns>
        public IEnumerator<KeyValuePair<Type, TValue>> GetEnumerator()
        {
            return m_TypeValues.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
