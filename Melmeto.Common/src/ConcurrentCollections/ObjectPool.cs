namespace Melmeto.Common.ConcurrentCollections
{
    using System;
    using System.Threading;

    /// <summary>
    /// A fixed-bound pool of objects of type T. The sizing of this collection will remain statically defined for the
    /// lifetime of the collection.
    /// <para>This should <em>not</em> be used if the object in question requires clean disposal through the
    /// <see cref="IDisposable"/> interface.</para>
    /// </summary>
    /// <typeparam name="T">The type of objects to be pooled</typeparam>
    internal abstract class ObjectPool<T>
        where T : class
    {
        /// <summary>
        /// At most this many objects are held in the pool. Take and Release go through this fixed
        /// ring of slots.
        /// </summary>
        private const int capacity = 20;
        /// <summary>
        /// A flag bit in addIndex that marks a Release in progress. It is set by the CAS that
        /// claims a slot and cleared once the slot has been written.
        /// </summary>
        private const int bit = 1 << 27;
        /// <summary>
        /// Both indices wrap at this multiple of capacity, so they stay below the flag bit.
        /// </summary>
        private const int span = bit - bit % capacity;

        private readonly T[] buffer;

        private int addIndex;
        private int removeIndex;

        internal ObjectPool()
        {
            // The pool starts full, so the first Takes reuse nodes built here.
            buffer = new T[capacity];
            for (var index = 0; index < capacity; index++)
            {
                buffer[index] = Creator();
            }

            // With capacity 20, addIndex starts at 19 and removeIndex at 0, so (19 - 1) == 0 is
            // false and there is stock to take.
            addIndex = capacity - 1;
        }

        /// <summary>
        /// Creates a new instance of T.
        /// </summary>
        /// <returns>A new instance of T.</returns>
        protected abstract T Creator();

        /// <summary>
        /// Takes an instance of T from the pool. If no instances are available, one will be created on the fly.
        /// </summary>
        /// <returns>An instance of T that is ready to be allocated.</returns>
        public T Take()
        {
            // we must store the old value of 'this.removeIndex' because we need to 
            // check later.. and removeIndex could be changed
            // in case of not available, The pool will create one instance directly

            // take a look if any free item is available
            // NOTE: It's important to consider wrap-around. Mask off the high bit in 'addIndex'


            if (((addIndex & ~bit) + span - 1) % span == removeIndex)
            {
                // When the pool looks empty, a new object is created rather than waiting.
                return Creator();
            }

            // At most three CAS attempts are made; when i reaches 0 the pool gives up and creates
            // a new object.
            for (var i = 3; ; i--)
            {
                var ri = removeIndex;
                if (((addIndex & ~bit) + span - 1) % span == ri || i == 0)
                {
                    return Creator();
                }
                else
                {
                    // The slot is read before claiming it, and it is returned only if the CAS on
                    // removeIndex succeeds.
                    var result = buffer[ri % capacity];
                    if (Interlocked.CompareExchange(ref removeIndex, (ri + 1) % span, ri) == ri)
                    {
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Releases an instance of T back to the pool, where it can be used again.
        /// </summary>
        /// <param name="obj">An instance of T to be released back to the pool.</param>
        public void Release(T obj)
        {
            //  Check if buffer is full or obj is null
            if (obj == null || addIndex - removeIndex >= capacity - 1)
            {
                return;
            }

            int ai;
            var i = 3;
            while (true)
            {
                ai = addIndex;
                // While another Release has the flag bit set, the loop spins without using up its
                // retry budget.
                if ((ai & bit) <= 0)
                {
                    if ((ai - removeIndex + span) % span >= capacity - 1)
                    {
                        return;
                    }

                    // Claims the slot and sets the flag bit in a single CAS, so no other Release
                    // can claim a slot until this one has finished writing.
                    if (Interlocked.CompareExchange(ref addIndex, (ai + 1) % span + bit, ai) == ai)
                    {
                        break;
                    }

                    if (--i <= 0)
                    {
                        return;
                    }
                }
            }

            // ai is the index before the flag was added, so ai % capacity is the slot that was
            // claimed.
            buffer[ai % capacity] = obj;

            //  Flip the high bit
            addIndex -= bit;
        }
    }
}
