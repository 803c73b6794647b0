using System;
using System.Collections;
using System.ComponentModel;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Collections
{
	/// <summary>
	/// Provides the functionality for implementing collections.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Instances of this type use a dynamic array to store elements.
	/// </para>
	/// </remarks>
	[ListBindable(false)]
	public abstract class ListBase : IList
	{
		private const int DefaultCapacity = 16;

		private object[] m_array;
		private int m_count;

		/// <summary>
		/// The version exists only so enumerators can detect changes. It is not kept across
		/// serialization.
		/// </summary>
		[NonSerialized]
		private int m_version;

		void IList.RemoveAt(int index)
		{
			ListRemoveAt(index);
		}

		void IList.Insert(int index, object value)
		{
			ListInsert(index, value);
		}

		void IList.Remove(object value)
		{
			ListRemove(value);
		}

		bool IList.Contains(object value)
		{
			return ListContains(value);
		}

		void IList.Clear()
		{
			ListClear();
		}

		int IList.IndexOf(object value)
		{
			return ListIndexOf(value);
		}

		int IList.Add(object value)
		{
			return ListAdd(value);
		}

		/// <summary>
		/// Through IList, setting an item is refused only when the list is read-only, not when it
		/// is fixed-size, unlike add, insert, remove and clear.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return ListGetItem(index);
			}
			set
			{
				ListSetItem(index, value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection has a fixed size.
		/// </summary>
		/// <value>
		/// true if the collection has a fixed size; otherwise, false. The default is false.
		/// </value>
		public virtual bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value>
		/// true if the collection is read-only; otherwise, false. The default is false.
		/// </value>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the element at the specified index of the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		/// <exception cref="NotSupportedException">
		/// <para>
		/// The <see cref="ListBase"/> is read-only, or
		/// </para>
		/// <para>
		/// The <see cref="ListBase"/> has a fixed size.
		/// </para>
		/// </exception>
		protected void ListRemoveAt(int index)
		{
			if(IsReadOnly || IsFixedSize)
			{
				throw new NotSupportedException("Cannot remove an item from a ReadOnly or FixedSize list.");
			}
			InternalRemoveAt(index);
		}

		/// <summary>
		/// Inserts an element into the Melmeto.Compression.Utils.Collections.ListBase object at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which <paramref name="value"/> should be inserted.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> to insert.
		/// </param>
		/// <exception cref="NotSupportedException">
		/// <para>
		/// The <see cref="ListBase"/> is read-only, or
		/// </para>
		/// <para>
		/// The <see cref="ListBase"/> has a fixed size.
		/// </para>
		/// </exception>
		protected void ListInsert(int index, object value)
		{
			if(IsReadOnly || IsFixedSize)
			{
				throw new NotSupportedException("Cannot insert an item in a ReadOnly or FixedSize list.");
			}
			InternalInsert(index, value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to remove from the <see cref="ListBase"/>.
		/// </param>
		/// <exception cref="NotSupportedException">
		/// <para>
		/// The <see cref="ListBase"/> is read-only, or
		/// </para>
		/// <para>
		/// The <see cref="ListBase"/> has a fixed size.
		/// </para>
		/// </exception>
		protected void ListRemove(object value)
		{
			if(IsReadOnly || IsFixedSize)
			{
				throw new NotSupportedException("Cannot remove an item from a ReadOnly or FixedSize list.");
			}
			InternalRemove(value);
		}

		/// <summary>
		/// Determines whether the Melmeto.Compression.Utils.Collections.ListBase object contains a specific value.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to locate in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </param>
		/// <returns>
		/// true if the <see cref="object"/> is found in the <see cref="ListBase"/>; otherwise, false.
		/// </returns>
		protected bool ListContains(object value)
		{
			// The search stops at Count, so leftover slots past the end of the backing array never
			// produce false hits. Items are compared with Equals, not by reference.
			return (Array.IndexOf(m_array, value, 0, m_count) != -1);
		}

		/// <summary>
		/// Removes all the elements from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <exception cref="NotSupportedException">
		/// <para>
		/// The <see cref="ListBase"/> is read-only, or
		/// </para>
		/// <para>
		/// The <see cref="ListBase"/> has a fixed size.
		/// </para>
		/// </exception>
		protected void ListClear()
		{
			if(IsReadOnly || IsFixedSize)
			{
				throw new NotSupportedException("Cannot clear a ReadOnly or FixedSize list.");
			}
			InternalClear();
		}

		/// <summary>
		/// Returns the index of a specific value in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to locate in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </param>
		/// <returns>
		/// The index of <paramref name="value"/> if found in the list; otherwise, -1.
		/// </returns>
		protected int ListIndexOf(object value)
		{
			return (Array.IndexOf(m_array, value, 0, m_count));
		}

		/// <summary>
		/// Adds an element to the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to add to the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </param>
		/// <returns>
		/// The position at which the <paramref name="value"/> has been added.
		/// </returns>
		/// <exception cref="NotSupportedException">
		/// <para>
		/// The <see cref="ListBase"/> is read-only, or
		/// </para>
		/// <para>
		/// The <see cref="ListBase"/> has a fixed size.
		/// </para>
		/// </exception>
		protected int ListAdd(object value)
		{
			if(IsReadOnly || IsFixedSize)
			{
				throw new NotSupportedException("Cannot add an item to a ReadOnly or FixedSize list.");
			}
			return InternalAdd(value);
		}

		/// <summary>
		/// Gets the element at the specified index on the native array in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to get.
		/// </param>
		/// <returns>
		/// The element at the specified index.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0 or is equal to or greater than <see cref="Count"/>.
		/// </exception>
		protected object ListGetItem(int index)
		{
			if(index<0 || index>=m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than Count.");
			}
			return m_array[index];
		}

		/// <summary>
		/// Sets the element at the specified index in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to set.
		/// </param>
		/// <param name="value">
		/// The new value of the element at the specified index.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0 or is equal to or greater than <see cref="Count"/>.
		/// </exception>
		/// <exception cref="NotSupportedException">
		/// The <see cref="ListBase"/> is read-only.
		/// </exception>
		protected void ListSetItem(int index, object value)
		{
			// Fixed-size lists may still replace items, because that does not change Count.
			if(IsReadOnly)
			{
				throw new NotSupportedException("Cannot set the value of an item contained in a ReadOnly list.");
			}
			InternalSetItem(index, value);
		}

		/// <summary>
		/// Gets the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		/// <value>
		/// An <see cref="Array"/> used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </value>
		protected Array Array 
		{
			get
			{
				return m_array;
			}
		}

		/// <summary>
		/// Adds a new element to the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		/// <param name="value">
		/// The new value to add.
		/// </param>
		/// <returns>
		/// The index at which the new element was added.
		/// </returns>
		protected int ArrayAdd(object value)
		{
			// ArrayAdd skips OnValidate and every hook, so nulls and cancellation rules are not
			// enforced here. Callers must keep the subclass invariants themselves.
			int index = m_count;
			if(m_count == m_array.Length)
			{
				EnsureCapacity(m_count + 1);
			}
			m_array[index] = value;
			m_count++;
			m_version++;
			return index;
		}

		/// <summary>
		/// Inserts a new element into the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		/// <param name="index">
		/// The position in the native array in which to insert the new element.
		/// </param>
		/// <param name="value">
		/// The new value to insert.
		/// </param>
		protected void ArrayInsert(int index, object value)
		{
			if(index < 0 || index > m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than or equal to Count.");
			}
			if(m_count == m_array.Length)
			{
				EnsureCapacity(m_count + 1);
			}
			if(index < m_count)
			{
				// The tail is shifted right by one before the slot is overwritten. Array.Copy
				// handles the overlapping ranges correctly.
				Array.Copy(m_array, index, m_array, index+1, m_count - index);
			}
			m_array[index] = value;
			m_count++;
			m_version++;
		}

		/// <summary>
		/// Removes an element at the specified index from the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		/// <param name="index">
		/// The position in the native array from which to remove the element.
		/// </param>
		protected void ArrayRemoveAt(int index)
		{
			if(index<0 || index>=m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than Count.");
			}
			// Count is lowered first, so the copy length m_count - index is exactly the number of
			// items after the removed one. For example, with Count 5 and index 1, three items
			// shift left.
			m_count--;
			if(index < m_count)
			{
				Array.Copy(m_array, index+1, m_array, index, m_count - index);
			}
			// The vacated last slot is cleared so the array does not keep the removed object
			// reachable.
			m_array[m_count] = null;
			m_version++;
		}

		/// <summary>
		/// Clears the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </summary>
		protected void ArrayClear()
		{
			// Clearing releases the storage completely. The next add grows the array from 0 to
			// DefaultCapacity.
			m_array = new object[0];
			m_count = 0;
			m_version++;
		}

		/// <summary>
		/// Initializes the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase with the specified values.
		/// </summary>
		/// <param name="objects">
		/// The array of <see cref="object"/> values that represent the initial values.
		/// </param>
		protected void ArrayInit(object[] objects)
		{
			m_count = objects.Length;
			// The new array is sized exactly to the input, with no spare room, so the first later
			// add doubles it. A null objects argument throws NullReferenceException.
			m_array = new object[m_count];
			objects.CopyTo(m_array, 0);
			m_version++;
		}

		/// <summary>
		/// Changes the position in the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase of the specified element.
		/// </summary>
		/// <param name="child">
		/// The element for which to change its position.
		/// </param>
		/// <param name="newIndex">
		/// The position in the native array in which to move the specified element.
		/// </param>
		/// <returns>
		/// true if the position the specified element was changed; false otherwise.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="child"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="child"/> is not a valid element in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </exception>
		internal bool ArraySetChildIndex(object child, int newIndex)
		{
			// This moves an item without raising any hooks. Out-of-range targets are clamped to
			// the first or last position instead of throwing.
			if(child == null)
			{
				throw new ArgumentNullException("child");
			}

			int oldIndex = ListIndexOf(child);

			if(oldIndex == -1)
			{
				throw new ArgumentException("The specified child does not exist in this collection.", "child");
			}

			if(newIndex < 0)
			{
				newIndex = 0;
			}

			if(newIndex >= m_count)
			{
				newIndex = m_count-1;
			}

			if(newIndex == oldIndex)
			{
				return false;
			}

			// Moving earlier shifts the items between newIndex and oldIndex right by one. Moving
			// later shifts the items between them left by one. In both cases the moved child then
			// fills the freed slot at newIndex.
			if(newIndex < oldIndex)
			{
				Array.Copy(m_array, newIndex, m_array, newIndex+1, oldIndex - newIndex);
			}
			else
			{
				Array.Copy(m_array, oldIndex+1, m_array, oldIndex, newIndex - oldIndex);
			}

			m_array[newIndex] = child;
			m_version++;

			return true;
		}

		/// <summary>
		/// Adds an element to the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to add to the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </param>
		/// <returns>
		/// The position at which the <paramref name="value"/> has been added, or -1 if the operation was canceled.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <seealso cref="OnInsert"/>
		/// <seealso cref="OnInsertComplete"/>
		protected internal int InternalAdd(object value)
		{
			OnValidate(value);
			bool cancel = false;
			// OnInsert may change the index by ref. InternalAdd writes at whatever index comes
			// back, without checking it, so an override that moves it away from Count can
			// overwrite an existing slot.
			int index = m_count;
			OnInsert(ref index, value, ref cancel);
			if(! cancel)
			{
				if(m_count == m_array.Length)
				{
					EnsureCapacity(m_count + 1);
				}
				m_array[index] = value;
				m_count++;
				m_version++;
				// If OnInsertComplete throws, the append is rolled back so the list matches its
				// state before the call, and the version is bumped again to invalidate any
				// enumerators.
				try
				{
					OnInsertComplete(index, value);
				}
				catch
				{
					m_count--;
					m_array[m_count] = null;
					m_version++;
					throw;
				}
				return index;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Inserts an element into the Melmeto.Compression.Utils.Collections.ListBase object at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which <paramref name="value"/> should be inserted.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> to insert.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0 or is greater than <see cref="Count"/>.
		/// </exception>
		/// <seealso cref="OnInsert"/>
		/// <seealso cref="OnInsertComplete"/>
		protected internal void InternalInsert(int index, object value)
		{
			// The index is checked before OnInsert runs. An index changed by the hook is used
			// without being checked again.
			if(index < 0 || index > m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than or equal to Count.");
			}
			OnValidate(value);
			bool cancel = false;
			OnInsert(ref index, value, ref cancel);
			if(! cancel)
			{
				if(m_count == m_array.Length)
				{
					EnsureCapacity(m_count + 1);
				}
				if(index < m_count)
				{
					Array.Copy(m_array, index, m_array, index+1, m_count - index);
				}
				m_array[index] = value;
				m_count++;
				m_version++;
				try
				{
					OnInsertComplete(index, value);
				}
				catch
				{
					m_count--;
					// The rollback mirrors the insert: the later items shift back left and the
					// last slot is cleared.
					if(index < m_count)
					{
						Array.Copy(m_array, index + 1, m_array, index, m_count - index);
					}
					m_array[m_count] = null;
					m_version++;
					throw;
				}
			}
		}

		/// <summary>
		/// Removes the element at the specified index of the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0 or is equal to or greater than <see cref="Count"/>.
		/// </exception>
		/// <seealso cref="OnRemove"/>
		/// <seealso cref="OnRemoveComplete"/>
		protected internal void InternalRemoveAt(int index)
		{
			if(index<0 || index>=m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than Count.");
			}
			// The value is captured before the hook so OnRemoveComplete receives the removed
			// object. Unlike insert and set, an exception from OnRemoveComplete is not rolled
			// back.
			object value = m_array[index];
			bool cancel = false;
			OnRemove(index, value, ref cancel);
			if(! cancel)
			{
				m_count--;
				if(index < m_count)
				{
					Array.Copy(m_array, index+1, m_array, index, m_count - index);
				}
				m_array[m_count] = null;
				m_version++;
				OnRemoveComplete(index, value);
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="value">
		/// The <see cref="object"/> to remove from the <see cref="ListBase"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <seealso cref="OnRemove"/>
		/// <seealso cref="OnRemoveComplete"/>
		protected internal void InternalRemove(object value)
		{
			// A null value throws through OnValidate even though nothing could match it. A value
			// that is not in the list is ignored silently.
			OnValidate(value);
			int index = ListIndexOf(value);
			if(index != -1)
			{
				InternalRemoveAt(index);
			}
		}

		/// <summary>
		/// Removes all the elements from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <seealso cref="OnClear"/>
		/// <seealso cref="OnClearComplete"/>
		protected internal void InternalClear()
		{
			bool cancel = false;
			OnClear(ref cancel);
			if(! cancel)
			{
				// OnClearComplete gets no list of removed items. Subclasses that need them must
				// capture them in OnClear.
				m_array = new object[0];
				m_count = 0;
				m_version++;
				OnClearComplete();
			}
		}

		/// <summary>
		/// Sets the element at the specified index in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to set.
		/// </param>
		/// <param name="value">
		/// The new value of the element at the specified index.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is a null reference (Nothing in Visual Basic).
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than 0 or is equal to or greater than <see cref="Count"/>.
		/// </exception>
		/// <seealso cref="OnSet"/>
		/// <seealso cref="OnSetComplete"/>
		protected internal void InternalSetItem(int index, object value)
		{
			if(index<0 || index>=m_count)
			{
				ThrowException.ThrowArgumentOutOfRangeException("index", index, "The index must be greater than or equal to 0 and less than Count.");
			}
			OnValidate(value);
			object oldValue = m_array[index];
			bool cancel = false;
			OnSet(index, oldValue, value, ref cancel);
			if(! cancel)
			{
				m_array[index] = value;
				m_version++;
				// If OnSetComplete throws, the old value is put back. The version stays bumped, so
				// open enumerators still fail.
				try
				{
					OnSetComplete(index, oldValue, value);
				}
				catch
				{
					m_array[index] = oldValue;
					throw;
				}
			}
		}
	
		/// <summary>
		/// Copies the elements of the Melmeto.Compression.Utils.Collections.ListBase to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">
		/// A one-dimensional <see cref="Array"/> that is the destination of the elements copied from the <see cref="ListBase"/>.
		/// </param>
		/// <param name="startIndex">
		/// The zero-based index in <paramref name="array"/> at which copying begins.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <paramref name="array"/> is not long enough, or is an <see cref="Array"/> of the incorrect type.
		/// </exception>
		public void CopyTo(Array array, int startIndex)
		{
			// Only the length is checked here. A wrong element type surfaces from Array.Copy, and
			// a null array throws NullReferenceException.
			if(m_count > (array.GetUpperBound(0) + 1 - startIndex))
			{
				throw new ArgumentException("Destination array is not long enough.");
			}
			Array.Copy(m_array, 0, array, startIndex, m_count);
		}

		/// <summary>
		/// Gets a value indicating whether access to the Melmeto.Compression.Utils.Collections.ListBase object is synchronized (thread-safe).
		/// </summary>
		/// <value>
		/// true if access to the <see cref="ListBase"/> is synchronized; otherwise, false. The default is false.
		/// </value>
		public bool IsSynchronized
		{
			get
			{
				return m_array.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets the number of elements contained in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <value>
		/// The number of elements contained in the Melmeto.Compression.Utils.Collections.ListBase.
		/// </value>
		public int Count
		{
			get
			{
				return m_count;
			}
		}

		/// <summary>
		/// Gets the <see cref="object"/> that can be used to synchronize access to the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <value>
		/// The <see cref="object"/> that can be used to synchronize access to the <see cref="ListBase"/>.
		/// </value>
		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : IEnumerator
		{
			private ListBase m_listBase;
			private int m_currentIndex;
			private int m_version;

			internal Enumerator(ListBase list)
			{
				m_listBase = list;
				m_currentIndex = -1;
				m_version = list.m_version;
			}

			public object Current
			{
				get
				{
					// Current re-checks the bounds on every access, so reading it before MoveNext
					// or after the end throws ArgumentOutOfRangeException.
					return m_listBase.ListGetItem(m_currentIndex);
				}
			}

			public bool MoveNext()
			{
				if(m_version != m_listBase.m_version)
				{
					throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
				}

				m_currentIndex++;
				if(m_currentIndex < m_listBase.m_count)
				{
					return true;
				}
				else
				{
					// The index is pinned at Count so repeated MoveNext calls after the end keep
					// returning false.
					m_currentIndex = m_listBase.m_count;
					return false;
				}
			}

			/// <summary>
			/// Reset does not re-read the list's version, so an enumerator that has already seen a
			/// change stays invalid.
			/// </summary>
			public void Reset()
			{
				m_currentIndex = -1;
			}
		}

		/// <summary>
		/// Initializes a new instance of the Melmeto.Compression.Utils.Collections.ListBase class with no elements.
		/// </summary>
		protected ListBase()
		{
			m_array = new object[0];
		}

		/// <summary>
		/// Initializes a new instance of the Melmeto.Compression.Utils.Collections.ListBase class with the specified initial capacity.
		/// </summary>
		/// <param name="initialCapacity">
		/// The number of elements that the Melmeto.Compression.Utils.Collections.ListBase can initially store.
		/// </param>
		protected ListBase(int initialCapacity)
		{
			// A negative capacity makes the array allocation throw OverflowException.
			m_array = new object[initialCapacity];
		}

		/// <summary>
		/// Initializes a new instance of the Melmeto.Compression.Utils.Collections.ListBase class with the same elements as the specified collection.
		/// </summary>
		/// <param name="template">
		/// The <see cref="ListBase"/> whose elements are copied to the new collection.
		/// </param>
		protected ListBase(ListBase template)
			: this()
		{
			if(template == null)
			{
				throw new ArgumentNullException("template");
			}
			// The copy is sized exactly to Count and shares the element references. The template's
			// spare capacity is not carried over.
			m_count = template.m_count;
			if(m_count != 0)
			{
				m_array = new object[m_count];
				Array.Copy(template.m_array, 0, m_array, 0, m_count);
			}
			else
			{
				m_array = new object[0];
			}
		}

		/// <summary>
		/// Ensures that the native array used internally to store elements in the Melmeto.Compression.Utils.Collections.ListBase object has a minimum initial capacity.
		/// </summary>
		/// <param name="min">
		/// The minimum initial capacity which the native array should have.
		/// </param>
		protected void EnsureCapacity(int min)
		{
			int currentLength = m_array.Length;

			if(currentLength >= min)
			{
				return;
			}

			// Growth doubles the length, or starts at 16 from empty, but never ends below min. For
			// example, length 16 with min 17 gives 32, and length 0 with min 40 gives 40.
			int newLength = currentLength == 0 ? DefaultCapacity : currentLength*2;

			if(newLength < min)
			{
				newLength = min;
			}

			object[] newArray = new object[newLength];
			Array.Copy(m_array, 0, newArray, 0, currentLength);
			m_array = newArray;
		}

		/// <summary>
		/// Performs additional custom processes before inserting a new element in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which <paramref name="value"/> should be inserted.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> to insert.
		/// </param>
		/// <param name="cancel">
		/// The nullable parameter is true if cancels the insert operation and false, otherwise.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when a new element is about to be inserted.
		/// </para>
		/// <para>
		/// You can also set <paramref name="cancel"/> to true to cancel the insert operation. When the insert operation is canceled <see cref="OnInsertComplete"/> is not called.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnInsert(ref int index, object value, ref bool cancel)
		{
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which <paramref name="value"/> should be inserted.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> that was inserted.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when a new element is added.
		/// </para>
		/// <para>
		/// When this method is called, <paramref name="value"/> is already in the collection.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnInsertComplete(int index, object value)
		{
		}

		/// <summary>
		/// Performs additional custom processes before removing an element from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> to remove.
		/// </param>
		/// <param name="cancel">
		/// The nullable parameter is true if cancels the remove operation and false, otherwise.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when an element is about to be removed.
		/// </para>
		/// <para>
		/// You can also set <paramref name="cancel"/> to true to cancel the remove operation. When the remove operation is canceled <see cref="OnRemoveComplete"/> is not called.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnRemove(int index, object value, ref bool cancel)
		{
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to remove.
		/// </param>
		/// <param name="value">
		/// The <see cref="object"/> to remove.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when an element is removed.
		/// </para>
		/// <para>
		/// When this method is called, <paramref name="value"/> has already been removed.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnRemoveComplete(int index, object value)
		{
		}

		/// <summary>
		/// Performs additional custom processes before clearing the contents of the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="cancel">
		/// The nullable parameter is true if cancels the clear operation and false, otherwise.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when all the elements are about to be removed.
		/// </para>
		/// <para>
		/// You can also set <paramref name="cancel"/> to true to cancel the clear operation. When the clear operation is canceled <see cref="OnClearComplete"/> is not called.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnClear(ref bool cancel)
		{
		}

		/// <summary>
		/// Performs additional custom processes after clearing the contents of the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when all the elements are removed.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnClearComplete()
		{
		}

		/// <summary>
		/// Performs additional custom processes before setting an element in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index to set.
		/// </param>
		/// <param name="oldValue">
		/// The old value to be overwritten
		/// </param>
		/// <param name="newValue">
		/// The new value that overwrites the old one.
		/// </param>
		/// <param name="cancel">
		/// The nullable parameter is true if cancels the set operation and false, otherwise.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when an element is about to be overwritten.
		/// </para>
		/// <para>
		/// You can also set <paramref name="cancel"/> to true to cancel the set operation. When the set operation is canceled <see cref="OnSetComplete"/> is not called.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnSet(int index, object oldValue, object newValue, ref bool cancel)
		{
		}

		/// <summary>
		/// Performs additional custom processes after overwriting an element in the Melmeto.Compression.Utils.Collections.ListBase object.
		/// </summary>
		/// <param name="index">
		/// The zero-based index to set.
		/// </param>
		/// <param name="oldValue">
		/// The old value to be overwritten
		/// </param>
		/// <param name="newValue">
		/// The new value that overwrites the old one.
		/// </param>
		/// <remarks>
		/// <para>
		/// By inheriting from this class and overriding this method, you can implement additional custom processes triggered when an element is overwritten.
		/// </para>
		/// <para>
		/// When this method is called, <paramref name="newValue"/> has already overwritten <paramref name="oldValue"/>.
		/// </para>
		/// </remarks>
		/// <seealso cref="OnValidate"/>
		protected virtual void OnSetComplete(int index, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// Performs additional custom processes when validating a value.
		/// </summary>
		/// <param name="value">
		/// The object to validate.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is null.
		/// </exception>
		/// <seealso cref="OnInsert"/>
		/// <seealso cref="OnInsertComplete"/>
		/// <seealso cref="OnRemove"/>
		/// <seealso cref="OnRemoveComplete"/>
		/// <seealso cref="OnClear"/>
		/// <seealso cref="OnClearComplete"/>
		/// <seealso cref="OnSet"/>
		/// <seealso cref="OnSetComplete"/>
		protected virtual void OnValidate(object value)
		{
			// The default validation rejects only null. Overrides that skip calling the base allow
			// null items.
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
		}
	}
}
