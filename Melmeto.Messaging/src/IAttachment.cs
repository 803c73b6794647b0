#region Using Directives

using System.IO;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents an attachment, or part of a mail attachment.
  /// </summary>
  public interface IAttachment
  {
    #region Properties

    /// <summary>
    /// Gets or sets the type of attachment.
    /// </summary>
    /// <value>The type of attachment.</value>
    AttachmentType AttachmentType { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is OLE attachment.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is OLE attachment; otherwise, <c>false</c>.
    /// </value>
    bool IsOleAttachment { get; }

    /// <summary>
    /// Gets the Mime content type.
    /// </summary>
    /// <value>The content type.</value>
    string ContentType { get; }

    /// <summary>
    /// Gets the filename.
    /// </summary>
    /// <value>The filename.</value>
    string Filename { get; }

    /// <summary>
    /// Gets the content read stream.
    /// </summary>
    /// <value>The read stream.</value>
    ContentStream ContentReadStream { get; }

    /// <summary>
    /// Gets the content write stream.
    /// </summary>
    /// <value>The write stream.</value>
    Stream ContentWriteStream { get; }

    /// <summary>
    /// Gets or sets the embedded message if this attachment is an OLE message.
    /// </summary>
    /// <value>The embedded message.</value>
    IMessage EmbeddedMessage { get; set; }

    /// <summary>
    /// Gets or sets the content ID.
    /// </summary>
    /// <value>The content ID.</value>
    string ContentID { get; set; }
    
    /// <summary>
    /// Gets or sets the type of the content transfer encoding.
    /// </summary>
    /// <value>The type of the content transfer encoding.</value>
    string ContentTransferEncoding { get; set; }
    #endregion Properties
  }
}
