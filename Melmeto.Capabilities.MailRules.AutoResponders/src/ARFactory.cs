/*
 * Exposes the transport connector's Factory type under the auto-responder namespace. ARFactory
 * adds no members and only passes construction on to the base Factory.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.TextConverters;

using Melmeto.Diagnostics;
using Melmeto.Data;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

using Connector = Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public class ARFactory : Connector.Factory
    {
        public ARFactory() : base()
        {
        }
    }
}
