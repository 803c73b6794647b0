using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using Melmeto.Messaging;
using Microsoft.Exchange.Data.Globalization;

namespace Melmeto.Connectors.MailRules
{
    class TestManageTransport : IManageTransport
    {
        #region Implementation of IManageTransport

        public void PreventDelivery()
        {
        }

        public void DeferDelivery(TimeSpan waitTime)
        {
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <param name="authority">Identity of the user who authorised the service to be stopped.</param>
        public void StopService(WindowsIdentity authority)          
        {
        }

        /// <summary>
        /// Wraps the message contained in <paramref name="envelope"/>.
        /// </summary>
        /// <param name="envelope">The <see cref="IEnvelope"/> containing the message to be wrapped.</param>
        /// <param name="wrapperBody">The body of the wrapper message.</param>
        /// <param name="wrapperId">The idenifier of the wrapper message.</param>
        /// <returns>True if the nested message was successfully wrapped with the supplied content, false otherwise.</returns>
        public bool Wrap(IEnvelope envelope, string wrapperBody, System.Guid wrapperId)
        {
            // Clone message and stream to attachment
            IMessage message = envelope.Message;
            // The clone is taken before the body and attachments are replaced, so the embedded
            // copy keeps the original content.
            IMessage clone = (message as ICloneable).Clone() as IMessage;

            Encoding wrapperEnc;
            OutboundCodePageDetector detector = new OutboundCodePageDetector();
            detector.AddText(wrapperBody);
            // get encoding for code page
            if (!Charset.TryGetEncoding(detector.GetCodePage(), out wrapperEnc))
            {
                // UTF-8 is used when the detected code page has no matching encoding.
                wrapperEnc = Encoding.UTF8;
            }
            // The bytes and the charset name passed with them come from the same encoding, so the
            // body decodes as written.
            MemoryStream body = new MemoryStream(wrapperEnc.GetBytes(wrapperBody));
            ((Features.TestPolicy.Message)message).SetBody(BodyFormat.Html, body, wrapperEnc.BodyName);
            ((Features.TestPolicy.Message)message).SecurityType = SecurityType.None;
            // The wrapper carries only one attachment, the original message as message/rfc822,
            // named after its subject.
            message.Attachments.Clear();
            IAttachment attachment = message.Attachments.Add(message.CreateAttachment(message.Subject, "message/rfc822"));
            attachment.EmbeddedMessage = clone;

            // This always reports success.
            return true;
        }

        #endregion
    }
}
