namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// listener that will get notified only when the configuration
    /// has changed
    /// </summary>
    public interface IConfigurationChanged
    {
        /// <summary>
        /// Notifies this instance.
        /// </summary>
        void Notify();
    }
}
