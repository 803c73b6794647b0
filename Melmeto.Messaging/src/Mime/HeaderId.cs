/*
 * Lists the standard message header names, each tied by EnumDescription to its exact spelling in a
 * message, so code can map between an enum value and the header text. Unknown is zero and stands
 * for any header that is not listed.
 */
#region Using Directives

using Melmeto.Common;

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Identifies the standard message headers. The description of each is the header name as written
  /// in a message.
  /// </summary>
  public enum HeaderId
  {
    /// <summary>
    /// A header that is not one of the standard ones.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// From here on the values are not set explicitly, so they run upward from 1 in declaration
    /// order: Received is 1, ReturnPath 2, and so on. Inserting a member mid-list shifts every
    /// later value and breaks any value already stored as a number.
    /// </summary>
    [EnumDescription("Received")]
    Received,
    [EnumDescription("Return-Path")]
    ReturnPath,
    [EnumDescription("From")]
    From,
    [EnumDescription("Sender")]
    Sender,
    [EnumDescription("Reply-To")]
    ReplyTo,
    [EnumDescription("To")]
    To,
    [EnumDescription("Cc")]
    Cc,
    [EnumDescription("Bcc")]
    Bcc,
    [EnumDescription("Subject")]
    Subject,
    [EnumDescription("Date")]
    Date,
    /// <summary>
    /// The description keeps the header's own spelling, Message-ID, while the member is named
    /// MessageId.
    /// </summary>
    [EnumDescription("Message-ID")]
    MessageId,
    [EnumDescription("In-Reply-To")]
    InReplyTo,
    [EnumDescription("References")]
    References,
    [EnumDescription("Comments")]
    Comments,
    [EnumDescription("Keywords")]
    Keywords,
    /// <summary>
    /// The Resent- headers mirror the originator and recipient headers above and are kept as
    /// separate members.
    /// </summary>
    [EnumDescription("Resent-From")]
    ResentFrom,
    [EnumDescription("Resent-Sender")]
    ResentSender,
    [EnumDescription("Resent-To")]
    ResentTo,
    [EnumDescription("Resent-Cc")]
    ResentCc,
    [EnumDescription("Resent-Bcc")]
    ResentBcc,
    [EnumDescription("Resent-Date")]
    ResentDate,
    [EnumDescription("Resent-Message-ID")]
    ResentMessageId,
    [EnumDescription("MIME-Version")]
    MimeVersion,
    /// <summary>
    /// The Content- headers that follow describe a body part rather than the message as a whole.
    /// </summary>
    [EnumDescription("Content-Type")]
    ContentType,
    [EnumDescription("Content-Transfer-Encoding")]
    ContentTransferEncoding,
    [EnumDescription("Content-ID")]
    ContentId,
    [EnumDescription("Content-Description")]
    ContentDescription,
    [EnumDescription("Content-Disposition")]
    ContentDisposition,
    [EnumDescription("Content-Language")]
    ContentLanguage,
    [EnumDescription("Content-Location")]
    ContentLocation,
    [EnumDescription("Content-Base")]
    ContentBase,
    [EnumDescription("Content-MD5")]
    ContentMD5,
    [EnumDescription("Importance")]
    Importance,
    [EnumDescription("Priority")]
    Priority,
    [EnumDescription("Sensitivity")]
    Sensitivity,
    /// <summary>
    /// X-Priority and X-MSMail-Priority are separate members from Priority, so each header name
    /// maps to exactly one value.
    /// </summary>
    [EnumDescription("X-Priority")]
    XPriority,
    [EnumDescription("X-MSMail-Priority")]
    XMSMailPriority,
    [EnumDescription("Disposition-Notification-To")]
    DispositionNotificationTo,
    [EnumDescription("Return-Receipt-To")]
    ReturnReceiptTo,
    [EnumDescription("Expires")]
    Expires,
    [EnumDescription("Expiry-Date")]
    ExpiryDate,
    [EnumDescription("Reply-By")]
    ReplyBy,
    [EnumDescription("Thread-Topic")]
    ThreadTopic,
    [EnumDescription("Thread-Index")]
    ThreadIndex,
    [EnumDescription("X-Mailer")]
    XMailer,
    [EnumDescription("Organization")]
    Organization,
    [EnumDescription("List-Id")]
    ListId,
    [EnumDescription("List-Unsubscribe")]
    ListUnsubscribe,
    /// <summary>
    /// AutoSubmitted is the last member, and counting from Received at 1 its value is 49.
    /// </summary>
    [EnumDescription("Auto-Submitted")]
    AutoSubmitted
  }
}
