namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by objects that need to finish their work once they have been cloned.
    /// </summary>
    public interface IPPEClone
    {
        /// <summary>
        /// This is called after cloning to finish work that the copy itself did not do.
        /// </summary>
        void CompleteClone();
    }
}
