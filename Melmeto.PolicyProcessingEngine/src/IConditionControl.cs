namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Defines an interface for a capaiblity implementation wishing to implement
    /// a conditioning logic control.
    /// </summary>
    public interface IConditionControl
    {
        /// <summary>
        /// Drops all changed data in the <see cref="IConditionControl"/> to its
        /// last saved value.
        /// </summary>
        void Drop();
    }
}
