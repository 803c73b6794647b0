namespace Melmeto.Common
{
    /// <summary>
    /// Filter for <see cref="TypeRegister.GetValuesAndDescriptions{TEnum}(EnumDescriptionOption)"/>.
    /// </summary>
    public enum EnumDescriptionOption
    {
        /// <summary>
        /// Return all values
        /// </summary>
        All = 0,
        /// <summary>
        /// Exclude enum members with no description
        /// </summary>
        ExcludeEmpty = 1
    }
}
