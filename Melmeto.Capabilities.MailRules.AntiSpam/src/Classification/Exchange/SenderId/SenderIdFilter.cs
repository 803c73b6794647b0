/*
 * Defines the Sender ID classification provider. It registers a spoofed-action settings object and
 * a bypassed-addresses settings object in the inherited property bag, exposes both through typed
 * accessors, and offers one settings panel. Values are read with Get-SenderIdConfig and written
 * with Set-SenderIdConfig, limited to the listed parameters. SelectScenario gives every listed
 * scenario the same defaults: the filter is on for external mail only, and both actions are set to
 * StampStatus.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using System.Collections;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId
{
    public class SenderIdFilter : ClassificationProvider
    {
        public static class PropertyNames
        {
            public const string BypassedAddressesSettings =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.BypassedAddressesSettings";

            public const string SpoofedActionSettings =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.SpoofedActionSettings";
        }

        #region Public Properties

        public BypassedAddressesSettings BypassedAddressesSettings
        {
            get
            {
                // The cast throws InvalidCastException if the value under this key is not a
                // BypassedAddressesSettings; the default registered in DefineProperties keeps it
                // non-null.
                return (BypassedAddressesSettings)Properties[PropertyNames.BypassedAddressesSettings].Value;
            }
            set
            {
                Properties[PropertyNames.BypassedAddressesSettings].Value = value;
            }
        }

        public SpoofedActionSettings SpoofedActionSettings
        {
            get
            {
                return (SpoofedActionSettings)Properties[PropertyNames.SpoofedActionSettings].Value;
            }
            set
            {
                Properties[PropertyNames.SpoofedActionSettings].Value = value;
            }
        }

        public override string Title
        {
            get { return "Sender ID"; }
        }

        public override Icon Icon
        {
            get { return Icons.SenderIdFilter; }
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // Unlike RecipientFilter, this returns a fixed-size array holding only its own
                // panel and none of the inherited panels. A caller that tries to add to the list
                // gets NotSupportedException.
                return new PagePanel<ClassificationProvider>[]
                           {
                               new SenderIDSettingsPanel()
                                   {
                                       SupportMailDirection = true,
                                   },                                   
                           };
            }
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return new PPEPSCmd("Get-SenderIdConfig"); }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // Seven parameters go to the set call; the three general switches use the same
                // PowerShell names as RecipientFilterSettings.
                return new PPEPSCmd("Set-SenderIdConfig",
                                    "BypassedRecipients",
                                    "BypassedSenderDomains",
                                    "TempErrorAction",
                                    "SpoofedDomainAction",
                                    "Enabled",
                                    "ExternalMailEnabled",
                                    "InternalMailEnabled");
            }
        }

        #endregion

        #region Constructors

        public SenderIdFilter()
        {
        }

        public SenderIdFilter(Configuration configuration)
            : base(configuration)
        {
        }

        #endregion

        #region Overrides

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // Both defaults are fresh instances, so each accessor returns an object rather than
            // null until something replaces it.
            DefineProperty(PropertyNames.SpoofedActionSettings, typeof(SpoofedActionSettings), new SpoofedActionSettings());
            DefineProperty(PropertyNames.BypassedAddressesSettings, typeof(BypassedAddressesSettings), new BypassedAddressesSettings());
        }

        public override void Initialize()
        {
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Every listed scenario, Deployed included, gets the same values, and any ScenarioType
            // not listed leaves all settings unchanged. Example: for Quarantine the filter ends up
            // enabled, with external mail on, internal mail off and both actions set to
            // StampStatus.
            switch (scenario)
            {
                case ScenarioType.Deployed:
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                case ScenarioType.ToJunkFolder:

                    GeneralSettings.Enabled = true;
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    // Both action names are plain strings and are stored exactly as written;
                    // nothing here checks them.
                    SpoofedActionSettings.SpoofedDomainAction = "StampStatus";
                    SpoofedActionSettings.FailedTestAction = "StampStatus";

                    break;
            }
        }

        #endregion
    }
}
