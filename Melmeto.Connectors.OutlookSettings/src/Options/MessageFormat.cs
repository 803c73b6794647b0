namespace Melmeto.Connectors.OutlookSettings.Options
{
    /// <summary>
    /// The type of message format.
    /// </summary>
    public enum MessageFormat
    {
        /// <summary>
        /// HTML format
        /// </summary>
        HTML,
        /// <summary>
        /// Microsoft Rich Text Format
        /// </summary>
        RTF,
        /// <summary>
        /// Plain text format
        /// </summary>
        PlainText
    }
}
