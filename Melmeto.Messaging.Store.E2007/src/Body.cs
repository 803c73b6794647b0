/*
 * Adapts an Exchange Web Services message body to IBody for its owning StoreMessage. The format is
 * mapped from the EWS body type, and the text is always presented as UTF-8. The read stream is
 * built lazily from the body text and cached until ReleaseContentReadStream clears it. Writing is
 * not supported.
 */
using System.IO;
using System.Text;

using Melmeto.Messaging;

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    /// Represents the body of a Message.
    /// </summary>
    public class Body : IBody
    {
        private ContentStream contentStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="Body"/> class.
        /// </summary>
        /// <param name="message">The message that owns the body.</param>
        /// <param name="body">The original body.</param>
        internal Body(StoreMessage message, Microsoft.Exchange.WebServices.Data.MessageBody body)
        {
            InternalBody = body;
            this.Message = message;
        }

        /// <summary>
        ///  Gets the underlying Microsoft Exchange Web Service Body object.
        /// </summary>
        internal Microsoft.Exchange.WebServices.Data.MessageBody InternalBody
        {
            get;
            private set;
        }

        /// <summary>
        ///  Gets the message that owns this body.
        /// </summary>
        internal StoreMessage Message
        {
            get;
            private set;
        }

        #region IBody Members

        public BodyFormat BodyFormat
        {
            get
            {
                switch (InternalBody.BodyType)
                {
                    case Microsoft.Exchange.WebServices.Data.BodyType.HTML: return BodyFormat.Html;
                    case Microsoft.Exchange.WebServices.Data.BodyType.Text: return BodyFormat.Text;
                    // Any body type other than HTML or Text is reported as MIME.
                    default: return BodyFormat.MIME;
                }
            }
        }

        public string CharsetName
        {
            // The charset is fixed to UTF-8 to match the Encoding property used when the text is
            // converted to bytes.
            get { return Encoding.UTF8.WebName; }
            set { throw new System.NotSupportedException(); }
        }

        public Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public ContentStream ContentReadStream
        {
            get
            {
                if (this.contentStream != null)
                {
                    return this.contentStream;
                }

                // Null or empty text yields an empty stream rather than null, so callers always
                // receive a stream.
                byte[] bytes = new byte[0];
                if (!string.IsNullOrEmpty(InternalBody.Text))
                {
                    // Encoding here is this class's property, so the text is encoded as UTF-8; for
                    // example "é" becomes two bytes.
                    bytes = Encoding.GetBytes(InternalBody.Text);
                }

                this.contentStream = new ContentStream(new MemoryStream(bytes));
                return this.contentStream;
            }
        }

        public void ReleaseContentReadStream()
        {
            // Dropping the cached stream makes the next ContentReadStream read re-encode the
            // current body text into a new stream.
            this.contentStream = null;
        }

        public Stream GetContentWriteStream()
        {
            throw new System.NotSupportedException();
        }

        public Stream GetContentWriteStream(string charsetName)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
