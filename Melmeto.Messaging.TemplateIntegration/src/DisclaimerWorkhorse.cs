using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Common.Imaging;
using Melmeto.Common.Win32;
using Melmeto.Common.Win32.CIDProtocol;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.IO;
using Melmeto.Messaging;
using Microsoft.Exchange.Data.TextConverters;
using Microsoft.Win32;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
#pragma warning disable 0618

namespace Melmeto.Messaging.TemplateIntegration
{
    /// <summary>
    /// Disclaimer class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DisclaimerWorkhorse<T> where T: MessageBodyImprint
    {
        /// <summary>
        /// Reports the no body.
        /// </summary>
        protected abstract void ReportNoBody();

        /// <summary>
        /// Reports the do not disclaim.
        /// </summary>
        protected abstract void ReportDoNotDisclaim();

        /// <summary>
        /// Reports the wrapped message.
        /// </summary>
        protected abstract void ReportWrappedMessage();

        /// <summary>
        /// Reports the already present.
        /// </summary>
        protected abstract void ReportAlreadyPresent();

        /// <summary>
        /// Reports the disclaimer applied.
        /// </summary>
        protected abstract void ReportDisclaimerApplied();

        /// <summary>
        /// Reports the error searching for disclaimer.
        /// </summary>
        /// <param name="ex">The ex.</param>
        protected abstract void ReportErrorSearchingForDisclaimer(Exception ex);

        /// <summary>
        /// Pres the render.
        /// </summary>
        /// <param name="imprint">The imprint.</param>
        protected abstract void PreRender(T imprint);

        /// <summary>
        /// Posts the render.
        /// </summary>
        /// <param name="imprint">The imprint.</param>
        protected abstract void PostRender(T imprint);

        /// <summary>
        /// Injects the wrapper message.
        /// </summary>
        /// <param name="envelope">The envelope.</param>
        /// <param name="carrierText">The carrier text.</param>
        /// <returns></returns>
        protected abstract bool InjectWrapperMessage(IEnvelope envelope, string carrierText);

        /// <summary>
        /// Gets the carrier message text.
        /// </summary>
        /// <param name="message">The carrier message.</param>
        /// <returns></returns>
        protected abstract string GetCarrierMessageText(IMessage message);

        /// <summary>
        /// Gets the disclaiming action.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        protected abstract MessageAction GetDisclaimingAction(IMessage message);

        /// <summary>
        /// Gets the normal message attachment name.
        /// </summary>
        /// <value>
        /// The normal message attachment name.
        /// </value>
        protected abstract string NormalMessageAttachmentName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisclaimerWorkhorse{T}" /> class.
        /// </summary>
        /// <param name="template">The t.</param>
        public DisclaimerWorkhorse(Template template)
        {
            Template = template;
        }

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <value>
        /// The template.
        /// </value>
        public Template Template { get; private set; }

        /// <summary>
        /// Applies the disclaimer.
        /// </summary>
        /// <param name="envelope">The envelope.</param>
        /// <param name="imprintIntializer">The imprint intializer.</param>
        /// <param name="dontAddIfPresent">if set to <c>true</c> [dont add if present].</param>
        public void ApplyDisclaimer(IEnvelope envelope, IMessage outputMessage, Action<T> imprintIntializer, bool dontAddIfPresent)
        {
            MessageAction action = MessageAction.DoNotDisclaim;
            // Wrapped envelopes always get AddDisclaimer, and GetDisclaimingAction is not
            // consulted for them.
            if (envelope.Wrapped)
            {
                action = MessageAction.AddDisclaimer; 
            }
            else
            {
                action = GetDisclaimingAction(envelope.Message);
            }

            if (action == MessageAction.DoNotDisclaim)
            {
                ReportDoNotDisclaim();
                return;
            }

            // The no-body skip applies only when the output is the envelope's own message and it
            // is not encrypted.
            if (action == MessageAction.AddDisclaimer && envelope.Message.Body.BodyFormat == BodyFormat.None && !IsEncryptedMessage(envelope.Message) && envelope.Message == outputMessage)
            {
                ReportNoBody();
                return;
            }

            // When injection returns false, this reports and stops before any template is
            // rendered.
            if (action == MessageAction.AddOriginalMessageAsAttachment)
            {
                if (!InjectWrapperMessage(envelope, GetCarrierMessageText(envelope.Message)))
                {
                    ReportWrappedMessage();
                    return;
                }
            }

            T imprint = Template.CreateImprint() as T;

            if (imprintIntializer != null)
            {
                imprintIntializer(imprint);
            }

            IBody outputBody = outputMessage.Body;
            Encoding inputBodyEncoding = imprint.BodyEncoding;
            Encoding outputBodyEncoding;
            // Bodies KeepBodyEncoding names (uuencoded plain text; a subclass may name more) keep
            // the imprint's encoding instead of the per-format default.
            if (KeepBodyEncoding(outputBody, envelope))
            {
                outputBodyEncoding = inputBodyEncoding;
            }
            else
            {
                outputBodyEncoding = GetOutputBodyEncoding(outputBody);
            }
            // The presence check renders the template separately and runs before PreRender.
            if (dontAddIfPresent)
            {
                if (IsDisclaimerTextPresent(envelope, outputBody, imprint, inputBodyEncoding, outputBodyEncoding))
                {
                    ReportAlreadyPresent();
                    return;
                }
            }

            PreRender(imprint);

            FileBackedMemoryStream outputStream = new FileBackedMemoryStream();
            using (StreamWriter writer = new StreamWriter(outputStream, outputBodyEncoding))
            {
                BaseTextWriter textWriter = null;
                // Only AddDisclaimer renders in the body's own format. Attachments and the carrier
                // text are always rendered as plain text.
                switch (action)
                {
                    case MessageAction.AddDisclaimer:
                        textWriter = GetImprintWriter(outputBody.BodyFormat, writer);
                        break;
                    case MessageAction.AddDisclaimerAsAttachment:
                    case MessageAction.AddOriginalMessageAsAttachment:
                    default:
                        textWriter = GetImprintWriter(BodyFormat.TextPlain, writer);
                        break;
                }
                textWriter.Write(imprint);
                textWriter.Flush();

                // The stream is rewound so the copy or the attachment reads from the start of the
                // rendered text.
                outputStream.Position = 0;

                switch (action)
                {
                    case MessageAction.AddDisclaimer:
                    case MessageAction.AddOriginalMessageAsAttachment:
                        {
                            // The body content is replaced by the rendered text, and the charset
                            // is set to match the encoding used to write it.
                            System.IO.Stream bodyOutputStream = outputBody.GetContentWriteStream();
                            outputStream.CopyTo(bodyOutputStream);
                            bodyOutputStream.Close();
                            outputBody.CharsetName = outputBodyEncoding.WebName;

                            // Only HTML bodies rendered by the HTML writer gather embedded images.
                            if (outputBody.BodyFormat == BodyFormat.TextHtml && textWriter is NewHtmlTextWriter)
                            {
                                this.HandleEmbeddedImages(outputMessage, textWriter as NewHtmlTextWriter);
                            }
                        }
                        break;
                    case MessageAction.AddDisclaimerAsAttachment:
                        AddPlainTextDisclaimerAsAnAttachment(outputMessage, outputStream, NormalMessageAttachmentName);
                        break;
                }
            }

            ReportDisclaimerApplied();

            PostRender(imprint);
        }

        public void ApplyDisclaimer(IEnvelope envelope, Action<T> imprintIntializer, bool dontAddIfPresent)
        {
            // The output message defaults to the envelope's own message.
            ApplyDisclaimer(envelope, envelope.Message, imprintIntializer, dontAddIfPresent);
        }

        /// <summary>
        /// Applies the disclaimer.
        /// </summary>
        /// <param name="envelope">The envelope.</param>
        /// <param name="imprintIntializer">The imprint intializer.</param>
        public void ApplyDisclaimer(IEnvelope envelope, Action<T> imprintIntializer)
        {
            ApplyDisclaimer(envelope, imprintIntializer, false);
        }

        /// <summary>
        /// Applies the disclaimer.
        /// </summary>
        /// <param name="envelope">The envelope.</param>
        public void ApplyDisclaimer(IEnvelope envelope)
        {
            ApplyDisclaimer(envelope, (Action<T>)null, false);
        }

        /// <summary>
        /// This returns an empty string when the key or its "Content Type" value is missing.
        /// </summary>
        private string GetMimeTypeFromRegistry(string ext)
        {
            string mimeType = string.Empty;

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext))
            {
                if (key != null)
                {
                    if (key.GetValue("Content Type") != null)
                    {
                        mimeType = key.GetValue("Content Type").ToString();
                    }
                }
            }

