/*
 * Defines a mail-rules template on top of the shared Template base, supplying its own icon,
 * designer, XML serializer, insertable components and code-behind setup. Clone goes through the
 * copy constructor, so every clone starts flagged dirty. The moniker constructor loads the
 * template from the moniker's location when a file exists there. The serializer is built on first
 * access and then reused by all instances. After code-behind deserialization, a required assembly
 * reference and a default base type are added before the base class finishes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

using Melmeto.Common.Gallery;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Data.Templates;

namespace Melmeto.Connectors.MailRules.Templates
{   
    public class MailRulesTemplate : Template, IGalleryEntry2
    {
        /// <summary>
        /// Static and cached, so it reflects ExtraTypes only as they were on first access.
        /// </summary>
        private static XmlSerializer _serializer;
        private static Icon _defaultIcon = Resources.Icons.Disclaimer;

        public MailRulesTemplate() { }

        public MailRulesTemplate(MailRulesTemplate other)
            : base(other)
        {
            // Each copy, including every Clone result, starts flagged dirty.
            Dirty = true;
        }

        public MailRulesTemplate(Common.Gallery.Feature.ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker)
        {
            // A template of the library is read from its package.
            if (moniker != null && System.IO.File.Exists(moniker.Location))
                Load(moniker.Location);
        }

        public MailRulesTemplate(Common.Gallery.Feature.ITemplateMonikerProvider provider)
            : base(provider)
        { }

        public override TemplateDesigner Designer
        {
            get { return new MailRulesTemplateDesigner(this); }
        }

        protected override Icon DefaultIcon
        {
            get { return _defaultIcon; }
        }

        public override System.Xml.Serialization.XmlSerializer Serializer
        {
           get
           {
              if (_serializer == null)
              {
                 _serializer = new XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), ExtraTypes);
              }
              return _serializer;
           }
        }

        public override object Clone()
        {
            return new MailRulesTemplate(this);
        }

        public override List<IInsertableObject> InsertableComponents
        {
            get
            {
                // The nine mail-specific components are appended after whatever the base list
                // holds, on every access.
                List<IInsertableObject> insertableObjects = base.InsertableComponents;

                insertableObjects.Add(new OriginalMessage());
                insertableObjects.Add(new MessageAboveSeparator());
                insertableObjects.Add(new MessageBelowSeparator());
                insertableObjects.Add(new ADField());
                insertableObjects.Add(new AddressBlock());

                insertableObjects.Add(new ReplyToManager());
                insertableObjects.Add(new ReplyToSender());
                insertableObjects.Add(new HomePage());
                insertableObjects.Add(new ContactBlock());

                return insertableObjects;
            }
        }

        public override void PostCodeBehindDeserialize()
        {
            // The check keeps repeated deserialization from adding a duplicate reference.
            if (!CodeBehind.ReferencedAssemblies.Contains("Melmeto.Messaging.TemplateIntegration.Dll"))
                CodeBehind.ReferencedAssemblies.Add("Melmeto.Messaging.TemplateIntegration.Dll");
            // MailRulesImprint becomes the base only when no base was deserialized, so an existing
            // base is kept.
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(MailRulesImprint).FullName);

            base.PostCodeBehindDeserialize();
        }
        
        /// <summary>
        /// The explicit interface member forwards to the inherited Image property.
        /// </summary>
        Image IGalleryEntry2.Image
        {
            get { return Image; }
        }
    }
}
