/*
 * Describes a mail message as the rest of the program sees it: its address lists, body,
 * attachments, headers and delivery properties, plus a link to the factory that creates messages.
 * Because it extends ICloneable, a message can be copied, and WriteTo writes the whole message to
 * a stream.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.IO;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// A mail message: its addresses, body, attachments, headers and properties.
  /// </summary>
  public interface IMessage : ICloneable
  {
    #region Properties

    MailFormat Format { get; }

    MailUser From { get; set; }

    MailUser Sender { get; set; }

    /// <summary>
    /// The To, Cc, Bcc and ReplyTo lists have getters only, so callers change recipients by editing
    /// the returned lists rather than replacing them.
    /// </summary>
    MailUserList To { get; }

    MailUserList Cc { get; }

    MailUserList Bcc { get; }

    MailUserList ReplyTo { get; }

    AttachmentList Attachments { get; }

    IBody Body { get; }

    string MessageClass { get; }

    DateTime SentDate { get; set; }

    MailUser DispositionNotificationTo { get; set; }

    DateTime Expires { get; set; }

    Importance Importance { get; set; }

    bool IsInterpersonalMessage { get; }

    bool IsOpaqueMessage { get; }

    bool IsSystemMessage { get; }

    string MessageId { get; set; }

    SecurityType SecurityType { get; }

    Priority Priority { get; set; }

    DateTime ReplyBy { get; set; }

    Sensitivity Sensitivity { get; set; }

    string Subject { get; set; }

    /// <summary>
    /// Headers is a NameValueCollection, which can hold several values under the same header name.
    /// </summary>
    NameValueCollection Headers { get; }

    IMessageFactory Factory { get; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// The three CreateAttachment overloads differ only in how much the caller supplies: the
    /// content type and the content stream may be left out.
    /// </summary>
    IAttachment CreateAttachment(string fileName, string contentType, ContentStream contentStream);

    IAttachment CreateAttachment(string fileName, string contentType);

    IAttachment CreateAttachment(string fileName);

    IAttachment AddRelatedPart(Stream content, Uri uri, string mimeType, string cid, string contentTransferEncoding);

    void WriteTo(Stream stream);

    #endregion Methods
  }
}
