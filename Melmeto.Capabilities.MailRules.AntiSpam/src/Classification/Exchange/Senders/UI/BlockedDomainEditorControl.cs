/*
 * List editor for blocked domain entries, with all behaviour inherited from DataRecordListEditor.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    public class BlockedDomainEditorControl : DataRecordListEditor<BlockedDomain>
    {
    }
}
