/*
 * List editor for bypassed sender entries; all editing behaviour comes from the generic
 * DataRecordListEditor base.
 */
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    public class BypassedSenderEditorControl: DataRecordListEditor<BypassedSender>
    {
        public BypassedSenderEditorControl()
            : base()
        {
        }
    }
}
