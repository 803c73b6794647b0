/*
 * Own classes, written from their callers (the original-message options and the capability
 * implementation, which fill the original message's new subject, sender domain and recipient
 * domain through TemplateHelper<OriginalMessageTemplate> with an OriginalMessageImprint, and the
 * original-message single-line editors): the original-message template, its designer and its
 * imprint. They stand to the original-message correspondent classes as AutoResponseTemplate and
 * AutoResponseImprint stand to the auto-response correspondent ones: the imprint adds the
 * message's own fields to the sender and recipient fields.
 */
using System;
using System.ComponentModel;

using Melmeto.Common.Attributes;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;

using GalleryIcons = Melmeto.Data.Templates.Resources.Icons;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class OriginalMessageImprint : OriginalMessageCorrespondentImprint
    {
        /// <summary>
        /// Gets the message subject
        /// </summary>
        [Category("Message")]
        [IconResource(typeof(GalleryIcons), "CurlyField")]
        [DisplayName("Message Subject")]
        [CategorySort("000")]
        [Description("Subject of the original message")]
        public string MessageSubject
        {
            get { return Envelope.Message.Subject; }
        }
    }

    public class OriginalMessageTemplate : OriginalMessageCorrespondentTemplate
    {
        public OriginalMessageTemplate() { }

        public OriginalMessageTemplate(OriginalMessageTemplate other)
            : base(other) { }

        public OriginalMessageTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker) { }

        public OriginalMessageTemplate(ITemplateMonikerProvider provider)
            : base(provider) { }

        public override TemplateDesigner Designer
        {
            get { return new OriginalMessageTemplateDesigner(this); }
        }

        /// <summary>A template made without its designer derives from OriginalMessageImprint.</summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(OriginalMessageImprint).FullName);
            base.PostCodeBehindDeserialize();
        }

        public override object Clone() { return new OriginalMessageTemplate(this); }
    }

    public class OriginalMessageTemplateDesigner : OriginalMessageCorrespondentTemplateDesigner
    {
        public OriginalMessageTemplateDesigner(OriginalMessageTemplate template) : base(template) { }

        protected override Type CodeBehindBaseClass { get { return typeof(OriginalMessageImprint); } }
    }
}
