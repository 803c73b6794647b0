#region Using Directives


#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents a single multipart boundary delimited content.
  /// </summary>
  public class MimePart : MimeNode
  {
    #region Properties


    /// <summary>
    /// Gets the type of the content tranfer encoding
    /// </summary>
    /// <value>The type of the content tranfer encoding.</value>
    public string ContentTranferEncoding { get; private set; }

    /// <summary>
    /// Gets the type of the content.
    /// </summary>
    /// <value>The type of the content.</value>
    public string ContentType { get; private set; }
    
    /// <summary>
    /// Gets the headers.
    /// </summary>
    /// <value>The headers.</value>
    public HeaderList Headers { get; private set; }
    #endregion Properties

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MimePart" /> class for internal use only.
    /// </summary>
    internal MimePart()
    {
      // Headers always exists on a new part. Content type and encoding stay null until assigned.
      Headers = new HeaderList();
    }

    #endregion Constructors
  }
}
