/*
 * A sender-address entry for the content filter's bypass list. It adds only the fixed property key
 * naming its record and keeps the base validation.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class BypassedSender: DataRecord
    {
        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassedSender.Address"; }
        }
    }
}
