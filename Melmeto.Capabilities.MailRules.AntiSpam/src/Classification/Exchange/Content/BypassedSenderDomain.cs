/*
 * A sender-domain entry for the bypass list. Unlike the address entries, it overrides CheckValid,
 * so an entry counts as valid only when SmtpAddress.IsValidDomain accepts its Record text.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class BypassedSenderDomain : DataRecord
    {
        protected override bool CheckValid()
        {
            return SmtpAddress.IsValidDomain(Record);
        }

        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassedSenderDomain.Domain"; }
        }
    }
}
