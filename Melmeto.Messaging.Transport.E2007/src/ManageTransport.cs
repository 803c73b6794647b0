using System;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using Microsoft.Exchange.Data.Globalization;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    /// Acts on the transport for the message of one event source: prevents or defers its delivery, stops the
    /// transport service, or wraps the message. Prevented delivery is only recorded; the agent deletes the item.
    /// </summary>
    public class ManageTransport : IManageTransport
    {
        private const string TransportServiceName = "MSExchangeTransport";

        private readonly QueuedMessageEventSource _source;

        public ManageTransport(QueuedMessageEventSource source)
        {
            _source = source;
        }

        /// <summary>
        /// Set by PreventDelivery; the agent deletes the queued item when it is set.
        /// </summary>
        public bool DeliveryPrevented { get; private set; }

        public void PreventDelivery()
        {
            DeliveryPrevented = true;
        }

        public void DeferDelivery(TimeSpan waitTime)
        {
            _source.Defer(waitTime);
        }

        /// <summary>
        /// Stops the transport service as the given identity.
        /// </summary>
        public void StopService(WindowsIdentity authority)
        {
            using (authority.Impersonate())
            using (ServiceController controller = new ServiceController(TransportServiceName))
            {
                controller.Stop();
            }
        }

        /// <summary>
        /// While the message is submitted, the wrap is only recorded on the envelope (Wrapped, WrapBody, WrapperId)
        /// and false is returned: it is carried out when the categorized event comes with the wrapped envelope. Then
        /// the message becomes an HTML message with the wrapper body, carrying a copy of the original message as its
        /// only attachment, and true is returned.
        /// </summary>
        public bool Wrap(IEnvelope envelope, string wrapperBody, Guid wrapperId)
        {
            Envelope exchangeEnvelope = (Envelope)envelope;

            if (_source is SubmittedMessageEventSource)
            {
                exchangeEnvelope.Wrapped = true;
                exchangeEnvelope.WrapBody = wrapperBody;
                exchangeEnvelope.WrapperId = wrapperId;
                return false;
            }

            Message message = exchangeEnvelope.Message;
            // The copy is taken before the content is replaced, so it keeps the original body and attachments.
            Message original = (Message)message.Clone();

            Encoding wrapperEncoding;
            OutboundCodePageDetector detector = new OutboundCodePageDetector();
            detector.AddText(wrapperBody);
            if (!Charset.TryGetEncoding(detector.GetCodePage(), out wrapperEncoding))
            {
                wrapperEncoding = Encoding.UTF8;
            }

            EmailMessage emailMessage = message.EmailMessage;
            MimePart root = emailMessage.MimeDocument.RootPart;

            // The root keeps its message headers and loses its content.
            root.RemoveAll();
            foreach (Header header in root.Headers)
            {
                if (header.Name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    root.Headers.RemoveChild(header);
                }
            }
            using (root.GetContentWriteStream(ContentTransferEncoding.SevenBit))
            {
            }

            ContentTypeHeader contentType = new ContentTypeHeader("text/html");
            contentType.AppendChild(new MimeParameter("charset", wrapperEncoding.WebName));
            root.Headers.AppendChild(contentType);

            using (Stream stream = emailMessage.Body.GetContentWriteStream(wrapperEncoding.WebName))
            {
                byte[] bytes = wrapperEncoding.GetBytes(wrapperBody);
                stream.Write(bytes, 0, bytes.Length);
            }

            Microsoft.Exchange.Data.Transport.Email.Attachment attachment = emailMessage.Attachments.Add(original.Subject, "message/rfc822");
            attachment.EmbeddedMessage = original.EmailMessage;

            message.ResetContent();

            return true;
        }
    }
}
