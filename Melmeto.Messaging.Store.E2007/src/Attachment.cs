/*
 * Wraps an Exchange Web Services attachment that belongs to a StoreMessage and exposes it through
 * IAttachment. Most values read straight through to the wrapped attachment. File content is
 * downloaded on first read into a FileBackedMemoryStream and cached. An item attachment is turned
 * into a StoreMessage tied to the owning message's store. Writes other than ContentID throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Net.Mime;

using Melmeto.IO;
using Melmeto.Messaging;

namespace Melmeto.Messaging.Store.E2007
{
    public class Attachment : IAttachment
    {
        private ContentStream contentStream;
        private IMessage embeddedMessage;

        internal Attachment(Microsoft.Exchange.WebServices.Data.Attachment internalAttachment, StoreMessage message)
        {
            InternalAttachment = internalAttachment;
            this.Message = message;
        }

        internal Microsoft.Exchange.WebServices.Data.Attachment InternalAttachment
        {
            get;
            private set;
        }

        internal StoreMessage Message
        {
            get;
            private set;
        }

        #region IAttachment Members

        public AttachmentType AttachmentType
        {
            // Any attachment not flagged inline, including item attachments, reports File.
            get { return InternalAttachment.IsInline ? AttachmentType.Inline : AttachmentType.File; }
        }

        public bool IsOleAttachment
        {
            get { throw new NotSupportedException(); }
        }

        public IMessage EmbeddedMessage
        {
            get
            {
                var itemAttachment = InternalAttachment as Microsoft.Exchange.WebServices.Data.ItemAttachment;
                if (itemAttachment != null)
                {
                    // Each read builds a new StoreMessage from the item and overwrites the field,
                    // so callers get a different wrapper object on every access. Message must be
                    // non-null here because its Store is read.
                    this.embeddedMessage = new StoreMessage(itemAttachment.Item, this.Message.Store);
                }

                // For attachments that are not item attachments this returns the field, which this
                // class assigns nowhere else, so the result is null.
                return this.embeddedMessage;
            }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region IContent Members

        public string ContentType
        {
            get { return InternalAttachment.ContentType; }
        }

        public string Filename
        {
            get
            {
                var fileAttachment = InternalAttachment as Microsoft.Exchange.WebServices.Data.FileAttachment;
                // File attachments use FileName, and other kinds fall back to the general Name
                // property.
                return (fileAttachment == null) ? InternalAttachment.Name : fileAttachment.FileName;
            }
        }

        public ContentStream ContentReadStream
        {
            get
            {
                // The download happens only once, and later reads return the same ContentStream.
                if (this.contentStream != null)
                {
                    return this.contentStream;
                }

                var fileAttachment = InternalAttachment as Microsoft.Exchange.WebServices.Data.FileAttachment;
                if (fileAttachment == null)
                {
                    // Only file attachments carry loadable content, so anything else yields null
                    // here.
                    return this.contentStream;
                }

                var ms = new FileBackedMemoryStream();
                fileAttachment.Load(ms);
                this.contentStream = new ContentStream(ms);
                return this.contentStream;
            }
        }

        public Stream ContentWriteStream
        {
            get { throw new NotSupportedException(); }
        }

        public string ContentID
        {
            get { return InternalAttachment.ContentId; }
            set { InternalAttachment.ContentId = value; }
        }

        public string ContentTransferEncoding
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion
    }
}
