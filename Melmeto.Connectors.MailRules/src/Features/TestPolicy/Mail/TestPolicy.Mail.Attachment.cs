/*
 * Represents a file attachment whose content lives in a serializable, file-backed memory stream.
 * Create builds the attachment and copies any supplied content into that stream. Callers then
 * write through ContentWriteStream and read through ContentReadStream, which returns a cached
 * ContentStream over the same backing stream until the next write access. Dispose releases the
 * backing stream once.
 */
using System;
using System.IO;
using Melmeto.IO;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.Mail
{
	[Serializable]
	#region Class

	internal class Attachment : IAttachment, IDisposable
	{
		/// <summary>
		/// These fields are not serialized, so after deserialization the read wrapper is rebuilt on
		/// first access and the disposed flag is false.
		/// </summary>
		[NonSerializedAttribute]
		private ContentStream _readCopy;

		[NonSerializedAttribute]
		private Boolean _disposed;

		public static IAttachment Create(string fileName)
		{
			return Create(fileName, null, null);
		}

		public static IAttachment Create(string fileName, string contentType)
		{
			return Create(fileName, contentType, null);
		}

		public static IAttachment Create(string fileName, string contentType, ContentStream data)
		{
			Attachment attachment = new Attachment();

			attachment.AttachmentType = AttachmentType.File;
			attachment.ContentType = contentType;
			attachment.Filename = fileName;

			if (data != null)
			{
				// _data is created by its field initializer before the constructor runs, so it is
				// already available here.
				data.WriteTo(attachment._data);
			}

			return attachment;
		}

		#region IDisposable

		private void Dispose(Boolean disposing)
		{
			// The flag turns repeated Dispose calls into no-ops.
			if (!_disposed)
			{
				if (disposing && _data != null)
				{
					_data.Flush();
					_data.Close();
					_data.Dispose();
				}

				_disposed = true;
			}
		}

		#endregion

		#region Constructor

		private Attachment()
		{
		}

		#endregion

		#region Scalar Properties

		public AttachmentType AttachmentType { get; private set; }

		public Boolean IsOleAttachment { get; private set; }

		public String ContentType { get; private set; }

		public String Filename { get; private set; }

		public ContentStream ContentReadStream
		{
			get
			{
				if (_readCopy == null)
				{
					_readCopy = new ContentStream(_data);
				}

				return _readCopy;
			}
		}

		public Stream ContentWriteStream
		{
			get
			{
				// Dropping the cached wrapper makes the next ContentReadStream access create a new
				// ContentStream over _data after the write.
				_readCopy = null;
				return _data;
			}
		}

		private Stream _data = new SerializableStream<FileBackedMemoryStream>();

		#endregion

		#region IAttachment Members

		public IMessage EmbeddedMessage { get; set; }

		public String ContentID { get; set; }

		public String ContentTransferEncoding { get; set; }

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
		}

		#endregion
	}

	#endregion
}
