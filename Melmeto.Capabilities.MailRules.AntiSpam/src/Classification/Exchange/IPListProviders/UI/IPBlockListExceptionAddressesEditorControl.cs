/*
 * List editor for IPBlockListExceptionAddress entries, taking all its behaviour from the generic
 * DataRecordListEditor base.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPBlockListExceptionAddressesEditorControl : DataRecordListEditor<IPBlockListExceptionAddress>
    {
        public IPBlockListExceptionAddressesEditorControl()
        {
        }
    }
}
