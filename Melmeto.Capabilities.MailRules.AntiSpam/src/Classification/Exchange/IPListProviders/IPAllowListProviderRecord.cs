/*
 * Makes the allow-list form of a provider record by naming the Exchange cmdlets that add, change
 * and remove one allow-list provider, and which record properties each one receives. Unlike the
 * block-list record, it never sends RejectionResponse. GetCmdlet returns null, so records are not
 * fetched individually through this type.
 */
using System.Collections.Generic;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPAllowListProviderRecord : IPListProviderRecord
    {
        public IPAllowListProviderRecord()
        {            
        }

        public IPAllowListProviderRecord(IPListProviderRecordList owner)
            : base(owner)
        {
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                return base.RequiredSnapIns;
            }
        }

        public override PPEPSCmd AddCmdlet
        {
            get
            {
                // Add sends everything except Identity, RejectionResponse and Confirm, and it
                // includes Priority so the new provider's position is saved.
                return new PPEPSCmd("Add-IPAllowListProvider", 
                    PSPropertyNames.Name, PSPropertyNames.LookupDomain, PSPropertyNames.AnyMatch, PSPropertyNames.BitmaskMatch, PSPropertyNames.Enabled, PSPropertyNames.IPAddressesMatch, PSPropertyNames.Priority);
            }
        }

        public override PPEPSCmd RemoveCmdlet
        {
            get
            {
                // Remove selects the provider by Identity and passes Confirm, which defaults to
                // false.
                return new PPEPSCmd("Remove-IPAllowListProvider",
                    PSPropertyNames.Identity, PSPropertyNames.Confirm);
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // Set selects by Identity and rewrites every editable field except
                // RejectionResponse.
                return new PPEPSCmd("Set-IPAllowListProvider",
                    PSPropertyNames.Identity, PSPropertyNames.Name, PSPropertyNames.LookupDomain, PSPropertyNames.AnyMatch,
                    PSPropertyNames.BitmaskMatch, PSPropertyNames.Enabled, PSPropertyNames.IPAddressesMatch,
                    PSPropertyNames.Priority);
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
