/*
 * Declares a list editor for excluded recipient records.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI
{
    public class BypassedRecipientEditorControl : DataRecordListEditor<ExcludedRecipient>
    {
    }
}
