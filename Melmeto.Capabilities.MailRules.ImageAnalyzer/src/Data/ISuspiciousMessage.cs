/*
 * A stored suspicious message with its subject, date, body, quarantine flag, sender, recipients,
 * direction and size, plus its envelope. Content and Attachments can only be read; the other
 * properties can be set. Delete removes the record.
 */
using System;
using System.Collections.Generic;
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface ISuspiciousMessage : IIdentifiableEntity
    {
        string Subject { get; set; }
        DateTime SentDate { get; set; }
        string BodyText { get; set; }
        bool IsQuarantined { get; set; }
        IMessage Content { get; }
        IEnvelope Envelope { get; set; }
        IList<ISuspiciousMessageAttachment> Attachments { get; }
        string Sender { get; set; }
        string Recipients { get; set; }
        MailDirection Direction { get; set; }
        long Size { get; set; }
        void Delete();
    }
}
