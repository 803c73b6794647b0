/*
 * Builds the auto-response template that the editor works with. Every constructor runs the same
 * setup step last. The field list combines whatever the base offers with eight auto-responder
 * fields. Clone goes through the copy constructor, so a clone also passes through that setup.
 */
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI.RichTextEditor;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseTemplate : AutoResponseCorrespondentTemplate
    {
        #region Constructors

        public AutoResponseTemplate()
        {
            Initialize();
        }

        public AutoResponseTemplate(ITemplateMonikerProvider provider)
            : base(provider)
        {
            Initialize();
        }

        public AutoResponseTemplate(AutoResponseTemplate other)
            : base(other)
        {
            Initialize();
        }

        public AutoResponseTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker)
        {
            Initialize();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Runs after the base constructor in every constructor, so IncludeBaseInsertableFields is
        /// true on any new instance, including a copy whose source had it set to false.
        /// </summary>
        private void Initialize()
        {
            IncludeBaseInsertableFields = true;
        }

        #endregion

        #region Properties

        public override TemplateDesigner Designer
        {
            // Returns a new designer bound to this template on every read, so two reads give two
            // distinct objects.
            get { return new AutoResponseTemplateDesigner(this); }
        }

        public override List<IInsertableObject> InsertableComponents
        {
            get
            {
                // Appends to the list the base returns. The result holds the base entries first,
                // then these eight in this order, each a fresh instance created on this read.
                var components = base.InsertableComponents;
                components.Add(new OriginalMessage());
                components.Add(new SenderADField());
                components.Add(new RecipientADField());
                components.Add(new AddressBlock());
                components.Add(new ReplyToManager());
                components.Add(new ReplyToSender());
                components.Add(new HomePage());
                components.Add(new ContactBlock());
                return components;
            }
        }

        #endregion

        public override object Clone()
        {
            return new AutoResponseTemplate(this);
        }

        /// <summary>A template made without its designer derives from AutoResponseImprint.</summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(AutoResponseImprint).FullName);
            base.PostCodeBehindDeserialize();
        }
    }
}
