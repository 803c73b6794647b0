/*
 * A sender list record whose value, like the base record's, must be a valid SMTP address.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
    public class CommtouchBypassedSender : DataRecord
    {
        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchBypassedSender"; }
        }
    }
}
