/*
 * Presents the Exchange sender reputation feature as a classification provider, built the same way
 * as the sender filter. Two settings objects are stored under string keys in the inherited
 * Properties table and reached through typed accessors. GetCmdlet and SetCmdlet name the Exchange
 * PowerShell commands and parameters that read and apply the reputation configuration.
 * ConfigurationPanels gives a single editor page, and SelectScenario writes presets for the
 * deployment scenarios.
 */
using System.Collections.Generic;
using System.Drawing;

using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation
{
    /// <summary>
    /// Declares no fields; all settings are kept in Properties.
    /// </summary>
    public class SenderReputationFilter : ClassificationProvider
    {
        /// <summary>
        /// The parameterless constructor required for the (de)serializer
        /// </summary>
        public SenderReputationFilter()
            :base()
        {
        }

        public SenderReputationFilter(Configuration configuration)
            :base(configuration)
        {
        }

        /// <summary>
        /// These keys are shared by DefineProperty and the accessors, so renaming one side breaks
        /// the lookup.
        /// </summary>
        public static class PropertyNames
        {
            public const string SenderConfidenceSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderConfidenceSettings";
            public const string SenderReputationActionSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderReputationActionSettings";
        }

        public SenderConfidenceSettings SenderConfidenceSettings
        {
            // The cast requires the stored value to be a SenderConfidenceSettings, the type
            // registered in DefineProperties.
            get { return (SenderConfidenceSettings)Properties[PropertyNames.SenderConfidenceSettings].Value; }
            set { Properties[PropertyNames.SenderConfidenceSettings].Value = value; }
        }

        public SenderReputationActionSettings SenderReputationActionSettings
        {
            get { return (SenderReputationActionSettings)Properties[PropertyNames.SenderReputationActionSettings].Value; }
            set { Properties[PropertyNames.SenderReputationActionSettings].Value = value; }
        }

        #region Member Overrides

        public override string Title
        {
            get { return "Sender Reputation"; }
        }

        public override Icon Icon
        {
            get { return Icons.SenderReputation; }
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
                // The array is built anew on every read, with mail direction support turned on for
                // its one panel.
                return  new PagePanel<ClassificationProvider>[]
                        {
                            new SenderReputationSettingsPanel() { SupportMailDirection = true }
                        }; 
            }
        }

        #endregion


        protected override void DefineProperties()
        {
            // Base properties are registered first, then these two keys, each with a fresh default
            // instance.
            base.DefineProperties();
            
            DefineProperty(PropertyNames.SenderConfidenceSettings, typeof(SenderConfidenceSettings), new SenderConfidenceSettings());
            DefineProperty(PropertyNames.SenderReputationActionSettings, typeof(SenderReputationActionSettings), new SenderReputationActionSettings());
        }

        #region AbstractMessageFilter Overrides

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // These are the parameter names passed with Set-SenderReputationConfig: the
                // general switches, sender blocking and its period, the SRL block threshold, and
                // open proxy detection with the proxy server details.
                return new PPEPSCmd("Set-SenderReputationConfig",
                                    "Enabled",
                                    "ExternalMailEnabled",
                                    "InternalMailEnabled",
                                    "SenderBlockingEnabled",
                                    "SenderBlockingPeriod",
                                    "SrlBlockThreshold",
                                    "OpenProxyDetectionEnabled",
                                    "ProxyServerName",
                                    "ProxyServerPort",
                                    "ProxyServerType" 
                                   );
            }
        }

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                // Reads the current reputation configuration; no parameter names are given.
                return new PPEPSCmd("Get-SenderReputationConfig");
            }
        }

        public override void Initialize()
        {
            // No file initialization in 2007
        }

        /// <summary>
        /// This is an exact-value switch: Evaluation | PrependSubject is matched as one value, so
        /// any other flag combination takes the default branch.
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
                    GeneralSettings.Enabled = false;
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    // Sender Reputation
                    SenderConfidenceSettings.OpenProxyDetectionEnabled = true;

                    // Open proxy detection is the only reputation-specific preset; the other
                    // confidence and action settings keep their current values.
                    break;

                // Unmatched scenarios leave every setting unchanged.
                default:
                    // Nothing seems sensible. Better leave it alone
                    break;
            }
        }

        #endregion
    }
}
