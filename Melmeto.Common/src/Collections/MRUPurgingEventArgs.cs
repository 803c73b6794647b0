namespace Melmeto.Common.Collections
{
    /// <summary>
    /// Provides state information for the <see cref="MRUList&lt;T&gt;.Purging"/> event.
    /// </summary>
    /// <typeparam name="T">
    /// The data type of the item that could be purged from the list.
    /// </typeparam>
    public class MRUPurgingEventArgs<T> : MRUPurgedEventArgs<T>
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="MRUPurgingEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="value">The item that is about to be purged from the MRU list.</param>
        /// <param name="lastAccessed">
        /// The <see cref="System.DateTime"/> that <paramref name="value"/> was last accessed.
        /// </param>
        public MRUPurgingEventArgs(T value, System.DateTime lastAccessed)
            : base(value, lastAccessed)
        {
            // Default lets PurgeItems remove this entry. A Purging handler sets Cancel to stop the
            // purge, or Continue to keep this entry and move on to an older one.
            Action = MRUPurgeAction.Default;
        }

        /// <summary>
        /// Gets or sets the action to take when the item is about to be purged from the list.
        /// </summary>
        public MRUPurgeAction Action
        {
            // PurgeItems reads this value once, after all Purging handlers have returned, so the
            // last handler to set it decides.
            get;
            set;
        }
    }
}
