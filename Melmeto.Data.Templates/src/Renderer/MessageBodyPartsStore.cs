/*
 * Serves segments of a message body as format writers for template keys. One MessageBodyParts is
 * created on the first lookup from Envelope.Message, DomSplitter and UseOriginalBody, and it is
 * then cached for every later key. Those three properties must therefore be set before the first
 * GetValue; changing them afterwards has no effect on the cached parts.
 */
using System.Collections.Generic;
using System.Reflection;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Data.Templates.Resources;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    [PropertyStoreSource("MessageBody")]
    internal class MessageBodyPartsStore: IPropertyStore
    {
        private MessageBodyParts _msgParts;

        public IEnvelope Envelope { get; set; }

        public DOMSplitter DomSplitter { get; set; }

        public bool UseOriginalBody { get; set; }

        public object GetValue(RenderSourceKeyPair sourceKeyPair)
        {
            return GetMessageBodyProperty(sourceKeyPair.Key);
        }

        public PropertyInfo[] GetPropertyInfo()
        {
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Lists four keys; "ReplySeparator" is answered by the switch below but is not included
        /// here.
        /// </summary>
        public List<string> GetKeys()
        {
            return new List<string>
            {
                "OriginalMessage",
                "MessageAboveSeparator",
                "MessageBelowSeparator",
                "MessageBelowSeparatorWithReply",
            };
        }

        private IFormatWriter GetMessageBodyProperty(string propertyKey)
        {
            if (_msgParts == null)
            {
                // Envelope must be non-null here, since its Message is read without a guard.
                _msgParts = new MessageBodyParts
                {
                    Message = Envelope.Message,
                    DOMSplitter = DomSplitter,
                    UseOriginalBody = UseOriginalBody
                };
            }

            // Any key outside these five cases returns null.
            switch (propertyKey)
            {
                case "OriginalMessage":
                    return _msgParts.OriginalMessage;
                case "MessageAboveSeparator":
                    return _msgParts.MessageAboveSeparator;
                case "MessageBelowSeparator":
                    return _msgParts.MessageBelowSeparator;
                case "MessageBelowSeparatorWithReply":
                    return _msgParts.MessageBelowSeparatorWithReply;
                case "ReplySeparator":
                    return _msgParts.ReplySeparator;
            }

            return null;
        }
    }
}
