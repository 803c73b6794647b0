namespace Melmeto.Data.Templates
{
    /// <summary>
    /// An interface inherited by any object that wants to link to a TemplateField
    /// </summary>
    public interface IHaveTemplateField
    {
        /// <summary>
        /// The TemplateField to link to
        /// </summary>
        TemplateField TemplateField { get; }
    }
}
