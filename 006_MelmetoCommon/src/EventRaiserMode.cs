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
    }
}
