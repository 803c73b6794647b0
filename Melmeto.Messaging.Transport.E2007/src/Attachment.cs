/*
 * Wraps an Exchange transport attachment behind IAttachment, either around an existing attachment
 * or by creating a new one on a message and copying content into it. Reads go straight to the
 * wrapped attachment, while the embedded message wrapper and the content read stream are built on
 * first use and then cached. ContentID and ContentTransferEncoding are held only on the wrapper
 * until UpdateUnderlyingContentId copies the id into MIME headers. When the attachment has no MIME
 * part, that method sets TnefRequiresWriting instead, and WriteTnef writes the same id and an
 * inline disposition as TNEF properties. Both methods expect ContentID and Filename to be
 * non-null.
 */
using Melmeto.Common.Extensions;
using Microsoft.Exchange.Data.ContentTypes.Tnef;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Mime;
using System;
using System.IO;

namespace Melmeto.Messaging.Transport.E2007
{
	public class Attachment : IAttachment
	{
		/// <summary>
		/// Cached wrapper for InternalAttachment.EmbeddedMessage, created by the getter on first
		/// read or replaced through the setter.
		/// </summary>
		private IMessage embeddedMessage;
        /// <summary>
        /// Cached read stream, shared by every ContentReadStream read until ContentWriteStream
        /// clears it.
        /// </summary>
        private ContentStream contentStream;

        private string _contentID;
        private string _contentTransferEncoding;

        /// <summary>
        /// The wrapped Exchange attachment, left null by the message-based constructor until the
        /// content has been written.
        /// </summary>
        internal Microsoft.Exchange.Data.Transport.Email.Attachment InternalAttachment { get; private set; }

		public AttachmentType AttachmentType
		{
			get
			{
				// Every Exchange attachment type other than EmbeddedMessage maps to Regular.
				switch (InternalAttachment.AttachmentType)
				{
					case Microsoft.Exchange.Data.Transport.Email.AttachmentType.EmbeddedMessage:
						return AttachmentType.EmbeddedMessage;
					default:
						return AttachmentType.Regular;
				}
			}
		}

		public bool IsOleAttachment
		{
			get { return InternalAttachment.IsOleAttachment; }
		}

		public IMessage EmbeddedMessage
		{
			get
			{
				// Checked before the cache, so an attachment that no longer holds an embedded
				// message returns null even if a wrapper was cached.
				if (InternalAttachment.EmbeddedMessage == null)
				{
					return null;
				}

				if (embeddedMessage == null)
				{
					embeddedMessage = new Message(InternalAttachment.EmbeddedMessage);
				}

				return embeddedMessage;
			}
			set
			{
                if (value != null)
                {
                    // A null value leaves the Exchange attachment unchanged but still clears the
                    // cache, so the next read wraps whatever embedded message the attachment still
                    // holds.
                    InternalAttachment.EmbeddedMessage = (value as Message).EmailMessage;
                }

			    embeddedMessage = value;
			}
		}

		public string ContentType
		{
			get { return InternalAttachment.ContentType; }
		}

		public string Filename
		{
			get { return InternalAttachment.FileName; }
		}

		public ContentStream ContentReadStream
		{
			get
			{
				if (contentStream == null)
				{
					// Created once and reused, so successive reads share one stream object and its
					// position.
					contentStream = new ContentStream(InternalAttachment.GetContentReadStream());
				}
				return contentStream;
			}
		}

	    public Stream ContentWriteStream
	    {
            get	
		    {
                // Clearing the cache makes the next ContentReadStream read open the content
                // written through the returned stream.
                contentStream = null;
			    return InternalAttachment.GetContentWriteStream();
		    }
        }

        public string ContentID
        {
            get { return _contentID; }
            set { _contentID = value; }
        }

        public string ContentTransferEncoding
        {
            get { return _contentTransferEncoding; }
            set { _contentTransferEncoding = value; }
        }

        /// <summary>
        /// Raised by UpdateUnderlyingContentId when there is no MIME part to edit, marking that the
        /// id still has to go out as TNEF properties through WriteTnef.
        /// </summary>
        internal bool TnefRequiresWriting { get; set; }

        internal void UpdateUnderlyingContentId()
        {
            if (InternalAttachment.MimePart != null)
            {
                // The TryAddContentId method had an odd behaviour where it would sometimes move/copy the ContentId to a TextHeader
                // object masquerading as a ContentId. As such, we're doing it explicitly here so we can guarantee the lastChild
                // is a ContentId.
                string id = ContentID;

                // A "cid:" prefix, as used in HTML references, is stripped so the header holds the
                // bare id, e.g. "cid:img1" becomes "img1".
                if (id.StartsWith("cid:"))
                {
                    id = id.Substring(4);
                }

                string filename = Filename;
                // Everything from the first '@' on is cut from the file name, e.g. "logo.png@01D2"
                // becomes "logo.png"; a name without '@' is kept whole.
                int index = filename.IndexOf('@');
                if (index != -1)
                {
                    filename = filename.Substring(0, index);
                }

                // Each header goes after the current LastChild, so the four end up appended in
                // this order: Content-ID, Content-Disposition, Content-Location,
                // Content-Description.
                InternalAttachment.MimePart.Headers.InsertAfter(new TextHeader("Content-ID", id), InternalAttachment.MimePart.Headers.LastChild);

                ContentDispositionHeader contentDisposition = new ContentDispositionHeader("inline");
                contentDisposition.AppendChild(new MimeParameter("filename", filename));
                InternalAttachment.MimePart.Headers.InsertAfter(contentDisposition, InternalAttachment.MimePart.Headers.LastChild);

                InternalAttachment.MimePart.Headers.InsertAfter(new TextHeader("Content-Location", filename), InternalAttachment.MimePart.Headers.LastChild);
                InternalAttachment.MimePart.Headers.InsertAfter(new TextHeader("Content-Description", filename), InternalAttachment.MimePart.Headers.LastChild);
            }
            else
            {
                // Without a MIME part no headers can be added here, so the update is left to
                // WriteTnef.
                TnefRequiresWriting = true;
            }
        }

