namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents the type of attachment.
  /// </summary>
  public enum AttachmentType
	{
    /// <summary>
    /// Represents inline attachments.
    /// </summary>
	   Inline,
    /// <summary>
    /// Represents a regular attachment.
    /// </summary>
     Regular,
    /// <summary>
    /// Represents an attached message.
    /// </summary>
     EmbeddedMessage,
    /// <summary>
    /// The name other versions gave <see cref="Regular"/>.
    /// </summary>
     File = Regular
	}
}
