/*
 * The add-sender dialog page of the sender white list: the shared sender account editor with its
 * own caption, as SenderBlockListAccountEditor is for the block list.
 */
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList.UI
{
    public class SenderWhiteListAccountEditor : SenderListAccountEditor
    {
        protected override string LabelText { get { return "Add sender to the white list:"; } }
    }
}
