namespace Melmeto.Data.Converters
{
    /// <summary>
    /// Provides design time properties which may change at runtime.
    /// This interface has been kept non-specialised to ensure that a wide range of components
    /// can consume the abstraction.
    /// </summary>
    public interface IProvideDynamicProperties
    {
        /// <summary>
        /// The collection may change at runtime, so it should be read fresh rather than cached.
        /// </summary>
        DesignPropertyCollection DynamicProperties { get; }
    }
}
