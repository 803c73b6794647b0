using System.ComponentModel;

namespace Melmeto.TemplateEditor.Templates
{
    /// <summary>
    /// Enumeration of Melmeto products supported by Template Editor
    /// </summary>
    public enum Products
    {
        /// <summary>
        /// Signature Manager Exchange Edition
        /// </summary>
        [Description("Signature Manager Exchange Edition")]
        SMEE,

        /// <summary>
        /// Signature Manager Outlook Edition
        /// </summary>
        [Description("Signature Manager Outlook Edition")]
        SMOE,

        /// <summary>
        /// Auto Responder
        /// </summary>
        [Description("Auto Responder")]
        AR,

        /// <summary>
        /// Local templates
        /// </summary>
        [Description("My Templates")]
        Local,

        /// <summary>
        /// Recent templates
        /// </summary>
        [Browsable(false)]
        Recent,

        /// <summary>
        /// No product is set.
        /// </summary>
        [Browsable(false)]
        None = 99
    }
}
