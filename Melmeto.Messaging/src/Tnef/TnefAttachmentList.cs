#region Using Directives

using Melmeto.Common.Collections;
using Melmeto.Common;

#endregion

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents attachments in a Tnef document.
  /// </summary>
  public class TnefAttachmentList : BaseCollection<TnefAttachment>
  {
    /// <summary>
    /// Gets the tnef document.
    /// </summary>
    public TnefDocument TnefDocument { get; private set; }

    internal TnefAttachmentList ( TnefDocument tnefDocument )
    {
      // Back-reference to the owning document; nothing here reads it.
      this.TnefDocument = tnefDocument;
    }

    /// <summary>
    /// Creates the specified tnef document.
    /// </summary>
    /// <param name="tnefDocument">The tnef document.</param>
    /// <returns>A Tnef attachment list.</returns>
    public static TnefAttachmentList Create( TnefDocument tnefDocument )
    {
      return new TnefAttachmentList(tnefDocument);
    }
  }
}
