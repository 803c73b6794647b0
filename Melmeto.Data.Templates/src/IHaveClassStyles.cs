namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Separates styling of literal text from styling of inserted field values.
    /// </summary>
    public interface IHaveClassStyles
    {
        ///<summary>
        /// Describes the style that should be applied to any text.
        ///</summary>
        FragmentStyle ConstantStyle { get; set; }

        ///<summary>
        /// Describes the style that should be applied to any fields in text.
        ///</summary>
        FragmentStyle FieldStyle { get; set; }
    }
}
