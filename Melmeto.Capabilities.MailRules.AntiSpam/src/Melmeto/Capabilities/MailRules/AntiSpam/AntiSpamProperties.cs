using System.Collections.Generic;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>
    /// Defines names of the properties to be used with the AntiSpam capability.
    /// </summary>
    public static class AntiSpamProperties
    {
        /// <summary>
        /// Defines the name of the property added to the incoming MessageEventArgs (SMTP) or QueuedMessageEventArgs (Transport).
        /// The result of the greylisting operation is added as a property to tell the Exchange filters to skip greylisted messages.
        /// </summary>
        public static readonly string GreylistingTestOnEndOfHeaders = "Melmeto.AntiSpam.GreylistingTestOnEndOfHeaders";

        /// <summary>
        /// Defines the name of the property set by the SmtpAgent, read
        /// by the Transport Agent, and used to trigger the final stage of the Exchange
        /// Allow List.
        /// </summary>
        public static readonly string ExchangeIsOnAllowList = "Microsoft.Exchange.IsOnAllowList";

        /// <summary>
        /// Defines the name of the property set by SmtpAgent, read by the Transport Agent, and used to trigger the final stage of the Exchange Block List.
        /// </summary>
        public static readonly string SenderBlocked = "Microsoft.Exchange.SenderBlocked";

        /// <summary>
        /// Defines the name of the property added to the incoming Message.
        /// Contains details of the classification of the Message.
        /// </summary>
        public static readonly string MelmetoAntiSpamFlag = "Melmeto.AntiSpam.MessageReceived";

        /// <summary>
        /// Defines the name of the property used to communicate the Commtouch scanning results to the Transport Agents.
        /// </summary>
        public static readonly string MelmetoCommtouch = "Melmeto.AntiSpam.Commtouch.ClassificationResult";
    }
}
