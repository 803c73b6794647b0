using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;

namespace Melmeto.Common.ConcurrentCollections
{
    /// <summary>
    /// Represents a lock-free concurrent queue for many reader threads and many writer threads.
    /// <para>Based on a lock-free linked-list queue algorithm, using Interlocked.CompareExchange
    /// to move the head and tail nodes.</para>
    /// </summary>
    /// <typeparam name="T">The type of the element stored in the queue.</typeparam>
    public class ConcurrentQueue<T> : IConcurrentCollection<T>
    {
        private class Node
        {
            public T Value;
            public Node Next;
        }

        /// <summary>
        /// A sentinel node. The first real item is always head.Next, and the queue is empty when
        /// head and tail are the same node.
        /// </summary>
        private Node head = new Node();
        private Node tail;
        private readonly object syncRoot = new object();
		/// <summary>
		/// Shared by every queue of the same T. New nodes are taken from it; dequeued nodes are not
		/// returned, since another thread may still hold them.
		/// </summary>
		private static readonly NodeObjectPool pool = new NodeObjectPool();
        /// <summary>
        /// Changed with Interlocked after each link or unlink, so it can briefly lag the linked
        /// list under concurrent use.
        /// </summary>
        private int count;

        /// <summary>
        /// Initializes a new instance of the ConcurrentQueue{T} class.
        /// </summary> 
        public ConcurrentQueue()
        {
            // Head and tail start on the same sentinel, which is the empty state.
            tail = head;
        }

        /// <summary>
        /// Initializes a new instance of the ConcurrentQueue{T} class
        /// that contains elements copied from the specified enumerable.
        /// </summary>
        /// 
        /// <param name="enumerable">The enumerable to copy elements from.</param>
        /// 
        public ConcurrentQueue(IEnumerable<T> enumerable)
            : this()
        {
            foreach (T item in enumerable)
            {
                Enqueue(item);
            }
        }

        #region Private Methods

        private IEnumerator<T> InternalGetEnumerator()
        {
            var myHead = head;
            // Walks the live links without taking a snapshot, so items added or removed during
            // the walk may or may not be seen.
            while ((myHead = myHead.Next) != null)
            {
                yield return myHead.Value;
            }
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return InternalGetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return InternalGetEnumerator();
        }

        /// <summary>
        /// Marks a cell as garbage, eligible to be reused once it and all prior items are read.
        /// </summary>
        private static Node DeRez(Node x)
        {
            // Clears the value so the pool does not keep the dequeued item alive, and clears the
            // link so a reused node starts with no successor.
            x.Value = default(T);
            x.Next = null;
            return x;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the ConcurrentQueue{T}.
        /// </summary>
        /// <returns>An enumerator that iterates through the ConcurrentQueue{T}.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return InternalGetEnumerator();
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the ConcurrentQueue{T} elements to an existing one-dimensional <see cref="T:System.Array"></see>,
        /// starting at the specified array index.
        /// </summary>
        /// <param name="array">
        /// 
        /// The one-dimensional Array that is the destination of the elements copied from
        /// the ConcurrentQueue{T}. The Array must have zero-based indexing.
        /// </param><param name="index">
        /// The zero-based index in array at which copying begins.
        /// </param><exception cref="T:System.ArgumentNullException">
        /// array is a null reference (Nothing in Visual Basic).
        /// </exception><exception cref="T:System.ArgumentOutOfRangeException">
        /// index is less than zero.
        /// </exception><exception cref="T:System.ArgumentException">
        /// 
        /// array is multidimensional.
        /// 
        /// -or-
        /// 
        /// array does not have zero-based indexing.
        /// 
        /// -or-
        /// 
        /// index is equal to or greater than the length of the arraynumber of elements in the 
        /// source ConcurrentQueue{T}is greater than the available space from index to the end of
        /// the destination array.
        /// 
        /// -or- 
        /// 
        /// The type T cannot be cast automatically to the type of the destination array.
        /// </exception>
        void ICollection.CopyTo(Array array, int index)
        {
            var dest = array as T[];
            // An array that is not a T[] is filled from a snapshot, which throws the exceptions
            // listed above.
            if (dest != null) CopyTo(dest, index);
            else ToArray().CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return true; }
        }

        object ICollection.SyncRoot
        {
            get { return syncRoot; }
        }

        #endregion

        /// <summary>
        /// Gets the number of elements contained in the ConcurrentQueue{T}.
        /// </summary>
        /// <returns>The number of elements contained in the ConcurrentQueue{T}.</returns>       
        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Gets a value that indicates whether the ConcurrentQueue{T} is empty.
        /// </summary>
        /// <returns>true if the ConcurrentQueue{T} is empty; otherwise, false.</returns>  
        public bool IsEmpty
        {
            get { return count == 0; }
        }

        /// <summary>
        /// Copies the ConcurrentQueue{T} elements to an existing one-dimensional Array,
        /// starting at the specified array index.
        /// </summary>
        /// <param name="dest">
        /// The one-dimensional Array that is the destination of the elements copied from
        /// the ConcurrentQueue{T}. The Array must have zero-based indexing.
        /// </param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// array is a null reference (Nothing in Visual Basic).
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// index is less than zero.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        /// 
        /// array is multidimensional.
        /// 
        /// -or-
        /// 
        /// array does not have zero-based indexing.
        /// 
        /// -or-
        /// 
        /// index is equal to or greater than the length of the arraynumber of elements in the 
        /// source ConcurrentQueue{T}is greater than the available space from index to the end of
        /// the destination array.
        /// 
        /// -or- 
        /// 
        /// The type T cannot be cast automatically to the type of the destination array.
        /// </exception>
        public void CopyTo(T[] dest, int index)
        {
            var iterator = InternalGetEnumerator();
            // This local hides the count field; it is the next write position in dest.
            int count = index;
            while (iterator.MoveNext())
            {
                // No bounds checks are made before writing, so IndexOutOfRangeException is thrown
                // once dest runs out of space.
                dest[count++] = iterator.Current;
            }
        }

