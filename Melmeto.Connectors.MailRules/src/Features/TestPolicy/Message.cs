using System;
using System.Collections.Specialized;
using System.IO;
using Melmeto.Common;
using Melmeto.Common.Collections;
using Melmeto.Common.Extensions;
using Melmeto.Common.Serialization;
using Melmeto.Common.Win32;
using Melmeto.IO;
using Melmeto.Messaging;
using System.Text;
using Melmeto.Connectors.MailRules.Features.TestPolicy.Mail;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	/// <summary>
	/// Represents a message.
	/// </summary>
	[Serializable]
	public sealed class Message : MailBase<Message>, IMessage, ICloneable, IDisposable
	{
		private MailUserList m_To;
		private MailUserList m_CC;
		private MailUserList m_BCC;
		private MailUserList m_ReplyTo;
		private MessageBody m_Body;
		private AttachmentList m_Attachments;
		private NameValueCollection m_Headers;
		private bool m_Disposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <seealso cref="BodyFormat"/>
		/// <seealso cref="MessageId"/>
		public Message()
		{
			// Each new message gets its own GUID as its id. Clone copies this value, so a clone
			// shares the MessageId of its source.
			this.MessageId = Guid.NewGuid().ToString();
			// This is local time, not UTC.
			this.SentDate = DateTime.Now;
			this.Importance = Importance.Normal;
			this.Priority = Priority.Normal;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="format">The body format that will be used for the message. <see cref="T:Melmeto.Messaging.BodyFormat"/> representing the message body format.</param>
		/// <seealso cref="MessageId"/>
		public Message(BodyFormat format)
			: this()
		{
			// TypedBody goes through Body, which creates the MessageBody on first use, so there is
			// always a body to take the format.
			this.TypedBody.BodyFormat = format;
		}

		/// <summary>
		/// Will create a <see cref="MailUserList"/> instance.
		/// </summary>
		/// <returns>The created <see cref="MailUserList"/>.</returns>
		protected override MailUserList CreateUserList()
		{
			// Lists are bound to this message by a back reference, which is why Clone rebuilds
			// them instead of sharing them.
			return MailUserList.Create(this);
		}

		/// <summary>
		/// Creates a copy of the <see cref="Message"/> object.
		/// </summary>
		/// <returns>A copy of this <see cref="Message"/>.</returns>
		public override Message Clone()
		{
			// create a shallow copy
			Message newMessage = (Message)MemberwiseClone();

			// MemberwiseClone left the body shared with the source. A separate copy keeps
			// disposing one message from closing the other's content.
			newMessage.m_Body = m_Body != null ? m_Body.Clone() : null;

			if (m_Attachments != null)
			{
				// we need a deep copy here
				newMessage.m_Attachments = AttachmentList.Create(newMessage);
				// The list is created for newMessage, so it belongs to the clone and not to the
				// source. Each attachment is copied, so disposing one message leaves the other's
				// attachments open.
				foreach (IAttachment attachment in m_Attachments)
				{
					IAttachment copy = newMessage.m_Attachments.Add(CreateAttachment(attachment.Filename, attachment.ContentType));
					attachment.ContentReadStream.GetReadOnly().CopyTo(copy.ContentWriteStream);
					copy.ContentID = attachment.ContentID;
					copy.ContentTransferEncoding = attachment.ContentTransferEncoding;
					copy.EmbeddedMessage = attachment.EmbeddedMessage;
				}
			}

			// rebuild all MailUserLists (a MailUserList has a backref to the parent Message object).
			newMessage.m_BCC = Clone(m_BCC, AddressType.Bcc);
			newMessage.m_CC = Clone(m_CC, AddressType.Cc);
			newMessage.m_ReplyTo = Clone(m_ReplyTo, AddressType.ReplyTo);
			newMessage.m_To = Clone(m_To, AddressType.To);

			// Without this line the clone would share the source's header collection, because
			// MemberwiseClone copies only the reference.
			newMessage.m_Headers = CloneSerializable(m_Headers);

			return newMessage;
		}

		/// <summary>
		/// Sets the body format text.
		/// </summary>
		/// <param name="format">The body format.</param>
		/// <param name="bodyStream">A stream containing the body text data.</param>
		/// <param name="charset">A string specifying the character encoding for the body text.</param>
		public void SetBody(BodyFormat format, Stream bodyStream, string charset)
		{
			// SetBody always starts from a fresh MessageBody, so format, charset and content from
			// an earlier body never carry over.
			if (m_Body != null)
			{
				m_Body.Dispose();
			}
			m_Body = new MessageBody();
			m_Body.BodyFormat = format;
			m_Body.CharsetName = charset;
			// bodyStream must be non-null and readable. It is not closed here, unlike the content
			// stream in AddRelatedPart.
			bodyStream.CopyTo(m_Body.GetContentWriteStream());
		}

		public MessageBody TypedBody
		{
			// Never null, since Body creates a MessageBody on first access and m_Body only holds
			// MessageBody instances.
			get { return this.Body as MessageBody; }
		}

		public string MessageClass
		{
			get { return "IPM.Note"; }
		}

		/// <summary>
		/// Creates an <see cref="IMessage"/> based on the supplied stream.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> containing the data.</param>
		/// <returns>The <see cref="IMessage"/> that was created.</returns>
		public new static IMessage Create(Stream stream)
		{
			return CreateImpl(stream);
		}

		/// <summary>
		/// Used to identify which derived object type the underlying message is in use.
		/// </summary>
		/// <value><see cref="Melmeto.Messaging.MailFormat.Internet"/></value>
		/// <seealso cref="T:MailFormat"/>
		public MailFormat Format
		{
			get { return MailFormat.Internet; }
		}

		/// <summary>
		/// Gets or sets the single <see cref="MailUser"/> that was the creator/author of the message.
		/// </summary>
		/// <value>The author of the email <see cref="MailUser"/></value>
		/// <seealso cref="Sender"/>
		public MailUser From
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the single <see cref="MailUser"/> that represents the actual sender of the message. The
		/// message ReadObject Sender information can specify a different user from the message From information,
		/// and this property returns the actual sender as specified on the server.
		/// </summary>
		/// <value>A <see cref="MailUser"/> that represents the actual sender of the message. The 
		/// message ReadObject Sender information can specify a different user from the message From information,
		/// and this property returns the actual sender as specified on the server.</value>
		/// <seealso cref="From"/>
		public MailUser Sender
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a list of recipients of type <see cref="AddressType.To"/>
		/// </summary>
		/// <value>The list of recipients</value>
		/// <seealso cref="AddressType.To"/>
		/// <seealso cref="MailUserList"/>
		/// <seealso cref="Cc"/>
		/// <seealso cref="Bcc"/>
		public MailUserList To
		{
			// Recipient lists are created on first read, so the fields stay null until a getter or
			// Clone touches them.
			get { return this.m_To ?? (this.m_To = CreateUserList(AddressType.To)); }
		}

		/// <summary>
		/// Gets a list of recipients of type <see cref="AddressType.Cc"/>
		/// </summary>
		/// <value>The list of Cc recipients.</value>
		/// <seealso cref="AddressType.Cc"/>
		/// <seealso cref="MailUserList"/>
		/// <seealso cref="Bcc"/>
		/// <seealso cref="To"/>
		public MailUserList Cc
		{
			get { return this.m_CC ?? (this.m_CC = CreateUserList(AddressType.Cc)); }
		}

		/// <summary>
		/// Gets a list of recipients of type <see cref="AddressType.Bcc"/>
		/// </summary>
		/// <value>The list of recipients</value>
		/// <seealso cref="AddressType.Bcc"/>
		/// <seealso cref="MailUserList"/>
		/// <seealso cref="To"/>
		/// <seealso cref="Cc"/>
		public MailUserList Bcc
		{
			get { return this.m_BCC ?? (this.m_BCC = CreateUserList(AddressType.Bcc)); }
		}

		/// <summary>
		/// Gets an <see cref="AttachmentList"/> of all attachments on the message. The
		/// <see cref="AttachmentList"/> object that is returned supports IList so the
		/// items can be added, removed, and enumerated upon. Use this to remove
		/// specific attachments or to remove all attachments. Disposing of the 
		/// attachments is left up to the garbage collector or a call to Dispose.
		/// </summary>
		/// <value>A list of attachments</value>
		/// <seealso cref="AttachmentList"/>
		public AttachmentList Attachments
		{
			get { return this.m_Attachments ?? (this.m_Attachments = AttachmentList.Create(this)); }
		}

		/// <summary>
		/// Stores the message body in either RTF, HTML, or Plain text.
		/// To determine how the body content is stored, see <see cref="BodyFormat"/>.
		/// </summary>
		/// <value>The body of the message.</value>
		/// <seealso cref="BodyFormat"/>
		/// <seealso cref="SetBody(Melmeto.Messaging.BodyFormat,System.IO.Stream,string)"/>
		public IBody Body
		{
			get { return this.m_Body ?? (this.m_Body = new MessageBody()); }
		}

		/// <summary>
		/// The date/time the message was sent.
		/// </summary>
		/// <value>A <see cref="DateTime"/> instance that contains the send date of the message.</value>
		/// <seealso cref="T:System.DateTime"/>
		/// <seealso cref="Expires"/>
		public DateTime SentDate
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a single <see cref="MailUser"/> field where a read receipt will be sent.
		/// The message must contain the Read Receipt flag and this field must be filled in so
		/// the DSP/MSP subsystem will send out a read receipt to the user.
		/// </summary>
		/// <value>A <see cref="MailUser"/> to use for sending a read receipt.</value>
		/// <seealso cref="T:MailUser"/>
		public MailUser DispositionNotificationTo
		{
			get; set;
		}

		/// <summary>
		/// The date and time the message will expire and should be deleted.
		/// </summary>
		/// <value>A <see cref="DateTime"/> instance that contains the expiration date of the message.</value>
		/// <seealso cref="T:DateTime"/>
		public DateTime Expires
		{
			get; set;
		}

		/// <summary>
		/// The importance for a message.
		/// </summary>
		/// <value>An <see cref="Messaging.Importance"/> value representing the message importance.</value>
		/// <seealso cref="Importance"/>
		public Importance Importance
		{
			get; set;
		}

		/// <summary>
		/// Allows determination if this message is of an Interpersonal type or not.
		/// </summary>
		/// <value>A <see cref="bool"/> value that represents whether the message is an Interpersonal/Person to Person message or not.</value>
		public bool IsInterpersonalMessage
		{
			get { return false; }
		}

		/// <summary>
		/// Allows determination if this message is of an Opaque message type or not.
		/// </summary>
		/// <value>A <see cref="bool"/> value that represents whether this message is an Opaque message or not.</value>
		public bool IsOpaqueMessage
		{
			get { return false; }
		}

		/// <summary>
		/// Allows determination if this message is of a System message type or not.
		/// </summary>
		/// <value>A <see cref="bool"/> value that represents whether this message is a system type message or not.</value>
		public bool IsSystemMessage
		{
			get { return false; }
		}

		/// <summary>
		/// A unique id for the message. This is usually set by the create method and uniquely identifies the message
		/// to the Message Store. Non-unique message id's in a Message Store may destroy data integrity.
		/// </summary>
		/// <value>A <see cref="string"/> value containing the message id for this message.</value>
		public string MessageId
		{
			get; set;
		}

		/// <summary>
		/// Indicates the security that this object currently has. Currently, may only digitally sign messages.
		/// Encryption requires a password, which is provided when a call to Write is made.
		/// </summary>
		/// <value>A <see cref="SecurityType"/> representing the security to be applied to this message.</value>
		public SecurityType SecurityType
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating the priority of the message.
		/// </summary>
		/// <value>
		/// <see cref="Melmeto.Messaging.Priority"/>.
		/// </value>
		public Priority Priority
		{
			get; set;
		}

		/// <summary>
		/// The 'Reply by' property is a request from the message sender to have a reply by a specific date/time.
		/// Applications do not have to honor or support this field.
		/// </summary>
		/// <value>A <see cref="DateTime"/> instance that contains the 'reply by' value for the message.</value>
		/// <seealso cref="ReplyTo"/>
		public DateTime ReplyBy
		{
			get; set;
		}

		/// <summary>
		/// Gets a list of recipients of type <see cref="AddressType.ReplyTo"/>
		/// </summary>
		/// <value>The list of recipients</value>
		/// <seealso cref="AddressType.ReplyTo"/>
		/// <seealso cref="MailUserList"/>
		public MailUserList ReplyTo
		{
			get { return this.m_ReplyTo ?? (this.m_ReplyTo = CreateUserList(AddressType.ReplyTo)); }
		}

		/// <summary>
		/// Gets or sets the sensitivity of the contents of the message.
		/// </summary>
		/// <value>
		/// <see cref="Melmeto.Messaging.Sensitivity"/>.
		/// </value>
		public Sensitivity Sensitivity
		{
			get; set;
		}

		/// <summary>
		/// This is the subject for the message.
		/// </summary>
		/// <value>A <see cref="string"/> containing the subject of the message.</value>
		public string Subject
		{
			get; set;
		}

		/// <summary>
		/// A collection of Name-value pairs containing the mail header collection for the message.
		/// </summary>
		/// <value>A NameValueCollection of headers.</value>
		public NameValueCollection Headers
		{
			// Header names match without regard to case, so "Subject" and "SUBJECT" are one key.
			// Add appends another value to a name, while the indexer setter replaces it.
			get { return m_Headers ?? (m_Headers = new NameValueCollection(StringComparer.InvariantCultureIgnoreCase)); }
		}

		// returns an object that supports creation of Address/Envelope/Message/MailUser objects
		public IMessageFactory Factory
		{
			get { return MessageFactory.Instance; }
		}

		/// <summary>
		/// Creates an attachment to be added to the list.
		/// </summary>
		/// <param name="fileName">The fileName to use.</param>
		/// <param name="contentType">The content type to use</param>
		/// <param name="data">The source data.</param>
		/// <returns>The created attachment.</returns>
		/// <remarks>The operation should be used to create a new binary inline attachment that can be then added into the <see cref="Attachments" />collection.</remarks>
		public IAttachment CreateAttachment(string fileName, string contentType, ContentStream data)
		{
			return Attachment.Create(fileName, contentType, data);
		}

		/// <summary>
		///  Creates an attachment to be added to the list.
		/// </summary>
		/// <param name="fileName">The fileName to use.</param>
		/// <param name="contentType">The content type to use</param>
		/// <returns>The created attachment.</returns>
		/// <remarks>The operation should be used to create a new binary inline attachment that can be then added into the <see cref="Attachments" />collection.</remarks>
		public IAttachment CreateAttachment(string fileName, string contentType)
		{
			return Attachment.Create(fileName, contentType);
		}

		/// <summary>
		/// Creates an attachment to be added to the list.
		/// </summary>
		/// <param name="fileName">The fileName to use.</param>
		/// <returns>The created attachment.</returns>
		/// <remarks>The operation should be used to create a new binary inline attachment that can be then added into the <see cref="Attachments" />collection.</remarks>
		public IAttachment CreateAttachment(string fileName)
		{
			return Attachment.Create(fileName);
		}

		public IAttachment AddRelatedPart(Stream content, Uri uri, string mimeType, string cid, string contentTransferEncoding)
		{
			// uri must be absolute, because Uri.LocalPath throws InvalidOperationException on a
			// relative Uri. Only its local path names the attachment.
			IAttachment attachment = Attachment.Create(uri.LocalPath, mimeType);
			attachment.ContentID = cid;
			attachment.ContentTransferEncoding = contentTransferEncoding;
			Stream stream = attachment.ContentWriteStream;
			content.CopyTo(stream);
			// The caller hands the content stream over to this method. If the copy throws, the
			// stream stays open and the attachment is not added.
			content.Close();
			Attachments.Add(attachment);

			return attachment;
		}

		#region IMessage Members

		public void Normalize()
		{
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by this <see cref="Message"/> 
		/// and it's attachments.
		/// </summary>
		/// <seealso cref="Attachments"/>
		/// <seealso cref="IDisposable.Dispose"/>
		public void Dispose()
		{
			if (!m_Disposed)
			{
				// Reading Attachments here creates an empty list if none existed. Every item must
				// implement IDisposable, or the foreach cast throws InvalidCastException.
				foreach (IDisposable attachment in Attachments)
				{
					attachment.Dispose();
				}

				if (m_Body != null)
				{
					m_Body.Dispose();
				}

				// Later calls are no-ops.
				m_Disposed = true;
			}
		}

		#endregion

		[Serializable]
		public sealed class MessageBody : IBody, ICloneable, IDisposable
		{
			const string propertyBodyFormat = "BodyFormat";
			const string propertyCharsetName = "CharsetName";
			const string propertyContent = "Content";

			private bool m_Disposed;

			private BodyData m_Content = new BodyData();

			public MessageBody()
			{
				// New bodies default to the UTF-8 charset name, "utf-8".
				this.CharsetName = Encoding.UTF8.BodyName;
			}

			private void CheckDisposed()
			{
				if (m_Disposed)
				{
					throw new ObjectDisposedException(GetType().Name);
				}
			}

			public MessageBody Clone()
			{
				MessageBody newBody = (MessageBody)MemberwiseClone();
				// The content is copied so that each body can be disposed without affecting the
				// other.
				newBody.m_Content = m_Content.Clone();
				return newBody;
			}

			public BodyFormat BodyFormat
			{
				get;
				set;
			}

			public string CharsetName
			{
				get;
				set;
			}

			public ContentStream ContentReadStream
			{
				get
				{
					// Each call wraps a new SubStream, so several readers can exist at once and
					// none of them can close the storage.
					return new ContentStream(m_Content.GetReadStream());
				}
			}

			public void ReleaseContentReadStream()
			{
				// Every ContentReadStream is a new stream over the data, so no read stream is cached.
			}

			public Stream GetContentWriteStream()
			{
				// Getting a write stream discards the current content, so writing replaces the
				// body rather than appending to it.
				return m_Content.GetWriteStream();
			}

			public Stream GetContentWriteStream(string charsetName)
			{
				this.CharsetName = charsetName;
				return m_Content.GetWriteStream();
			}

			object ICloneable.Clone()
			{
				return Clone();
			}

			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Content.Dispose();

					m_Disposed = true;
				}
			}

			[Serializable]
			private sealed class BodyData : ICloneable, IDisposable
			{
				private const int defaultDataSize = 1024;

				private bool m_Disposed;
				private Stream m_Data;

				/// <summary>
				/// The wrapper is not serialized. After deserialization it is rebuilt from Data on
				/// first use.
				/// </summary>
				[NonSerialized]
				private Stream m_ExternalData;

				public BodyData()
				{
				}

				private Stream ExternalData
				{
					// The wrapper keeps callers who close their read or write streams from closing
					// Data itself.
					get { return this.m_ExternalData ?? (this.m_ExternalData = new NonClosingStreamWrapper(this.Data)); }
				}

				/// <summary>
				/// Gets the actual data.
				/// </summary>
				/// <value>
				/// A <see cref="SerializableStream{T}"/> that's used for the data.
				/// </value>
				/// <remarks>
				/// For serialization, saving and loading this is used.
				/// </remarks>
				private Stream Data
				{
					// Created on first use. The serializable wrapper lets the content travel with
					// the body when it is serialized.
					get { return this.m_Data ?? (this.m_Data = new SerializableStream<FileBackedMemoryStream>(new FileBackedMemoryStream(defaultDataSize))); }
				}

				private void DestroyBackingStream()
				{
					// if we hold any data 
					if (this.m_Data != null)
					{
						this.m_Data.Dispose();
						// Clearing the field makes the next access to Data build new, empty
						// storage.
						this.m_Data = null;

						// dispose of the external data too
						if (this.m_ExternalData != null)
						{
							this.m_ExternalData.Dispose();
							// The wrapper wraps the old Data, so it has to go with it. Otherwise
							// ExternalData would keep pointing at disposed storage.
							this.m_ExternalData = null;
						}
					}
				}

				/// <summary>
				/// Returns a readable <see cref="Stream"/>.
				/// </summary>
				/// <returns>
				/// A <see cref="Stream"/> that can be read from.
				/// </returns>
				/// <remarks>
				/// The caller can use the returned stream to read the content of this object.
				/// </remarks>
				public Stream GetReadStream()
				{
					// we now generate read streams that are substreams of the underlying storage
					// the reason for this is that we don't want the caller to close the underlying 
					// storage by accident (closing the bodydata will close the complete storage).
					return new SubStream(this.ExternalData);
				}

				/// <summary>
				/// Returns a writable <see cref="Stream"/>.
				/// </summary>
				/// <returns>
				/// A <see cref="System.IO.Stream"/> that can be written to.
				/// </returns>
				/// <remarks>
				/// The caller can use the returned stream to fill the content of this object.
				/// </remarks>
				public Stream GetWriteStream()
				{
					// since we allow arbitrary writing to the stream,
					// we might as well destroy any data we hold
					DestroyBackingStream();
					// This is a wrapper over new, empty storage.
					return this.ExternalData;
				}

				/// <summary>
				/// Copies this data into a new instance and returns that.
				/// </summary>
				public BodyData Clone()
				{
					BodyData newBody = (BodyData)this.MemberwiseClone();

					// clean out storages
					newBody.m_Data = null;
					// Without clearing these, the copy would share the source's streams and
					// dispose them along with its own.
					newBody.m_ExternalData = null;

					// if we have a cached storage, copy that content
					if (this.m_Data != null)
					{
						// Only storage that already exists is copied. An untouched body clones
						// with no storage at all. The copy reads the whole data, from its start,
						// and leaves the source where it was.
						long position = this.m_Data.Position;
						this.m_Data.Position = 0;
						this.m_Data.CopyTo(newBody.Data);
						this.m_Data.Position = position;
					}

					return newBody;
				}

				object ICloneable.Clone()
				{
					return Clone();
				}

				public void Dispose()
				{
					if (!m_Disposed)
					{
						DestroyBackingStream();

						m_Disposed = true;
					}
				}
			}
		}
	}
}
