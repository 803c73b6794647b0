/*
 * Represents the content-filtering classification provider. It groups general, bypass,
 * custom-words and action settings as child objects and supplies two configuration panels. It also
 * names the Exchange PowerShell commands and snap-in used to read and write those settings.
 * Reading uses get-contentfilterconfig, and writing uses set-contentfilterconfig with an explicit
 * list of parameter names taken from the child settings classes. ActionSettings needs a
 * back-reference to this object for its mailbox check, set when properties are defined and again
 * after deserialization. SelectScenario overwrites general and action settings with a preset for
 * most scenarios.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class ContentFilter : ClassificationProvider
    {
        public ContentFilter() { }


        public ContentFilter(Configuration configuration)
            : base(configuration) { }

        #region Property names

        /// <summary>
        /// Keys for the child settings objects; the general settings use the key taken from
        /// ContentFilterSettings.PropertyNames.
        /// </summary>
        public static class PropertyNames
        {
            public const string BypassSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings";
            public const string CustomWordsSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.CustomWordsSettings";
            public const string ActionSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings";
        }

        #endregion


        public BypassSettings BypassSettings
        {
            get { return (BypassSettings)Properties[PropertyNames.BypassSettings].Value; }
            set { Properties[PropertyNames.BypassSettings].Value = value; }
        }

        public CustomWordsSettings CustomWordsSettings
        {
            get { return (CustomWordsSettings)Properties[PropertyNames.CustomWordsSettings].Value; }
            set { Properties[PropertyNames.CustomWordsSettings].Value = value; }
        }

        public ActionSettings ActionSettings
        {
            get { return (ActionSettings)Properties[PropertyNames.ActionSettings].Value; }
            set { Properties[PropertyNames.ActionSettings].Value = value; }
        }

        public override string Title
        {
            get { return "Content Filtering"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.ContentFilter; }
        }

        /// <summary>
        /// Builds new panel instances on every read, with the general panel created with
        /// SupportMailDirection set.
        /// </summary>
        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                return new PagePanel<ClassificationProvider>[] { 
                    new ContentFilterSettingsPanel(){SupportMailDirection = true}, 
                    new CustomWordsSettingsPanel() 
                };
            }
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Clears whatever the base defined, so only the four child settings below exist, with
            // a ContentFilterSettings instance as the general settings.
            Properties.Clear();
            DefineProperty(BasePropertyNames.GeneralSettings, typeof(ContentFilterSettings), new ContentFilterSettings());
            DefineProperty(PropertyNames.BypassSettings, typeof(BypassSettings), new BypassSettings());
            DefineProperty(PropertyNames.CustomWordsSettings, typeof(CustomWordsSettings), new CustomWordsSettings());
            // Owner is set at creation because the ActionSettings mailbox validator walks from it
            // to the Connector.
            DefineProperty(PropertyNames.ActionSettings, typeof(ActionSettings), new ActionSettings() { Owner = this });
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
            // Owner is excluded from XML, so a freshly loaded ActionSettings has no owner until
            // this line restores it.
            this.ActionSettings.Owner = this;
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return new PPEPSCmd("get-contentfilterconfig", null); }
        }

        /// <summary>
        /// Only the parameters named here are passed. CustomWordsSettings contributes none, and a
        /// new child parameter is sent only once it is added to this list.
        /// </summary>
        public override PPEPSCmd SetCmdlet
        {
            get
            {
                return new PPEPSCmd("set-contentfilterconfig",
                    new string[] { 
                        ContentFilterSettings.ExtraPSPropertyNames.OutlookEmailPostmarkValidationEnabled,
                        ContentFilterSettings.PSPropertyNames.Enabled,
                        ContentFilterSettings.PSPropertyNames.ExternalMailEnabled,
                        ContentFilterSettings.PSPropertyNames.InternalMailEnabled,
                        BypassSettings.PSPropertyNames.BypassedRecipients,
                        BypassSettings.PSPropertyNames.BypassedSenders,
                        BypassSettings.PSPropertyNames.BypassedSenderDomains,
                        ActionSettings.PSPropertyNames.QuarantineMailbox,
                        ActionSettings.PSPropertyNames.RejectionResponse,
                        ActionSettings.PSPropertyNames.SCLDeleteEnabled,
                        ActionSettings.PSPropertyNames.SCLDeleteThreshold,
                        ActionSettings.PSPropertyNames.SCLQuarantineEnabled,
                        ActionSettings.PSPropertyNames.SCLQuarantineThreshold,
                        ActionSettings.PSPropertyNames.SCLRejectEnabled,
                        ActionSettings.PSPropertyNames.SCLRejectThreshold
                    });
            }
        }

        /// <summary>
        /// The Exchange PowerShell snap-in name comes from MessageHelper and is the only snap-in
        /// listed.
        /// </summary>
        public override IEnumerable<string> RequiredSnapIns
        {
            get { return new[] { MessageHelper.GetExchangePowerShellName() }; }
        }

        /// <summary>
        /// For the listed scenarios, sets general settings to filter external mail only and resets
        /// the actions. All three actions go off, thresholds return to delete 9, quarantine 9 and
        /// reject 7, and the rejection text returns to its default. The quarantine mailbox, bypass
        /// lists and custom words are left unchanged.
        /// </summary>
        internal override void SelectScenario(ScenarioType scenario)
        {
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                // Flag combinations match only as exact values, so Evaluation with PrependSubject
                // gets the preset but other combinations do not.
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    GeneralSettings.Enabled = true;
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;
                    ActionSettings.RejectionResponse = ActionSettings.DefaultRejectionResponse;
                    ActionSettings.SCLDeleteEnabled = false;
                    ActionSettings.SCLDeleteThreshold = 9;
                    ActionSettings.SCLQuarantineEnabled = false;
                    ActionSettings.SCLQuarantineThreshold = 9;
                    ActionSettings.SCLRejectEnabled = false;
                    ActionSettings.SCLRejectThreshold = 7;
                    break;
                // Evaluation with Quarantine, Custom, and any scenario value not listed keep the
                // current settings.
                case ScenarioType.Evaluation | ScenarioType.Quarantine:
                case ScenarioType.Custom:
                    break;
            }
        }
    }
}
