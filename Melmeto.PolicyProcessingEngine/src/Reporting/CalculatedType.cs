namespace Melmeto.PolicyProcessingEngine.Reporting
{
    /// <summary>
    /// Provides a dimension for <see cref="CalculatedIPPEProperty"/>s.
    /// </summary>
    public enum CalculatedType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Count
        /// </summary>
        Count
    }
}
