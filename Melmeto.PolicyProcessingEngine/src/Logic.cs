namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Signifies how a set of conditions is combined.
    /// </summary>
    public enum Logic
    {
        /// <summary>
        /// The numeric values are fixed, so keep them stable if they are stored.
        /// </summary>
        All = 0x00,
        Any = 0x01,
        Some = 0x02,
        None = 0x03,
        // The names the mail rules conditions use for All and Any.
        And = All,
        Or = Any,
    }
}
