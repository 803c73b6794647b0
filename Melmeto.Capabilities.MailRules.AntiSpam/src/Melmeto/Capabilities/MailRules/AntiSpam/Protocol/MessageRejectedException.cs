using System;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Protocol
{
    /// <summary>
    /// Thrown when a message is rejected from the provider.
    /// </summary>
    public class MessageRejectedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the MessageRejectedException class.
        /// </summary>
        public MessageRejectedException() : base ()
        {
        }
    }
}
