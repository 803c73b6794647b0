namespace Melmeto.Common
{
    /// <summary>
    /// An enum value with a description which may or may not be explicitly represented as<see cref="TypeRegister.GetDescription{TEnum}(TEnum)"/>.
    /// </summary>
    internal interface IEnumDescriptionValue
    {
        /// <summary>
        /// Gets the enum value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        object Value { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }
    }
}
