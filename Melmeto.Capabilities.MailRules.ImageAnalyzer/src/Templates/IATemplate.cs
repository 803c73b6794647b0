/*
 * Defines the image-analysis warning template, supplying its designer, icon, XML serializer and
 * clone behaviour to the Template base. The serializer reads and writes fragment collections of
 * ReplaceableFragment and is built once and shared. Cloning goes through the copy constructor,
 * which marks the copy dirty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
    /// <summary>
    /// Image Analyzer Disclaimer Template
    /// </summary>
    public class IATemplate : Template
    {
        private static readonly Icon _defaultIcon = Resources.Icons.Battery;

        /// <summary>
        /// Initializes a new instance of the <see cref="IATemplate"/> class.
        /// </summary>
        public IATemplate() { }

        /// <summary>
        /// Initialise a new instance of <see cref="IATemplate"/> class.
        /// </summary>
        public IATemplate(IATemplate other)
            : base(other)
        {
            // Every copy, and so every Clone result, starts with Dirty set.
            Dirty = true;
        }

        /// <summary>
        /// Initialise a new instance of <see cref="IATemplate"/> class.
        /// </summary>
        /// <param name="provider">The template provider</param>
        /// <param name="moniker">The moniker of the template item</param>
        public IATemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker)
        {
            // A template of the library is read from its package.
            if (moniker != null && System.IO.File.Exists(moniker.Location))
                Load(moniker.Location);
        }

        /// <summary>
        /// Initialise a new instance of <see cref="IATemplate"/> class.
        /// </summary>
        /// <param name="provider">The template provider</param>
        public IATemplate(ITemplateMonikerProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Gets the <see cref="TemplateDesigner"/> that is appropriate to this
        /// template class type. The instance is tied to a given template
        /// instance for its lifetime.
        /// </summary>
        public override TemplateDesigner Designer
        {
            // Each read creates a new designer bound to this template.
            get { return new IADesigner(this); }
        }

        protected override Icon DefaultIcon
        {
            get
            {
                return _defaultIcon;
            }
        }

        public override XmlSerializer Serializer
        {
            get
            {
                // Built lazily into a static field, so the ExtraTypes of the first instance to ask
                // are used for every later instance, including subclasses.
                if (_serializer == null)
                    _serializer = new XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), ExtraTypes);
                return _serializer;
            }
        }

        private static XmlSerializer _serializer;

        public override object Clone()
        {
            return new IATemplate(this);
        }

        /// <summary>
        /// A template made from text (no designer has set its code-behind) builds on IAImprint.
        /// </summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(IAImprint).FullName);
            base.PostCodeBehindDeserialize();
        }


        public override List<IInsertableObject> InsertableComponents
        {
            // Returns a fresh list on each read that offers only the original-message component;
            // IACorrespondentTemplate overrides this with an empty list.
            get { return new List<IInsertableObject> { new OriginalMessage() }; }
        }



        public override Icon Icon
        {
            get
            {
                // Returns null whatever was set, while the setter still stores the value in the
                // base. Image below behaves the same way.
                return null;
            }
            set
            {
                base.Icon = value;
            }
        }

        public override Image Image
        {
            get
            {
                return null;
            }
            set
            {
                base.Image = value;
            }
        }
    }
}
