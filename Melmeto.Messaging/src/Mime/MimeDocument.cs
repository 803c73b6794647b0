#region Using Directives

using System.IO;

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents a mime document.
  /// </summary>
  public partial class MimeDocument
  {
    #region Properties

    /// <summary>
    /// Gets the root part.
    /// </summary>
    /// <value>The root part.</value>
    public MimePart RootPart { get; private set; }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Parses the specified mime stream.
    /// </summary>
    /// <param name="mimeStream">The mime stream.</param>
    /// <param name="mimeLength">Length of the mime.</param>
    /// <returns>A mime document.</returns>
    public static MimeDocument Parse(Stream mimeStream, int mimeLength)
    {
      // mimeLength is passed through unchanged to the parsing constructor.
      return new MimeDocument(mimeStream, mimeLength);
    }

    #endregion Constructors
  }
}
