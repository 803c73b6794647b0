/*
 * Presents the Exchange sender filter as a classification provider. Two settings objects are
 * registered under string keys in DefineProperties, and the typed properties read and write them
 * through the inherited Properties table. GetCmdlet and SetCmdlet describe the Exchange PowerShell
 * commands, with their parameters, that read and apply the filter configuration; these need the
 * snap-in named by RequiredSnapIns. ConfigurationPanels supplies the editor pages, and
 * SelectScenario writes preset values for the deployment scenarios.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
    /// <summary>
    /// Declares no fields; every setting lives in the inherited Properties table.
    /// </summary>
    public class SenderFilter : ClassificationProvider
    {
        /// <summary>
        /// The parameterless constructor required for the (de)serializer
        /// </summary>
        public SenderFilter()
            :base()
        {
        }

        public SenderFilter(Configuration configuration)
            :base(configuration)
        {
        }

        /// <summary>
        /// Keys into Properties. Each must match between DefineProperty and the accessors below,
        /// since both look the value up by this exact string.
        /// </summary>
        public static class PropertyNames
        {
            public const string BlockedSendersSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSendersSettings";
            public const string BlockedSenderActionSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSenderActionSettings";
        }

        public BlockedSendersSettings BlockedSendersSettings
        {
            // The cast assumes the stored value is the type registered for this key; a value of
            // another type throws InvalidCastException.
            get { return (BlockedSendersSettings)Properties[PropertyNames.BlockedSendersSettings].Value; }
            set { Properties[PropertyNames.BlockedSendersSettings].Value = value; }
        }

        public BlockedSenderActionSettings BlockedSenderActionSettings
        {
            get { return (BlockedSenderActionSettings)Properties[PropertyNames.BlockedSenderActionSettings].Value; }
            set { Properties[PropertyNames.BlockedSenderActionSettings].Value = value; }
        }

        protected override void DefineProperties()
        {
            // The base registers its properties first, then these two keys are added, each with a
            // fresh default instance.
            base.DefineProperties();
            
            DefineProperty(PropertyNames.BlockedSendersSettings, typeof(BlockedSendersSettings), new BlockedSendersSettings());
            DefineProperty(PropertyNames.BlockedSenderActionSettings, typeof(BlockedSenderActionSettings), new BlockedSenderActionSettings());
        }

        #region AbstractMessageFilter Overrides

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                return new PPEPSCmd("Get-SenderFilterConfig");
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // The names after the cmdlet name are the Set-SenderFilterConfig parameters this
                // provider declares.
                return new PPEPSCmd("Set-SenderFilterConfig",
                                    "Action",
                                    "BlockedDomains",
                                    "BlockedDomainsAndSubdomains",
                                    "BlockedSenders",
                                    "BlankSenderBlockingEnabled",
                                    "Enabled",
                                    "ExternalMailEnabled",
                                    "InternalMailEnabled");
            }

        }
        #endregion

        #region Member Overrides

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                // The Exchange PowerShell snap-in name comes from MessageHelper rather than being
                // fixed here.
                return new string[] { 
						Melmeto.Messaging.Transport.E2007.MessageHelper.GetExchangePowerShellName() };
            }
        }

        public override string Title
        {
            get { return "Sender Filtering"; }
        }

        public override Icon Icon
        {
            get { return Icons.Filter; }
        }

        /// <summary>
        /// Returns a list of panels that go onto the architect's property pages
        /// </summary>
        /// <remarks>
        /// The panel should be instantiated and have its DataSource set to this object.
        /// </remarks>
        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // A new array with new panel instances is built on every read, and only the
                // settings panel gets SupportMailDirection.
                return new PagePanel<ClassificationProvider>[]
				{
					new SenderFilteringSettingsPanel() { SupportMailDirection = true },
					new BlockedSendersEditorPanel()
				};
            }
        }

        #endregion


        public override void Initialize()
        {
            // No file initialization in 2007
        }


        /// <summary>
        /// Every listed scenario gets the same preset. The combined flag value Evaluation |
        /// PrependSubject needs its own case because switch matches exact values, so any other flag
        /// combination falls to default.
        /// </summary>
        internal override void SelectScenario(ScenarioType scenario)
        {
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                   case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    //External e-mail check
                    GeneralSettings.Enabled = true;
                    // Filtering applies to mail from external connections only.
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    // Sender Filter
                    BlockedSendersSettings.BlockEmptySenders = false;

                    // Empty senders are let through, and blocked senders get the StampStatus
                    // action.
                    BlockedSenderActionSettings.Action = BlockedSenderAction.StampStatus;
                    break;

                default:
                    // Nothing seems sensible. Better leave it alone
                    break;
            }
        }
    }
}
