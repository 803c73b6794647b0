#region Using Directives

using Melmeto.IO;

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents an attachment in a mime document.
  /// </summary>
  public partial class MimeAttachment : IAttachment
  {
  }
}
