/*
 * List editor for blocked sender addresses, with all behaviour inherited from
 * DataRecordListEditor.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    public class BlockedSenderEditorControl : DataRecordListEditor<BlockedSender>
    {
    }
}
