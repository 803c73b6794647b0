/*
 * Provider record editor subclass that adds nothing, reusing every field and behaviour unchanged.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPAllowListProviderRecordEditorControl : IPListProviderRecordEditorControl
    {
        public IPAllowListProviderRecordEditorControl()
        {
        }
    }
}
