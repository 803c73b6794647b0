using System;

namespace Melmeto.Common.Collections
{
    /// <summary>
    /// Provides state information for the <see cref="MRUList&lt;T&gt;.Purged"/> event.
    /// </summary>
    /// <typeparam name="T">
    /// The data type of the item that had been purged from the list.
    /// </typeparam>
    public class MRUPurgedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="MRUPurgedEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="value">The item that was purged from the MRU list.</param>
        /// <param name="lastAccessed">
        /// The <see cref="DateTime"/> that <paramref name="value"/> was last accessed.
        /// </param>
        public MRUPurgedEventArgs(T value, DateTime lastAccessed)
        {
            // Both values are fixed at construction, and the setters are private.
            Value = value;
            LastAccessed = lastAccessed;
        }

        /// <summary>
        /// Gets the value of the item that was removed from the MRU list.
        /// </summary>
        public T Value
        {
            // The item that was, or is about to be, removed.
            get;
            private set;
        }

        /// <summary>
        /// Gets a <see cref="DateTime"/> value that represents when the item was last accessed.
        /// </summary>
        public DateTime LastAccessed
        {
            // The access time held by the list entry when the event was raised.
            get;
            private set;
        }
    }
}
