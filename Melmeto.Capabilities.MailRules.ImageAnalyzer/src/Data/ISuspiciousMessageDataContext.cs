/*
 * Store for suspicious messages, their attachments and per-sender statistics. The create methods
 * build new entities in three ways: blank, copied from an existing entity, or filled from the
 * given fields. Entities expose their context through IEntity.DataContext, so they stay tied to
 * the context that produced them. Commit ends a batch of changes, and the context is disposable.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.IO;
using Melmeto.Common.Imaging;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface ISuspiciousMessageDataContext : IDisposable
    {
        ISuspiciousMessageAttachment CreateAttachment();
        ISuspiciousMessageAttachment CreateAttachment(ISuspiciousMessageAttachment originalAttachment);

        /// <summary>
        /// Builds an attachment that is already linked to its message, with a short score matching
        /// the attachment's Score property.
        /// </summary>
        ISuspiciousMessageAttachment CreateAttachment(
            string contentType,
            IllicitLevel level,
            string originalFileName,
            ISuspiciousMessage message,
            Image fileContents,
            short score);

        ISuspiciousMessage CreateMessage();
        ISuspiciousMessage CreateMessage(ISuspiciousMessage originalMessage);
        ISuspiciousMessage CreateMessage(DateTime sentDate, string subject);
        IList<ISuspiciousMessageAttachment> GetIllicitAttachments();
        /// <summary>
        /// Both level bounds are nullable, so callers may pass either bound, both or neither.
        /// </summary>
        IList<ISuspiciousMessageAttachment> GetIllicitAttachments(IllicitLevel? minLevel, IllicitLevel? maxLevel);
        ISuspiciousMessage GetMessage(long mailID);
        Image GetMessageAttachmentContents(ISuspiciousMessageAttachment attachment);
        IList<ISuspiciousMessageAttachment> GetMessageAttachments(ISuspiciousMessage message);
        Stream GetMessageContent(ISuspiciousMessage message);
        IList<ISuspiciousMessage> GetQuarantinedMessages();
        IList<ISuspiciousMessage> GetQuarantinedMessages(DateTime? startDate, DateTime? endDate);
        IList<ISuspiciousMessage> GetRecordedMessages();
        IList<ISuspiciousMessage> GetRecordedMessages(DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// Because the parameter is a params array, this can be called with any number of IDs,
        /// including none.
        /// </summary>
        IList<ISuspiciousMessage> GetMessages(params long[] mailID);

        void Commit();
        void DeleteQuarantinedMessages(IEnumerable<ISuspiciousMessage> messages);
        void DeleteQuarantinedMessage(ISuspiciousMessage deleteMessage);
        ISuspiciousMessageAttachment GetMessageAttachment(long attachmentID);
        /// <summary>
        /// Find looks up an existing record for the address; Create makes a new one.
        /// </summary>
        IMessageStatistics FindMessageStatistics(string address);
        IMessageStatistics CreateMessageStatistics(string address);
        /// <summary>
        /// Takes the time of the last run as its only input.
        /// </summary>
        void UpdateMessageStatistics(DateTime lastRun);
        IList<IMessageStatistics> GetMessageStatistics();

        void PurgeMessageStatistics();
    }
}
