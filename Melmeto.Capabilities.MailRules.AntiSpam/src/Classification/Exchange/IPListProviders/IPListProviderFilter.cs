/*
 * Base for classification filters whose settings include a list of IP-based records kept under a
 * fixed List key. Derived classes must define that key, or the List getter throws
 * InvalidOperationException. After the object is rebuilt, by deserialization or by a PowerShell
 * load, both hooks re-link the owner chain so the list points to this filter and each record
 * points to the list. SelectScenario sets default enablement for predefined scenarios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Diagnostics;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public abstract class IPListProviderFilter : ClassificationProvider
    {
        public IPListProviderRecordList List
        {
            get
            {
                if (!Properties.ContainsKey(PropertyNames.List))
                {
                    throw new InvalidOperationException("A List property must be defined for classes derived from this type");
                }

                // The as-cast returns null if the stored value is not an IPListProviderRecordList.
                return Properties[PropertyNames.List].Value as IPListProviderRecordList;
            }
        }

        public static class PropertyNames
        {
            public const string List = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.List";
        }

        public IPListProviderFilter()
        {
        }

        public IPListProviderFilter(Configuration configuration)
            :base(configuration)
        {}
 
        protected override void DefineProperties()
        {
            // Adds no List property here, leaving that to derived classes.
            base.DefineProperties();
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();

            // Owner links are set again after loading, first on the list and then on each record.
            List.Owner = this;

            foreach (IPListProviderRecord record in List)
            {
                record.Owner = List;
            }

        }

        public override void OnPSLoaded()
        {
            base.OnPSLoaded();

            List.Owner = this;

            foreach (IPListProviderRecord record in List)
            {
                record.Owner = List;
            }
        }
        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                // Requires only the Exchange PowerShell snap-in, whose name comes from
                // MessageHelper.
                return new string[] { MessageHelper.GetExchangePowerShellName() };
            }
        }


        /// <summary>
        /// Empty override; base Initialize is not called.
        /// </summary>
        public override void Initialize()
        {
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Combined flag values are listed as their own cases because a switch matches the
            // whole value: Evaluation with PrependSubject gets the defaults, and Evaluation with
            // Quarantine keeps the current settings.
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                case ScenarioType.Deployed:
                    // The filter is turned off, while external mail is marked on and internal mail
                    // off.
                    this.GeneralSettings.Enabled = false;
                    this.GeneralSettings.ExternalMailEnabled = true;
                    this.GeneralSettings.InternalMailEnabled = false;
                    break;
                case ScenarioType.Evaluation | ScenarioType.Quarantine:
                case ScenarioType.Custom:
                    break;
                default:
                    break;
            }
        }
    }

}
