namespace Melmeto.Messaging.Transport.E2007.Converters
{
    using System;
    using System.Text;

    using Melmeto.Common.Extensions;

    using Microsoft.Exchange.Data.Mime;

    /// <summary>
    /// Responsible for converting Mime messages.
    /// </summary>
    internal sealed class MimeBodyConverter : BodyConverter
    {
        #region Constants

        private const string ContentTypeMultipartAlternative = "multipart/alternative";

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Creates an instance of <see cref="MimeBodyConverter"/>.
        /// </summary>
        /// <param name="message">
        /// The message to convert.
        /// </param>
        /// <param name="bodyFormat">
        /// The current email body format.
        /// </param>
        /// <param name="bodyEncoding">
        /// The current encoding.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// Thrown if <paramref name="message"/> does not contain a valid mime document.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="message"/> is <c>null</c>.
        /// Thrown if <paramref name="bodyEncoding"/> is <c>null</c>.
        /// </exception>
        public MimeBodyConverter(Message message, BodyFormat bodyFormat, Encoding bodyEncoding)
            : base(message, bodyFormat, bodyEncoding)
        {
            if (message.EmailMessage.MimeDocument == null)
            {
                throw new ArgumentException(@"No mime document found on message");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the message body to a new format.
        /// </summary>
        /// <param name="targetFormat">
        /// The target format to convert to.
        /// </param>
        /// <param name="options">
        /// The options for the conversion.
        /// </param>
        public override void Convert(BodyFormat targetFormat, IConvertibleMessageOptions options)
        {
            // Get the body via a reference in case the encoding changes, so we reflect that change in the body at the end.
            var body = Message.EmailMessage.Body;

            if (body.MimePart == null)
            {
                throw new InvalidOperationException(@"No mime part exists for the current body");
            }

            // The attachment structure must be protected before NormalizeBody restructures the
            // MIME tree.
            using (new ProtectAttachmentStructure(Message))
            {
                // This must run before the body is read: it clones the current body part into a
                // multipart/alternative part, so that part keeps the original format next to the
                // converted one.
                this.NormalizeBody();
                EncodedStream encodedStream;
                using (var stream = body.GetContentReadStream())
                {
                    // The source encoding is also used as the target encoding, so the charset does
                    // not change in the MIME path.
                    encodedStream = ConvertStreamToFormat(stream, BodyFormat, BodyEncoding, targetFormat, BodyEncoding, options);
                }

                // Set both content type and charset (this is required under certain circumstances)
                MessageHelper.UpdateContentType(body, targetFormat, encodedStream.Encoding);

                // The converted stream is disposed only after its bytes have been copied into the
                // body part.
                using (encodedStream)
                {
                    // The part's existing transfer encoding is kept, so the content is re-encoded
                    // the same way it was before.
                    using (var content = body.MimePart.GetContentWriteStream(body.MimePart.ContentTransferEncoding))
                    {
                        StreamExtensions.CopyTo(encodedStream.Stream, content);
                    }
                }

                // We need to release the stream for modifying in the case that HTML is added to a plain text only message
                Message.Body.ReleaseContentReadStream();
            }
        }

        private void NormalizeBody()
        {
            // Find or create the multipart/alternative part and put a copy of the body part first in it.
            MimePart mimePart = MessageHelper.FindOrCreateMultipartPart(Message.EmailMessage, ContentTypeMultipartAlternative, MessageHelper.GetFormatContentType(BodyFormat));
            MimePart newBodyPart = (MimePart)Message.EmailMessage.Body.MimePart.Clone();
            mimePart.PrependChild(newBodyPart);
        }

        #endregion
    }
}