		internal Attachment(Microsoft.Exchange.Data.Transport.Email.Attachment emailAttachment)
		{
			InternalAttachment = emailAttachment;
		}

		/// <summary>
		/// Writes four attachment properties to the TNEF writer in a fixed order: the content id,
		/// two fixed values and an inline content disposition naming the file. The id and file name
		/// are trimmed by the same rules as in UpdateUnderlyingContentId, so the MIME and TNEF
		/// paths produce matching values.
		/// </summary>
		internal void WriteTnef(TnefWriter writer)
		{
			// Attch:content-id
			writer.StartProperty(new TnefPropertyTag(
				TnefPropertyId.AttachContentId, TnefPropertyType.Unicode));
			
			string id = ContentID;

			if (id.StartsWith("cid:"))
			{
				id = id.Substring(4);
			}

			writer.WritePropertyValue(id);

			// Attch:attachment-hidden
			writer.StartProperty(new TnefPropertyTag(0x7FFE000B));
			writer.WritePropertyValue(true);

			// Attch:attach-flags
			writer.StartProperty(new TnefPropertyTag(0x37140003));
			writer.WritePropertyValue(4);

			// Attch:content-disposition
			writer.StartProperty(new TnefPropertyTag(0x3716001F));

			string filename = Filename;
			int index = filename.IndexOf('@');
			if (index != -1)
			{
				filename = filename.Substring(0, index);
			}
			// For a file name of "logo.png@01D2" this writes inline; filename="logo.png"; as the
			// disposition.
			writer.WritePropertyValue(String.Format("inline; filename=\"{0}\";", filename));
		}

	    /// <summary>
	    /// Registers this wrapper on the message before the Exchange attachment exists, so
	    /// InternalAttachment stays null until the end of the constructor. A null content stream
	    /// leaves the attachment empty.
	    /// </summary>
	    internal Attachment(Message message, string fileName, string contentType, ContentStream contentStream)
		{
            message.Attachments.Add(this);
			// A null or empty content type uses the overload that takes only the file name.
			Microsoft.Exchange.Data.Transport.Email.Attachment internalAttachment =
				String.IsNullOrEmpty(contentType) ?
					message.EmailMessage.Attachments.Add(fileName) :
					message.EmailMessage.Attachments.Add(fileName, contentType);

			using (Stream stream = internalAttachment.GetContentWriteStream())
			{
				if (contentStream != null)
				{
					StreamExtensions.CopyTo(contentStream.GetReadOnly(), stream);
				}
			}

			// Assigned last, so if adding the attachment or copying the content throws, the
			// wrapper is already in message.Attachments without an InternalAttachment.
			InternalAttachment = internalAttachment;
		}

		/// <summary>
		/// Wraps an existing Exchange attachment; nothing is added to a message and no content is
		/// copied.
		/// </summary>
		internal static Attachment Create(Microsoft.Exchange.Data.Transport.Email.Attachment emailAttachment)
		{
			return new Attachment(emailAttachment);
		}

	    /// <summary>
	    /// Adds a new attachment to message; the overloads below pass null for the content type,
	    /// the content or both.
	    /// </summary>
	    public static Attachment Create(Message message, string fileName, string contentType, ContentStream contentStream)
	    {
	        return new Attachment(message, fileName, contentType, contentStream);
	    }

		public static Attachment Create(Message message, string fileName, string contentType)
		{
			return new Attachment(message, fileName, contentType, null);
		}

		public static Attachment Create(Message message, string fileName)
		{
			return new Attachment(message, fileName, null, null);
		}

		public static Attachment Create(Message message, string fileName, ContentStream contentStream)
		{
			return new Attachment(message, fileName, null, contentStream);
		}

		/// <summary>
		/// Builds a new attachment on message from another attachment's file name, content type and
		/// read stream; ContentID, ContentTransferEncoding and any embedded message are not carried
		/// over.
		/// </summary>
		public static Attachment Create(Message message, IAttachment attachment)
		{
		    if (attachment == null)
		    {
		        throw new ArgumentNullException("attachment");
		    }

			return new Attachment(message, attachment.Filename, attachment.ContentType, attachment.ContentReadStream);
		}
	}
}