            return mimeType;
        }
        
        private void HandleEmbeddedImages(IMessage outputMessage, NewHtmlTextWriter htmlWriter)
        {
            foreach (EmbeddedImage image in htmlWriter.Images)
            {
                string mimeType = string.Empty;
                ImageCodecInfo encoder = ImageLoader.GetEncoder(image.ImageFormat);
                if (encoder != null)
                {
                    // GDI+ lists extensions such as "*.JPG;*.JPEG". Each entry is cut to its last
                    // dot, giving ".JPG", until the registry knows one.
                    foreach (string filePattern in encoder.FilenameExtension.Split(';'))
                    {
                        mimeType = GetMimeTypeFromRegistry(filePattern.Substring(filePattern.LastIndexOf('.')));
                        if (!string.IsNullOrEmpty(mimeType))
                        {
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(mimeType))
                {
                    // Handle local file
                    if (image.Uri.Scheme.Equals(Uri.UriSchemeFile) && image.Uri.LocalPath.LastIndexOf('.') >= 0)
                    {
                        mimeType = GetMimeTypeFromRegistry(image.Uri.LocalPath.Substring(image.Uri.LocalPath.LastIndexOf('.')));  
                    }

                    // For cid URIs the part before '@' is treated as a file name. For example,
                    // "logo.png@x" gives ".png".
                    if (image.Uri.Scheme.Equals("cid") && image.Uri.LocalPath.Contains("@"))
                    {
                        string name = image.Uri.LocalPath.Substring(0, image.Uri.LocalPath.IndexOf('@'));
                        if (name.LastIndexOf('.') >= 0)
                        {
                            mimeType = GetMimeTypeFromRegistry(name.Substring(name.LastIndexOf('.')));
                        }
                    }

                    if (string.IsNullOrEmpty(mimeType))
                    {
                        // If all our guessing fails, default to the stream type
                        mimeType = "application/octet-stream";
                    }
                }

                // Each image is attached as a related part with base64 transfer encoding.
                outputMessage.AddRelatedPart(image.ImageBits, image.Uri, mimeType, image.UrlInMarkup, "base64");

                // The URL is released only after its bits have been added to the message.
                CIDProtocol.DisposeUrl(image.Uri.ToString());
            }
        }

        /// <summary>
        /// Determines whether [is normal message] [the specified message].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if [is normal message] [the specified message]; otherwise, <c>false</c>.
        /// </returns>
        protected static bool IsNormalMessage(IMessage message)
        {
            return message.SecurityType == SecurityType.None;
        }

        /// <summary>
        /// Determines whether [is encrypted message] [the specified message].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if [is encrypted message] [the specified message]; otherwise, <c>false</c>.
        /// </returns>
        protected static bool IsEncryptedMessage(IMessage message)
        {
            return message.SecurityType == SecurityType.Encrypted;
        }

        /// <summary>
        /// Determines whether [is signed message] [the specified message].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if [is signed message] [the specified message]; otherwise, <c>false</c>.
        /// </returns>
        protected static bool IsSignedMessage(IMessage message)
        {
            return message.SecurityType == SecurityType.ClearSigned
               || message.SecurityType == SecurityType.OpaqueSigned;
        }

        /// <summary>
        /// Gets the imprint writer.
        /// </summary>
        /// <param name="bodyFormat">The body format.</param>
        /// <param name="streamWriter">The stream writer.</param>
        /// <returns></returns>
        protected virtual BaseTextWriter GetImprintWriter(BodyFormat bodyFormat, StreamWriter streamWriter)
        {
            switch (bodyFormat)
            {
                case BodyFormat.TextHtml:
                    return new NewHtmlTextWriter(streamWriter.BaseStream, streamWriter.Encoding);
                case BodyFormat.TextRtf:
                    return new NewRtfTextWriter(streamWriter.BaseStream, streamWriter.Encoding);
                default:
                    return new PlainTextWriter(streamWriter);
            }
        }

        /// <summary>
        /// Whether the body keeps its input encoding: uuencoded plain-text messages do.
        /// </summary>
        protected virtual bool KeepBodyEncoding(IBody body, IEnvelope envelope)
        {
            return envelope.Message.Format == MailFormat.UuEncode && envelope.Message.Body.BodyFormat == BodyFormat.TextPlain;
        }

        /// <summary>
        /// Gets the output body encoding.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns></returns>
        protected virtual Encoding GetOutputBodyEncoding(IBody body)
        {
            Encoding encoding;
            switch (body.BodyFormat)
            {
                case BodyFormat.TextHtml:
                    encoding = Encoding.UTF8;
                    break;
                case BodyFormat.TextRtf:
                    // Code page 1252 is used for RTF and for unrecognised formats.
                    encoding = Encoding.GetEncoding(1252);
                    break;
                case BodyFormat.TextPlain:
                    encoding = Encoding.UTF8;
                    break;
                default:
                    encoding = Encoding.GetEncoding(1252);
                    break;
            }
            return encoding;
        }

        /// <summary>
        /// Adds the disclaimer as an attachment.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="disclaimerData">The disclaimer data.</param>
        private void AddPlainTextDisclaimerAsAnAttachment(IMessage message, Stream disclaimerData, string attachmentName)
        {
            ContentStream dataStream = new ContentStream(disclaimerData);             
            message.Attachments.Add(message.CreateAttachment(attachmentName, "text/plain", dataStream));
        }

        /// <summary>
        /// Checks if the disclaimer text (after its rendering) is present in the message body
        /// </summary>
        /// <param name="envelope">The envelope</param>
        /// <param name="imprint">The imprint</param>
        /// <returns></returns>
        private bool IsDisclaimerTextPresent(IEnvelope envelope, IBody outputBody, T imprint, Encoding inputEncoding, Encoding outputEncoding)
        {
            // The original body is switched off for the test render and always switched back in
            // the finally block.
            imprint.UseOriginalBody = false;

            try
            {
                FileBackedMemoryStream outputStream = new FileBackedMemoryStream();
                string disclaimerText = string.Empty;

                using (StreamWriter disclaimerWriter = new StreamWriter(outputStream, outputEncoding))
                {
                    BaseTextWriter textWriter = GetImprintWriter(envelope.Message.Body.BodyFormat, disclaimerWriter);
                    textWriter.Write(imprint);
                    textWriter.Flush();
                    outputStream.Position = 0;

                    // The rendered disclaimer and the body are normalised the same way, so that
                    // only letters and digits are compared.
                    disclaimerText = ToPlainText(outputStream, outputEncoding, outputEncoding, outputBody.BodyFormat);
                    
                    textWriter.Dispose();
                }
                string messageBodyText = ToPlainText(outputBody.ContentReadStream.GetReadOnly(), inputEncoding, outputEncoding, outputBody.BodyFormat);
                // An empty disclaimer text is contained in any body, so this returns true.
                return messageBodyText.Contains(disclaimerText);
            }
            catch (Exception ex)
            {
                //if something goes wrong it's not
                //a fatal exception.
                ReportErrorSearchingForDisclaimer(ex);
                // A failed search counts as not present, so the disclaimer is still added.
                return false;
            }
            finally
            {
                imprint.UseOriginalBody = true;
            }
        }

        private string ToPlainText(Stream inputData, Encoding inputEncoding, Encoding outputEncoding, BodyFormat bodyFormat)
        {
            string result = string.Empty;
            FileBackedMemoryStream outputData = new FileBackedMemoryStream();
            TextConverter converter;
            switch (bodyFormat)
            {
                // The RTF converter gets no input encoding, while the HTML and plain converters
                // take both encodings.
                case BodyFormat.TextHtml:
                    converter = new HtmlToText(TextExtractionMode.ExtractText);
                    ((HtmlToText)converter).InputEncoding = inputEncoding;
                    ((HtmlToText)converter).OutputEncoding = outputEncoding;
                    break;
                case BodyFormat.TextRtf:
                    converter = new RtfToText();
                    ((RtfToText)converter).OutputEncoding = outputEncoding;
                    break;
                default:
                    converter = new TextToText();
                    ((TextToText)converter).InputEncoding = inputEncoding;
                    ((TextToText)converter).OutputEncoding = outputEncoding;
                    break;
            }

            converter.Convert(inputData, outputData);
            outputData.Position = 0;            
            using (StreamReader disclaimerReader = new StreamReader(outputData, outputEncoding))
            {
                StringBuilder disclaimerText = new StringBuilder(disclaimerReader.ReadToEnd());
                result = RemoveWhiteSpaces(disclaimerText);
            }

            return result;
        }


        /// <summary>
        /// Only letters and digits are kept, in lowercase. For example, "Tel: 01 23" becomes
        /// "tel0123".
        /// </summary>
        private string RemoveWhiteSpaces(StringBuilder data)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                if (char.IsLetter(data[i]) || char.IsNumber(data[i]))
                {
                    builder.Append(char.ToLowerInvariant(data[i]));
                }           
            }

            return builder.ToString();
        }
    }    
}
