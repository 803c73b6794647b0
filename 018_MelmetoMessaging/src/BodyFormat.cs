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
    PlainText
  }
}
