/*
 * Declares the block-list provider filter, which mirrors the allow-list filter: it reads through
 * Get-IPBlockListProvidersConfig and writes through Set-IPBlockListProvidersConfig. Besides the
 * three enablement flags, its set cmdlet also sends the Exceptions collection under the parameter
 * name BypassedRecipients. DefineProperties adds that collection and a block-list provider list
 * after the base definitions. In the console, the block-list editor panel follows the base panels.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPBlockListProviderFilter : IPListProviderFilter
    {
        /// <summary>
        /// The internal key is paired with a different PowerShell name: Exceptions travels as the
        /// BypassedRecipients parameter.
        /// </summary>
        public static class ExtraPropertyNames
        {
            public const string Exceptions = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.Exceptions";
        }

        public static class ExtraPSPropertyNames
        {
            public const string Exceptions = "BypassedRecipients";
        }

        public IPBlockListProviderFilter()
        {            
        }

        public IPBlockListProviderFilter(Configuration configuration)
            : base(configuration)
        {            
        }

        /// <summary>
        /// Unlike the record setters, this setter writes to the property directly without
        /// BeginUpdate or EndUpdate.
        /// </summary>
        public PPEObjectCollectionEx<IPBlockListExceptionAddress> Exceptions
        {
            get
            {
                return (PPEObjectCollectionEx<IPBlockListExceptionAddress>)Properties[ExtraPropertyNames.Exceptions].Value;
            }
            set
            {
                Properties[ExtraPropertyNames.Exceptions].Value = value;
            }
        }

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                return new PPEPSCmd("Get-IPBlockListProvidersConfig");
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // ExtraPSPropertyNames.Exceptions adds BypassedRecipients as a fourth parameter
                // after the flags shared with the allow-list filter.
                return new PPEPSCmd("Set-IPBlockListProvidersConfig", "Enabled", "ExternalMailEnabled", "InternalMailEnabled", ExtraPSPropertyNames.Exceptions);
            }
        }

        public override string Title
        {
            get { return "IP Block List Providers"; }
        }

        public override Icon Icon
        {
            get { return Icons.IPBlock; }
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // The exceptions start as an empty collection of IPBlockListExceptionAddress entries.
            DefinePSProperty(ExtraPropertyNames.Exceptions, ExtraPSPropertyNames.Exceptions, typeof(PPEObjectCollectionEx<IPBlockListExceptionAddress>), new PPEObjectCollectionEx<IPBlockListExceptionAddress>());
            // The list property uses the same key string as the allow-list filter's list, holding
            // block-list records here.
            DefineProperty("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.List", typeof(IPBlockListProviderRecordList), new IPBlockListProviderRecordList { Owner = this });
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // Each call builds a new list that copies the base panels and then adds the
                // block-list editor after them.
                return new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
                {
                    new IPBlockListProviderEditorPanel()
                };
            }
        }
    }
}
