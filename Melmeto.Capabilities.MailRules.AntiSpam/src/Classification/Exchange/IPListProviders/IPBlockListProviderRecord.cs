/*
 * Makes the block-list form of a provider record by naming the Exchange cmdlets that add, change
 * and remove one block-list provider. Unlike the allow-list record, its Add and Set cmdlets also
 * send RejectionResponse, the text whose ASCII and length rules the base validator enforces.
 * GetCmdlet returns null, so records are not fetched individually through this type.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPBlockListProviderRecord : IPListProviderRecord
    {
        public IPBlockListProviderRecord()
        {            
        }

        public IPBlockListProviderRecord(IPListProviderRecordList owner)
            : base(owner)
        { 
        }

        public override PPEPSCmd AddCmdlet
        {
            get
            {
                // Add sends every editable field, including RejectionResponse, and ends with
                // Priority; it does not send Identity.
                return new PPEPSCmd("Add-IPBlockListProvider",
                    PSPropertyNames.Name, PSPropertyNames.LookupDomain, PSPropertyNames.AnyMatch, PSPropertyNames.BitmaskMatch, PSPropertyNames.Enabled, PSPropertyNames.IPAddressesMatch, PSPropertyNames.RejectionResponse, PSPropertyNames.Priority);
            }
        }

        public override PPEPSCmd RemoveCmdlet
        {
            get
            {
                // Remove selects the provider by Identity and passes Confirm, which defaults to
                // false.
                return new PPEPSCmd("Remove-IPBlockListProvider",
                    PSPropertyNames.Identity, PSPropertyNames.Confirm);
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // Set selects by Identity and rewrites all editable fields, including
                // RejectionResponse.
                return new PPEPSCmd("Set-IPBlockListProvider",
                    PSPropertyNames.Identity, PSPropertyNames.Name, PSPropertyNames.LookupDomain, PSPropertyNames.AnyMatch,
                    PSPropertyNames.BitmaskMatch, PSPropertyNames.Enabled, PSPropertyNames.IPAddressesMatch,
                    PSPropertyNames.RejectionResponse, PSPropertyNames.Priority);
            }
        }

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                // No per-record get cmdlet is defined for this type.
                return null;
            }
        }
    }
}
