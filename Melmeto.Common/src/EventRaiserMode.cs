namespace Melmeto.Common
{
    /// <summary>
    /// Available EventRaiser implementations
    /// </summary>
    public enum EventRaiserMode
    {
        /// <summary>
        /// A normal event
        /// </summary>
        Normal,
        /// <summary>
        /// ThreadSafe events use a lock to add handlers which allows them to use Begin/EndInvoke in the raise method.
        /// </summary>
        ThreadSafe,
        /// <summary>
        /// A weak event
        /// </summary>
        Weak,

        /// <summary>
        /// A thread safe weak event
        /// </summary>
        WeakThreadSafe,
        /// <summary>
        /// A remoted event
        /// </summary>
        Remoted,

        /// <summary>
        /// Handlers run on the raising (current) thread; the handler list is locked as in ThreadSafe.
        /// </summary>
        Current = ThreadSafe,
        /// <summary>
        /// Raise returns only after every handler has run; the handler list is locked as in ThreadSafe.
        /// </summary>
        Synchronous = ThreadSafe,
        /// <summary>
        /// Handlers are added, removed and read under a lock, as in ThreadSafe.
        /// </summary>
        Synchronized = ThreadSafe,
        /// <summary>
        /// Others may only add and remove handlers; the owner raises on its own thread, as in ThreadSafe.
        /// </summary>
        AllowRegisterOnly = ThreadSafe,
        /// <summary>
        /// Handlers run one after the other before Raise returns, as in ThreadSafe.
        /// </summary>
        RaiseSynchronously = ThreadSafe,
        /// <summary>
        /// Each handler is started on a thread-pool thread and not awaited, as in Remoted.
        /// </summary>
        ThreadPool = Remoted,
    }
}
