/*
 * Declares the allow-list provider filter, a settings object that is read through the
 * Get-IPAllowListProvidersConfig cmdlet and written through Set-IPAllowListProvidersConfig.
 * DefineProperties extends the base definitions with a provider list whose Owner is this filter,
 * and the records in that list reach the filter through it. In the console, the allow-list editor
 * panel follows the base panels, and the Exchange PowerShell snap-in must be loaded for the
 * cmdlets to run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPAllowListProviderFilter : IPListProviderFilter
    {
        public IPAllowListProviderFilter()
        {           
        }

        public IPAllowListProviderFilter(Configuration configuration) 
            : base(configuration)
        {
        }

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                return new PPEPSCmd("Get-IPAllowListProvidersConfig");
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // The set cmdlet passes only the three enablement flags, so the provider records
                // themselves are saved by their own record cmdlets.
                return new PPEPSCmd("Set-IPAllowListProvidersConfig", "Enabled", "ExternalMailEnabled", "InternalMailEnabled");
            }
        }
        
        protected override void DefineProperties()
        {
            base.DefineProperties();

            // Setting Owner to this filter lets each record use Owner.Owner to reach
            // CapabilitySettings and the full provider List.
            DefineProperty("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.List", typeof(IPAllowListProviderRecordList), new IPAllowListProviderRecordList() { Owner = this });
        }

        public override string Title
        {
            get { return "IP Allow List Providers"; }
        }

        public override Icon Icon
        {
            get { return Icons.IPAllow; }
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // Each call builds a new list that copies the base panels first and then adds the
                // allow-list editor after them.
                return new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
                {
                    new IPAllowListProviderEditorPanel()
                };
            }
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                return new string[] { MessageHelper.GetExchangePowerShellName() };
            }
        }
    }
}
