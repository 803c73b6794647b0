/*
 * A recipient list record that keeps the base rule: its value must be a valid SMTP address.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
    public class CommtouchBypassedRecipient : DataRecord
    {
        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchBypassedRecipient"; }
        }
    }
}
