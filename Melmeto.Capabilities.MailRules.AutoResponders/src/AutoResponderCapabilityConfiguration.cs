/*
 * Top-level settings for one auto-responder policy, holding the original-message, auto-reply and
 * template options as properties. It builds AutoReplyOptions and TemplateOptions with itself as
 * parent and restores those links after deserialization. It also supplies the Windows Forms panels
 * for the policy editor and the wizard. Template-in-use checks and clone completion are passed
 * straight to TemplateOptions.
 */
using System;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.UI;
using Melmeto.Common.Gallery.Feature;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public class AutoResponderCapabilityConfiguration : CapabilityConfiguration, ISupportCachedProperties, ITemplateConsumer, IPPEClone
    {
        public AutoResponderCapabilityConfiguration()
            : base()
        {
        }

        protected override void DefineProperties()
        {
            // OriginalMessageOptions is built without a parent, so OnDeserialize relinks only the
            // other two properties.
            base.DefineProperty(
                PropertyNames.OriginalMessageOptions,
                typeof(OriginalMessageOptions),
                new OriginalMessageOptions());

            // Auto Replies
            base.DefineProperty(
                PropertyNames.AutoReplyOptions,
                typeof(AutoReplyOptions),
                new AutoReplyOptions(this));

            // AutoReplyOptions reaches this object through Parent: its Enabled validator reads
            // TemplateOptions.TemplateId, and its Enabled setter calls TriggerUpdate here.
            base.DefineProperty(
                PropertyNames.TemplateOptions,
                typeof(TemplateOptions),
                new TemplateOptions(this));
        }

        #region INotifyDeserialization Members

        public override void OnDeserialize()
        {
            // The base runs first, and then the two owner links are set. AutoReplyOptions relinks
            // its own four children in its own OnDeserialize.
            base.OnDeserialize();

            AutoReplyOptions.Parent = this;
            TemplateOptions.Parent = this;
        }

        #endregion

        #region Policy Editor Methods

        // Policy Editor Panels
        public override System.Windows.Forms.Control[] ConfigurationPanels
        {
            get
            {
                // Every read builds new panel instances, so callers get fresh controls in this
                // order: original message, auto-reply, template preview.
                return new System.Windows.Forms.Control[]
                {
                    new OriginalMessagePanel(),
                    new AutoReplyPanel(),
                    new AutoResponderTemplatePreviewPanel()
                };
            }
        }

        public override System.Windows.Forms.Control[] WizardPanels
        {
            get
            {
                // The wizard gets only a template selection panel, also built new on every read.
                return new System.Windows.Forms.Control[]
                {
                    new AutoResponderTemplateSelectionPanel()
                };
            }
        }

        #endregion Policy Editor Methods

        #region Policy Editor Presentation Designe Methods

        public override System.Drawing.Icon Icon
        {
            // Returns null, so this configuration object supplies no icon of its own.
            get { return null; }
        }
        #endregion Policy Editor Presentation Design Methods

        public OriginalMessageOptions OriginalMessageOptions
        {
            get { return (OriginalMessageOptions)Properties[PropertyNames.OriginalMessageOptions].Value; }
            set { Properties[PropertyNames.OriginalMessageOptions].Value = value; }
        }

        #region Auto Reply Options

        public AutoReplyOptions AutoReplyOptions
        {
            get { return (AutoReplyOptions)Properties[PropertyNames.AutoReplyOptions].Value; }
            set { Properties[PropertyNames.AutoReplyOptions].Value = value; }
        }

        #endregion

        public TemplateOptions TemplateOptions
        {
            get { return (TemplateOptions)Properties[PropertyNames.TemplateOptions].Value; }
            set { Properties[PropertyNames.TemplateOptions].Value = value; }
        }

        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseTemplate>(categorizer, this);
        }

        public bool IsTemplateInUse(Guid templateId)
        {
            // Delegates entirely to TemplateOptions, so a template counts as in use exactly when
            // that object reports it.
            return TemplateOptions.IsTemplateInUse(templateId);
        }

        public void CompleteClone()
        {
            // Only TemplateOptions takes a finishing step after cloning, and the other properties
            // get none here.
            TemplateOptions.CompleteClone();
        }

        /// <summary>
        /// These keys identify the three properties in Properties, and DefineProperties and the
        /// accessors must use the same constants.
        /// </summary>
        public static class PropertyNames
        {
            public const string OriginalMessageOptions = "AutoResponderConfiguration.OriginalMessageOptions";
            public const string AutoReplyOptions = "AutoResponderConfiguration.AutoReplyOptions";
            public const string TemplateOptions = "AutoReplyOptions.TemplateOptions";
        }
    }
}
