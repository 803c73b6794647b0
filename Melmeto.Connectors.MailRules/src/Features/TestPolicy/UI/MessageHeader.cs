/*
 * A mutable name and value pair for one custom message header, listed in the message options form.
 */
using System;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    [Serializable]
    public sealed class MessageHeader
    {
        /// <summary>
        /// Starts both fields as empty strings, not null.
        /// </summary>
        public MessageHeader()
            : this(string.Empty, string.Empty)
        {
        }

        public MessageHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
