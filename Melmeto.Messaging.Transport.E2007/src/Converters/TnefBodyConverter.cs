/*
 * Rewrites the body of a TNEF-encoded message into HTML by streaming the TNEF attributes from the
 * TNEF part back into the same part. The outer converter checks that a TNEF part exists and runs a
 * nested converter, which copies the current body text into a file-backed buffer when it is built.
 * Afterwards the outer converter normalizes the message, releases the body read stream and resets
 * the body charset name. The nested converter copies every attribute except MAPI property blocks
 * unchanged. Inside those blocks it drops the plain and compressed RTF bodies and replaces the
 * HTML body, RTF-in-sync and editor-type properties, tracking which of the three it has written so
 * that it can append the missing ones before the block ends.
 */
namespace Melmeto.Messaging.Transport.E2007.Converters
{
    using System;
    using System.Text;

    using Melmeto.Common.Extensions;
    using Melmeto.IO;

    using Microsoft.Exchange.Data.ContentTypes.Tnef;

    using Stream = System.IO.Stream;

    /// <summary>
    /// Responsible for converting Tnef messages.
    /// </summary>
    internal sealed class TnefBodyConverter : BodyConverter
    {
        #region Construction & Destruction

        /// <summary>
        /// Creates an instance of <see cref="TnefBodyConverter"/>.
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
        /// Thrown if <paramref name="message"/> is not a Tnef message.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="message"/> is <c>null</c>.
        /// Thrown if <paramref name="bodyEncoding"/> is <c>null</c>.
        /// </exception>
        public TnefBodyConverter(Message message, BodyFormat bodyFormat, Encoding bodyEncoding)
            : base(message, bodyFormat, bodyEncoding)
        {
            // The base constructor runs first, so a null message or encoding throws
            // ArgumentNullException before TnefPart is read.
            if (message.EmailMessage.TnefPart == null)
            {
                throw new ArgumentException(@"Message is not a TNEF message");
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
            // The using disposes the body copy held by the nested converter, whether or not the
            // conversion succeeds.
            using (var converter = new InternalTnefConverter(this, options))
            {
                converter.Convert(targetFormat);
            }

            // This runs only after the TNEF writer has been disposed inside the block above; the
            // cast two lines down throws InvalidCastException if Message.Body is not a Body.
            Message.EmailMessage.Normalize();

            // We need to release the stream for modifying in the case that HTML is added to a plain text only message
            Message.Body.ReleaseContentReadStream();

            ((Body)Message.Body).ResetCharsetName();
        }

        #endregion

        /// <summary>
        /// Holds the state for one outer Convert call: the body copy, the options and the flags
        /// recording which HTML-related properties have been written.
        /// </summary>
        private sealed class InternalTnefConverter : IDisposable
        {
            private readonly Stream _mBody;

            private readonly IConvertibleMessageOptions _mOptions;

            private readonly TnefBodyConverter _mOwner;

            [Flags]
            private enum ConversionFields
            {
                None = 0,
                BodyHtml = 1,
                RtfInSync = 2,
                EditorType = 4,
                All = BodyHtml | RtfInSync | EditorType,
            }

            /// <summary>
            /// Starts at None, and bits are only ever added, through MarkFieldComplete.
            /// </summary>
            private ConversionFields _mConversionFields;

            /// <summary>
            /// Null until an InternetCPID property is read; it chooses the encoding of the
            /// generated HTML, which is UTF-8 while it is still null.
            /// </summary>
            private int? _mInternetCodePageId;
            #region Constants

            private const TnefPropertyId PrMessageEditorType = (TnefPropertyId)0x5909;

            /// <summary>
            /// Type of editor that was used to create the message:
            /// Value=1 -> plain text; Value=2 -> HTML
            /// </summary>
            /// <remarks>
            /// Unused (value:0); plain text message (value:1); HTML message (value:2)
            /// </remarks>
            private enum MessageEditorType
            {
                Unknown = 0,
                Html = 2
            }

            /// <summary>
            /// Tag for the editor-type property, typed Long to match the int that WriteEditorType
            /// writes.
            /// </summary>
            private static readonly TnefPropertyTag TnefPrMessageEditorType = new TnefPropertyTag(PrMessageEditorType, TnefPropertyType.Long);

            #endregion

            public InternalTnefConverter(TnefBodyConverter owner, IConvertibleMessageOptions options)
            {
                _mOwner = owner;
                _mOptions = options;
                // The body is copied here, before Convert opens the TNEF part for writing, so the
                // HTML generated later is built from this copy rather than from the part being
                // rewritten.
                _mBody = GetBodyStream();
            }

            public void Convert(BodyFormat targetFormat)
            {
                var tnefPart = _mOwner.Message.EmailMessage.TnefPart;
                using (var tnefReader = new TnefReader(tnefPart.GetContentReadStream()))
                {
                    // Reader and writer are open on the same TNEF part at once; the writer reuses
                    // the reader's attachment key and, because of the nesting, is disposed before
                    // the reader.
                    using (var tnefWriter = new TnefWriter(tnefPart.GetContentWriteStream(tnefPart.ContentTransferEncoding), tnefReader.AttachmentKey, 0, TnefWriterFlags.NoStandardAttributes))
                    {
                        while (tnefReader.ReadNextAttribute())
                        {
                            switch (tnefReader.AttributeTag)
                            {
                                // Only MAPI property blocks are rewritten; every other attribute
                                // is copied through as read.
                                case TnefAttributeTag.MapiProperties:
                                    {
                                        ConvertTnefMapiPropertiesToFormat(tnefReader, tnefWriter, targetFormat);
                                        break;
                                    }
                                default:
                                    {
                                        tnefWriter.WriteAttribute(tnefReader);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            public bool IsComplete()
            {
                // True only when all three bits are set; for example, BodyHtml and RtfInSync alone
                // give 1|2 = 3, and 3 & 7 is 3, not 7, so the conversion is not yet complete.
                return (_mConversionFields & ConversionFields.All) == ConversionFields.All;
            }

            private static Encoding GetEncodingForCodePage(int? codePageId)
            {
                // Encoding.GetEncoding throws for a code page the runtime does not support, which
                // aborts the HTML write.
                return codePageId.HasValue ? Encoding.GetEncoding(codePageId.Value) : Encoding.UTF8;
            }

            private static void WriteEditorType(TnefWriter writer, MessageEditorType messageEditorType)
            {
                writer.WriteProperty(TnefPrMessageEditorType, (int)messageEditorType);
            }

            private static void WriteRtfInSync(TnefWriter writer)
            {
                // RtfInSync is written as false both when it replaces a source property and when
                // it is appended at the end.
                writer.WriteProperty(TnefPropertyTag.RtfInSync, false);
            }

            /// <summary>
            /// Appends only the properties the property loop has not already written, so none of
            /// them is written a second time.
            /// </summary>
            private void CompleteHtmlWrite(TnefWriter writer)
            {
                if (!IsFieldComplete(ConversionFields.BodyHtml))
                {
                    WriteBodyHtml(writer);
                }

                if (!IsFieldComplete(ConversionFields.RtfInSync))
                {
                    WriteRtfInSync(writer);
                }

                if (!IsFieldComplete(ConversionFields.EditorType))
                {
                    WriteEditorType(writer, MessageEditorType.Html);
                }
            }

            /// <summary>
            /// Returns at once when all three properties have been written; otherwise any non-HTML
            /// target throws NotSupportedException, including a property block with no properties,
            /// where the loop never ran.
            /// </summary>
            private void CompleteWrite(TnefWriter writer, BodyFormat targetFormat)
            {
                if (IsComplete())
                {
                    return;
                }

                switch (targetFormat)
                {
                    case BodyFormat.Html:
                        CompleteHtmlWrite(writer);
                        break;
                    case BodyFormat.None:
                    case BodyFormat.PlainText:
                    default:
                        throw new NotSupportedException();
                }
            }

            private void ConvertTnefMapiPropertiesToFormat(TnefReader reader, TnefWriter writer, BodyFormat targetFormat)
            {
                // CompleteWrite adds any missing HTML properties to this block after the last
                // source property.
                writer.StartAttribute(TnefAttributeTag.MapiProperties, TnefAttributeLevel.Message);

                while (reader.PropertyReader.ReadNextProperty())
                {
                    switch (targetFormat)
                    {
                        case BodyFormat.Html:
                            // Properties the HTML handler does not consume are copied unchanged;
                            // any other target throws on the first property.
                            if (!HandleTnefHtmlProperty(reader, writer))
                            {
                                writer.WriteProperty(reader.PropertyReader);
                            }
                            break;
                        case BodyFormat.None:
                        case BodyFormat.PlainText:
                        default:
                            throw new NotSupportedException();
                    }
                }

                CompleteWrite(writer, targetFormat);
            }

            private Stream GetBodyStream()
            {
                var bodyStream = new FileBackedMemoryStream();

                using (var temporaryStream = this._mOwner.Message.EmailMessage.Body.GetContentReadStream())
                {
                    StreamExtensions.CopyTo(temporaryStream, bodyStream);
                }

                // Rewinding lets the conversion read the copy from its start.
                bodyStream.Position = 0;

                return bodyStream;
            }

            private bool HandleTnefHtmlProperty(TnefReader reader, TnefWriter writer)
            {
                var propertyHandled = true;

                var propertyReader = reader.PropertyReader;
                var propertyTag = propertyReader.PropertyTag;
                var propertyId = propertyTag.Id;
                switch (propertyId)
                {
                    case TnefPropertyId.BodyHtml:
                        // If no InternetCPID has been seen yet, the HTML body is dropped here and
                        // left unmarked, so CompleteHtmlWrite writes it after the loop, using the
                        // code page known by then or UTF-8. For example, a block that lists
                        // BodyHtml before InternetCPID gets its HTML at the end, encoded with that
                        // code page.
                        if (_mInternetCodePageId.HasValue)
                        {
                            WriteBodyHtml(writer);
                            MarkFieldComplete(ConversionFields.BodyHtml);
                        }
                        break;

                    case TnefPropertyId.RtfInSync:
                        WriteRtfInSync(writer);
                        MarkFieldComplete(ConversionFields.RtfInSync);
                        break;

                    case TnefPropertyId.InternetCPID:
                        // The code page is stored so that a later BodyHtml or the completion step
                        // can use it, and it is written straight back.
                        int codePageId = reader.PropertyReader.ReadValueAsInt32();
                        _mInternetCodePageId = codePageId;
                        // write it in case there is no there already.  Duplicate may cause problems with Outlook
                        writer.WriteProperty(TnefPropertyTag.InternetCPID, codePageId);
                        break;

                    case PrMessageEditorType:
                        // The editor type is always replaced with Html, whatever the source value
                        // was.
                        WriteEditorType(writer, MessageEditorType.Html);
                        MarkFieldComplete(ConversionFields.EditorType);
                        break;

                    // Get rid of some properties
                    case TnefPropertyId.Body:
                    // Reporting these as handled without writing them keeps the plain-text and
                    // compressed RTF bodies out of the output.
                    case TnefPropertyId.RtfCompressed:
                        break;

                    default:
                        propertyHandled = false;
                        break;

                }

                return propertyHandled;
            }

            private bool IsFieldComplete(ConversionFields field)
            {
                return (_mConversionFields & field) != 0;
            }

            private void MarkFieldComplete(ConversionFields fields)
            {
                _mConversionFields |= fields;
            }

            private void WriteBodyHtml(TnefWriter writer)
            {
                var encoding = GetEncodingForCodePage(_mInternetCodePageId);

                // Uses the shared base conversion, which accepts only a plain-text source, so an
                // owner body in any other format throws NotSupportedException. Disposing the
                // result frees the converted buffer, not the body copy.
                using (var encodedStream = ConvertStreamToFormat(_mBody, _mOwner.BodyFormat, _mOwner.BodyEncoding, BodyFormat.Html, encoding, _mOptions))
                {
                    byte[] bufferBytes = encodedStream.Stream.ToArray();
                    // The HTML is stored as the binary BodyHtmlB property, in the bytes of the
                    // encoding chosen above.
                    writer.WriteProperty(TnefPropertyTag.BodyHtmlB, bufferBytes);
                }
            }

            public void Dispose()
            {
                // Frees the file-backed body copy taken in the constructor.
                _mBody.Dispose();
            }
        }
    }
}
