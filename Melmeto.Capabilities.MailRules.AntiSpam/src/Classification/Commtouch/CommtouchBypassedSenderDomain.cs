/*
 * A sender domain record whose value is validated as a domain by SmtpAddress.IsValidDomain instead
 * of the base class's SMTP address check.
 */
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
    public class CommtouchBypassedSenderDomain : DataRecord
    {
        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchBypassedDomain"; }
        }

        protected override bool CheckValid()
        {
        	return SmtpAddress.IsValidDomain(this.Record);
        }
    }
}
