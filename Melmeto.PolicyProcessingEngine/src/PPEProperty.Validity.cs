namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Validity values used to return information to the <see cref="PPEProperty"/>
    /// validation UI.
    /// </summary>
    public enum Validity
    {
        /// <summary>
        /// Invalid is zero, so a default Validity value means Invalid.
        /// </summary>
        Invalid = 0x00,
        Valid = 0x01,
        Warn = 0x02,
        Information = 0x03,
        /// <summary>
        /// ShowInvalid and StrongWarn come after Information numerically, so the values do not rank
        /// by severity.
        /// </summary>
        ShowInvalid = 0x04,
        StrongWarn = 0x05,
    }

    /// <summary>
    /// Validates the value of a <see cref="PPEProperty"/>.
    /// </summary>
    /// <param name="property">The property to validate.</param>
    public delegate ValidationResult Validator(PPEProperty property);
}
