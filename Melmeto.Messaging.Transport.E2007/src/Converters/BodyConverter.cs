namespace Melmeto.Messaging.Transport.E2007.Converters
{
    using System;
    using System.Text;

    using Melmeto.Data.Converters.Content;
    using Melmeto.IO;

    using Stream = System.IO.Stream;

    /// <summary>
    /// Responsible for converting the <see cref="Message"/>.
    /// This encapsulates functionality that is common to both Mime and Tnef converters.
    /// </summary>
    internal abstract class BodyConverter
    {
        #region Construction & Destruction

        /// <summary>
        /// Creates an instance of <see cref="BodyConverter"/>.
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
        protected BodyConverter(Message message, BodyFormat bodyFormat, Encoding bodyEncoding)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (bodyEncoding == null)
            {
                throw new ArgumentNullException("bodyEncoding");
            }

            _mMessage = message;
            _mBodyFormat = bodyFormat;
            _mBodyEncoding = bodyEncoding;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the body encoding.
        /// </summary>
        protected Encoding BodyEncoding => _mBodyEncoding;

        /// <summary>
        /// Gets the body format.
        /// </summary>
        protected BodyFormat BodyFormat => _mBodyFormat;

        /// <summary>
        /// Gets the message.
        /// </summary>
        protected Message Message => _mMessage;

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
        public abstract void Convert(BodyFormat targetFormat, IConvertibleMessageOptions options);

        /// <summary>
        /// Converts a string containing encoded content to a different format.
        /// </summary>
        /// <param name="content">
        /// The content to convert.
        /// </param>
        /// <param name="sourceFormat">
        /// The source format.
        /// </param>
        /// <param name="sourceEncoding">
        /// The source encoding.
        /// </param>
        /// <param name="targetFormat">
        /// The target format.
        /// </param>
        /// <param name="targetEncoding">
        /// The target encoding.
        /// </param>
        /// <param name="options">
        /// The options for the conversion.
        /// </param>
        /// <returns>
        /// A placeholder for a string & an encoding.
        /// </returns>
        protected static EncodedStream ConvertStreamToFormat(Stream content, BodyFormat sourceFormat, Encoding sourceEncoding, BodyFormat targetFormat, Encoding targetEncoding, IConvertibleMessageOptions options)
        {
            // Only plain text can be a source; HTML and all other source formats throw
            // NotSupportedException.
            switch (sourceFormat)
            {
                case BodyFormat.Html:
                    throw new NotSupportedException();
                case BodyFormat.PlainText:
                    return ConvertPlainTextStreamToFormat(content, sourceEncoding, targetFormat, targetEncoding, options);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Converts a stream containing encoded plain text to a different format.
        /// </summary>
        /// <param name="content">
        /// The content to convert.
        /// </param>
        /// <param name="sourceEncoding">
        /// The source encoding.
        /// </param>
        /// <param name="targetFormat">
        /// The target format.
        /// </param>
        /// <param name="targetEncoding">
        /// The target encoding.
        /// </param>
        /// <param name="options">
        /// The options for the conversion process.
        /// </param>
        /// <returns>
        /// A placeholder for a string & an encoding.
        /// </returns>
        private static EncodedStream ConvertPlainTextStreamToFormat(Stream content, Encoding sourceEncoding, BodyFormat targetFormat, Encoding targetEncoding, IConvertibleMessageOptions options)
        {
            MessageContentConverter converter;
            // Only HTML is a supported target; any other format throws before any output stream is
            // created.
            switch (targetFormat)
            {
                case BodyFormat.Html:
                    converter = new PlainTextToHtmlConverter(sourceEncoding, targetEncoding);
                    break;
                case BodyFormat.None:
                case BodyFormat.PlainText:
                default:
                    throw new NotSupportedException();
            }

            // The caller owns the returned stream and must dispose the EncodedStream.
            var result = new FileBackedMemoryStream();
            try
            {
                converter.Convert(content, result, options);
            }
            catch
            {
                result.Dispose();
                throw;
            }
            // Rewound so callers read the converted content from the start.
            result.Position = 0;

            // The result is tagged with the target encoding, since the converter wrote bytes in
            // that encoding.
            return new EncodedStream(result, targetEncoding);
        }

        #endregion

        #region Fields

        private readonly Encoding _mBodyEncoding;

        private readonly BodyFormat _mBodyFormat;

        private readonly Message _mMessage;

        #endregion
    }
}
