/*
 * Represents one entry of the block-list filter's Exceptions collection; PropertyName returns the
 * fixed key this record type reports to its DataRecord base.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPBlockListExceptionAddress : DataRecord
    {
        public override string PropertyName
        {
            get
            {
                return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.ExceptionRecord";
            }
        }

        public IPBlockListExceptionAddress()
        {            
        }
    }
}
