#region Using Directives

using Melmeto.Common.Collections;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents a list of attachments.
  /// </summary>
  public class AttachmentList : BaseCollection<IAttachment>
  {
    #region Properties

    /// <summary>
    /// Gets or sets the message the attachments are contained within.
    /// </summary>
    private IMessage Message { get; set; }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentList" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    internal AttachmentList(IMessage message)
    {
      // Kept only so Container can report the owning message; the list itself never reads it.
      this.Message = message;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Creates the specified message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns>An attachment list.</returns>
    public static AttachmentList Create(IMessage message)
    {
      return new AttachmentList(message);
    }

    #endregion Methods

    #region IManagedCollection Members

    /// <summary>
    /// Gets the underlying managing object, if one exists.
    /// </summary>
    public object Container
    {
      // Exposes the message given at construction, which may be null if Create was called with
      // null.
      get { return this.Message; }
    }

    #endregion IManagedCollection Members
  }
}
