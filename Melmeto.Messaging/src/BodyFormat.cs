#region Using Directives

using Melmeto.Common;

using Melmeto.Messaging.Resources;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Specifies the format of the body content.
  /// </summary>
  public enum BodyFormat
	{
    /// <summary>
    /// No body format.
    /// </summary>
    None,

    /// <summary>
    /// HTML.
    /// </summary>
    [MessagingResourceDescription("descriptionHTML")]
    HTML, 

    /// <summary>
    /// RTF.
    /// </summary>
    [MessagingResourceDescription("descriptionRTF")]
    RTF, 

    /// <summary>
    /// Plain text.
    /// </summary>
    [MessagingResourceDescription("descriptionPlainText")]
    PlainText,

    /// <summary>
    /// The whole MIME content.
    /// </summary>
    Mime,

    // The names other versions gave these formats, which callers still use.
    [MessagingResourceDescription("descriptionHTML")]
    Html = HTML,
    [MessagingResourceDescription("descriptionHTML")]
    TextHtml = HTML,
    [MessagingResourceDescription("descriptionRTF")]
    Rtf = RTF,
    [MessagingResourceDescription("descriptionRTF")]
    TextRtf = RTF,
    [MessagingResourceDescription("descriptionRTF")]
    TextRichText = RTF,
    [MessagingResourceDescription("descriptionPlainText")]
    Text = PlainText,
    [MessagingResourceDescription("descriptionPlainText")]
    Plain = PlainText,
    [MessagingResourceDescription("descriptionPlainText")]
    TextPlain = PlainText,
    [MessagingResourceDescription("descriptionPlainText")]
    EightBit = PlainText,
    MIME = Mime,
    Undefined = None,
    NoChange = None
  }
}
