/*
 * Describes the attachment filtering provider, which reads and writes its settings through
 * Get-AttachmentFilterListConfig and Set-AttachmentFilterListConfig. It owns three nested settings
 * objects: the list config, the attachment type lists and the transport agent, plus
 * PowerShell-backed Name and Identity strings. After deserialization it points the agent at
 * "Attachment Filtering Agent" and copies the agent's Enabled flag into GeneralSettings. It then
 * subscribes two handlers so that a change to either Enabled flag is mirrored to the other. The
 * shared isUpdating flag stops each mirror from bouncing back. Validity depends only on the
 * transport agent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging.Transport.E2007.Powershell;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
    public class AttachmentFilter : ClassificationProvider
    {
        /// <summary>
        /// These are the property names as the cmdlets use them. PropertyNames below holds the
        /// fully qualified internal keys.
        /// </summary>
        public static class PSPropertyNames
        {
            public const string Name = "Name";
            public const string Identity = "Identity";
        }

        public static class PropertyNames
        {
            public const string AttachmentFilterListConfig = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig";
            public const string AttachmentTypeSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentTypeSettings";
            public const string TransportAgent = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.TransportAgent";

            public const string Name = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.Name";
            public const string Identity = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.Identity";
        }

        #region Properties

        /// <summary>
        /// Re-entrancy guard shared by both Enabled handlers. It is true only while one of them is
        /// copying a value across.
        /// </summary>
        private bool isUpdating;

        public AttachmentFilter()
        {
        }

        public AttachmentFilter(Configuration configuration)
            : base(configuration)
        {
        }

        public AttachmentFilterListConfig AttachmentFilterListConfig
        {
            get { return (AttachmentFilterListConfig)Properties[PropertyNames.AttachmentFilterListConfig].Value; }
            set { Properties[PropertyNames.AttachmentFilterListConfig].Value = value; }
        }

        public TransportAgent TransportAgent
        {
            get { return (TransportAgent)Properties[PropertyNames.TransportAgent].Value; }
            set { Properties[PropertyNames.TransportAgent].Value = value; }
        }

        /// <summary>
        /// Each access builds a new command object.
        /// </summary>
        public override PPEPSCmd GetCmdlet
        {
            get { return new PPEPSCmd("Get-AttachmentFilterListConfig"); }
        }

        public override PPEPSCmd SetCmdlet
        {
            // The three parameter names match AttachmentFilterListConfig.PSPropertyNames, which
            // are the only settings this command carries.
            get { return new PPEPSCmd("Set-AttachmentFilterListConfig", "Action", "AdminMessage", "RejectResponse"); }
        }

        public AttachmentTypeSettings AttachmentTypeSettings
        {
            get { return (AttachmentTypeSettings)Properties[PropertyNames.AttachmentTypeSettings].Value; }
            set { Properties[PropertyNames.AttachmentTypeSettings].Value = value; }
        }


        #endregion

        /************************************************************************/
        /* ***** OVERRIDDEN_Method ***** ***** OVERRIDDEN_Method ***** ********** */
        /************************************************************************/

        #region PPEObject Overriden

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // Every DefineProperty call supplies a fresh default instance, so each provider starts
            // with its own settings objects.
            DefineProperty(
                PropertyNames.AttachmentFilterListConfig,
                typeof(AttachmentFilterListConfig),
                new AttachmentFilterListConfig());

            DefineProperty(
                PropertyNames.AttachmentTypeSettings,
                typeof(AttachmentTypeSettings),
                new AttachmentTypeSettings());

            DefineProperty(
                PropertyNames.TransportAgent,
                typeof(TransportAgent),
                new TransportAgent());

            // Name and Identity both default to an empty string until the cmdlet fills them in.
            DefinePSProperty(
                PropertyNames.Name,
                PSPropertyNames.Name,
                typeof(string),
                string.Empty);

            DefinePSProperty(
                PropertyNames.Identity,
                PSPropertyNames.Identity,
                typeof(string),
                string.Empty);
        }

        /// <summary>
        /// Runs when the transport agent's Enabled changes. For example, if the agent becomes
        /// disabled, isUpdating is set and GeneralSettings.Enabled becomes false. That raises
        /// Enabled_PPEPropertyChanged, which returns at once because the flag is set, and then the
        /// flag is cleared.
        /// </summary>
        private void AttachmentFilter_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            if (isUpdating)
                return;

            isUpdating = true;
            this.GeneralSettings.Enabled = this.TransportAgent.Enabled;
            isUpdating = false;
        }

        /// <summary>
        /// This is the mirror of the handler above. A change to the general Enabled setting is
        /// pushed to the transport agent, and the same guard stops the agent handler from copying
        /// it back.
        /// </summary>
        private void Enabled_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            if (isUpdating)
                return;

            isUpdating = true;
            this.TransportAgent.Enabled = this.GeneralSettings.Enabled;
            isUpdating = false;
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();

            // The identity is assigned on every deserialization, replacing whatever value was
            // loaded.
            this.TransportAgent.Identity = @"Attachment Filtering Agent";

            // The first copy happens before either handler is subscribed, so it does not trigger
            // any mirroring.
            this.GeneralSettings.Enabled = this.TransportAgent.Enabled;
            this.GeneralSettings.Properties[GeneralSettings.PropertyNames.Enabled].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(Enabled_PPEPropertyChanged);
            TransportAgent.Properties[Melmeto.Messaging.Transport.E2007.Powershell.TransportAgent.PropertyNames.Enabled].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(AttachmentFilter_PPEPropertyChanged);
        }


        #endregion

        /************************************************************************/
        /* ***** OVERRIDDEN_Property ***** ***** OVERRIDDEN_Property ***** ****** */
        /************************************************************************/

        #region PPEProvider Overriden

        public override string Title
        {
            get
            {
                return @"Attachment Filter";
            }
        }

        public override Icon Icon
        {
            get { return Icons.AttachmentFilter; }
        }

        protected override bool SupportMailDirection
        {
            get { return false; }
        }

        public override bool IsValid
        {
            get { return TransportAgent.IsValid; }
        }

        /// <summary>
        /// Each access creates new panel instances, in the order settings, attachment types, then
        /// actions.
        /// </summary>
        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                return new PagePanel<ClassificationProvider>[]
                {
                    new AttachmentsSettingsPanel(),
                    new AttachmentTypeEditorPanel(),
                    new AttachmentFilterActionEditorPanel(),
                };
            }
        }
        #endregion

        /************************************************************************/
        /* ***** OVERRIDDEN_Method ***** ***** OVERRIDDEN_Method ***** ********** */
        /************************************************************************/

        #region ClassificationProvider Overriden

        internal override void SelectScenario(ScenarioType scenario)
        {
        }


        #endregion
    }
}
