namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by objects that are initialized from a declaration.
    /// </summary>
    /// <typeparam name="T">The type of the declaration.</typeparam>
    public interface IPPEInitialize<T> where T : PPEObject
    {
        /// <summary>
        /// This initializes the object from its declaration; the Declaration property returns that
        /// declaration.
        /// </summary>
        void Initialize(T declaration);
        T Declaration { get; }
    }
}
