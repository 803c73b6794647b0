/*
 * Ties the generic list editor to CommtouchBypassedRecipient records and adds no behaviour of its
 * own.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI
{
    public class CommtouchBypassedRecipientEditorControl : DataRecordListEditor<CommtouchBypassedRecipient>
    {
        public CommtouchBypassedRecipientEditorControl() : base() {}
    }
}
