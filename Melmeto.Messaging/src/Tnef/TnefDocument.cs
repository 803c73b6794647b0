#region Using Directives


#endregion

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents a Tnef document.
  /// </summary>
  public partial class TnefDocument
  {
    /// <summary>
    /// Gets or sets the sender.
    /// </summary>
    /// <value>The sender.</value>
    public MailAddress Sender { get; set; }

    /// <summary>
    /// Gets or sets the to.
    /// </summary>
    /// <value>The to.</value>
    public TnefRecipientList To { get; set; }

    /// <summary>
    /// Gets or sets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public TnefAttachmentList Attachments { get; set; }

    /// <summary>
    /// Gets or sets the properties.
    /// </summary>
    /// <value>The properties.</value>
    public TnefPropertyList Properties { get; set; }

    /// <summary>
    /// Gets or sets the subject.
    /// </summary>
    /// <value>The subject.</value>
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets the cc.
    /// </summary>
    /// <value>The cc.</value>
    public TnefRecipientList Cc { get; set; }

    /// <summary>
    /// Gets or sets the bcc.
    /// </summary>
    /// <value>The bcc.</value>
    public TnefRecipientList Bcc { get; set; }

    internal TnefDocument()
    {
      // Every collection is created up front, so a new document never has null lists.
      this.Attachments = new TnefAttachmentList(this);
      this.Properties = new TnefPropertyList(this);
      // Each recipient list carries its type, and Add stamps that type onto new recipients.
      this.To = new TnefRecipientList(AddressType.To, this);
      this.Cc = new TnefRecipientList(AddressType.Cc, this);
      this.Bcc = new TnefRecipientList(AddressType.Bcc, this);
    }

    /// <summary>
    /// Creates a default tnef document.
    /// </summary>
    /// <returns>A tnef document.</returns>
    public static TnefDocument Create()
    {
      return new TnefDocument();
    }

    /// <summary>
    /// Creates a Tnef document based on the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>A Tnef document</returns>
    public static TnefDocument Create( System.IO.Stream stream )
    {
      return new TnefDocument(stream);
    }
  }
}