        /// <summary>
        /// Copies the elements stored in the ConcurrentQueue{T} to a new array.
        /// </summary>
        /// <returns>A new array containing a snapshot of elements copied from the ConcurrentQueue{T}.</returns>
        public T[] ToArray()
        {
            // The items are gathered first, so the array size always matches what was walked.
            return new List<T>(this).ToArray();
        }



        /// <summary>
        /// Adds an object to the end of the ConcurrentQueue{T}.
        /// </summary>
        /// <param name="item">
        /// The object to add to the end of the ConcurrentQueue{T}. The value can be null for reference types.
        /// </param>
        public void Enqueue(T item)
        {
            var newNode = pool.Take();
            newNode.Value = item;

            Node currentNode = null;
            bool swapped = false;
            while (!swapped)
            {
                currentNode = tail;
                var myNext = currentNode.Next;
                // Re-reads tail so that a snapshot of tail and its Next that another thread has
                // already changed is not acted on.
                if (tail == currentNode)
                {
                    // Links the new node only if tail has no successor yet, which makes the link
                    // step atomic across writers.
                    if (myNext == null)
                        swapped = Interlocked.CompareExchange(ref tail.Next, newNode, null) == null;
                    else
                        Interlocked.CompareExchange(ref tail, myNext, currentNode);
                }
            }

            // This may fail if another thread has already advanced tail, and that is fine: tail
            // only ever moves forward.
            Interlocked.CompareExchange(ref tail, newNode, currentNode);
            // Incremented only after the node is linked, so a reader can see an item briefly
            // before Count includes it.
            Interlocked.Increment(ref count);
        }

        #region IConcurrentCollection<T> Members

        bool IConcurrentCollection<T>.Add(T item)
        {
            Enqueue(item);
            return true;
        }

        bool IConcurrentCollection<T>.Remove(out T item)
        {
            return TryDequeue(out item);
        }

        #endregion

        /// <summary>
        /// Attempts to remove and return the object at the beginning of the ConcurrentQueue{T}.
        /// </summary>
        /// <param name="value">
        /// When this method returns, if the operation was successful, value contains
        /// the object removed. If no object was available to be removed, the value is
        /// unspecified.
        /// </param>
        /// <returns>
        /// true if an element was removed and returned from the beginning of the ConcurrentQueue{T}
        /// successfully; otherwise, false.
        /// </returns>
        public bool TryDequeue(out T value)
        {
            value = default(T);
            bool successful = false;
            while (!successful)
            {
                // Takes one snapshot of head, tail and head.Next, then checks that head has not
                // moved since it was read.
                Node myHead = head, myTail = tail, myNext = myHead.Next;
                if (myHead != head) continue;
                // When head equals tail, the queue is either empty or has a newly linked node that
                // tail has not reached. In the second case tail is helped forward, and false is
                // still returned.
                if (myHead == myTail)
                {
                    if (myNext != null)
                        Interlocked.CompareExchange(ref tail, myNext, myTail);
                    value = default(T);
                    return false;
                }
                // The value is read before the CAS, while myNext is still the first item.
                value = myNext.Value;
                // After the CAS succeeds, myNext becomes the new sentinel and the old head is
                // left to the garbage collector, so it is never reused while others hold it.
                successful = Interlocked.CompareExchange(ref head, myNext, myHead) == myHead;
            }

            Interlocked.Decrement(ref count);
            return true;
        }

        /// <summary>
        /// Attempts to return an object from the beginning of the ConcurrentQueue{T}
        /// without removing it.
        /// </summary>
        /// <param name="value">
        /// When this method returns, value contains an object from the beginning of the
        /// ConcurrentQueue{T} or an unspecified value if the operation failed.
        /// </param>
        /// <returns>
        /// true if and object was returned successfully; otherwise, false.
        /// </returns>  
        public bool TryPeek(out T value)
        {
            // Uses the links rather than Count, since the count is updated after linking.
            var myNext = head.Next;
            if (myNext == null)
            {
                value = default(T);
                return false;
            }
            value = myNext.Value;
            return true;
        }

        /// <summary>
        /// Removes the ConcurrentQueue{T} all elements.
        /// </summary>
        public void Clear()
        {
            T ignored;
            // Dequeues item by item so concurrent writers and the count stay consistent.
            while (TryDequeue(out ignored)) { }
        }

        #region Nested type: NodeObjectPool

        /// <summary>
        /// Fills the shared pool with nodes that carry no value.
        /// </summary>
        private class NodeObjectPool : ObjectPool<Node>
        {
            protected override Node Creator()
            {
                return new Node();
            }
        }

        #endregion

        /// <summary>
        /// Serialization is not supported by the ConcurrentQueue{T}.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deserialization is not supported by the ConcurrentQueue{T}.
        /// </summary>
        /// <param name="sender">The object that initiated the callback.</param>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public void OnDeserialization(object sender)
        {
            throw new NotSupportedException();
        }
    }
}
