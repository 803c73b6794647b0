/*
 * Wraps an Exchange message body behind IBody, mapping its format and passing its content streams
 * through. A charset set through CharsetName is kept locally and takes precedence over the body's
 * own. It is written into the MIME Content-Type charset parameter when a MIME part exists;
 * otherwise UpdateTnefCharsetRequired is raised. The read stream is cached until a write stream is
 * requested or ReleaseContentReadStream is called.
 */
using System;
using Microsoft.Exchange.Data.Mime;
using Melmeto.Messaging;
using System.IO;

namespace Melmeto.Messaging.Transport.E2007
{
	public class Body : IBody
	{
		private string charsetName;
	    internal bool UpdateTnefCharsetRequired;

	    private ContentStream contentStream;
		
		private Microsoft.Exchange.Data.Transport.Email.Body internalBody { get; set; }
		private IMessage internalMessage { get; set; }

		public BodyFormat BodyFormat
		{
			get
			{
				switch (this.internalBody.BodyFormat)
				{
					case Microsoft.Exchange.Data.Transport.Email.BodyFormat.Html:
						return BodyFormat.Html;
					case Microsoft.Exchange.Data.Transport.Email.BodyFormat.Rtf:
						return BodyFormat.Rtf;
					case Microsoft.Exchange.Data.Transport.Email.BodyFormat.Text:
						return BodyFormat.Text;
					default:
						return BodyFormat.Undefined;
				}
			}
		}

		public string CharsetName
		{
			get
			{
				// An empty local value counts as unset and falls back to the underlying body's
				// charset.
				if (!String.IsNullOrEmpty(this.charsetName))
				{
					return this.charsetName;
				}

				return this.internalBody.CharsetName;
			}
			set
			{
				// Compared with the effective charset, so assigning the charset already in use
				// changes nothing and raises no flag.
				if (CharsetName != value)
				{
					this.charsetName = value;
					if (this.internalBody.MimePart != null)
					{
                        MessageHelper.SetParameterValue(internalBody.MimePart, HeaderId.ContentType, "charset", value);
					}
					else
					{
						// No MIME part to edit, so the change is only flagged for a later TNEF
						// update.
						UpdateTnefCharsetRequired = true;
					}
				}
			}
		}

		public ContentStream ContentReadStream
		{
			get
			{
				if (contentStream == null)
				{
					contentStream = new ContentStream(internalBody.GetContentReadStream());
				}
				return contentStream;
			}
		}

		/// <summary>
		/// Drops the cached read stream, so the next read opens the body as it is now.
		/// </summary>
		public void ReleaseContentReadStream()
		{
			contentStream = null;
		}

		/// <summary>
		/// Drops the locally set charset, so the charset is read from the underlying body again.
		/// </summary>
		internal void ResetCharsetName()
		{
			charsetName = null;
		}

		public Stream GetContentWriteStream()
		{
			contentStream = null;
			return internalBody.GetContentWriteStream();
		}

		/// <summary>
		/// Writing with a charset leaves the local charsetName untouched, so CharsetName still
		/// reports any value set earlier through the property.
		/// </summary>
		public Stream GetContentWriteStream(string charsetName)
		{
			contentStream = null;
			return internalBody.GetContentWriteStream(charsetName);
		}

		internal Body(IMessage message, Microsoft.Exchange.Data.Transport.Email.Body body)
		{
			this.internalBody = body;
			this.internalMessage = message;
		}
	}
}
