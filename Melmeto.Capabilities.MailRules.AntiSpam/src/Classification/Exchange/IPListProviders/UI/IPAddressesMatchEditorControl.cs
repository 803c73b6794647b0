/*
 * Defines an editor control for IPAddressMatch lists, with all of its behavior inherited from
 * DataRecordListEditor.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPAddressesMatchEditorControl : DataRecordListEditor<IPAddressMatch>
    {
        public IPAddressesMatchEditorControl()
        {
        }
    }
}
