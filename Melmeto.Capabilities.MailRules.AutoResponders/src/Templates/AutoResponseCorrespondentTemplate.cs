/*
 * Defines the auto-response template type on top of the generic Template base. It supplies its own
 * icon, hands out an AutoResponseCorrespondentTemplateDesigner for editing, narrows the insertable
 * objects, and stores its content as a FragmentCollection of ReplaceableFragment. Cloning goes
 * through the copy constructor, and all instances share one XmlSerializer that is built on first
 * use.
 */
using System.Xml.Serialization;

using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Data.Templates;
using System.Collections.Generic;
using System.Drawing;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseCorrespondentTemplate : Template, IGalleryEntry2
    {
        public AutoResponseCorrespondentTemplate()
        {
        }

        public AutoResponseCorrespondentTemplate(AutoResponseCorrespondentTemplate other)
            : base(other)
        {
            // templates created on clone are NOT dirty
            Dirty = false;
        }

        public AutoResponseCorrespondentTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker)
        {
            // A template of the library is read from its package.
            if (moniker != null && System.IO.File.Exists(moniker.Location))
                Load(moniker.Location);
        }

        public AutoResponseCorrespondentTemplate(ITemplateMonikerProvider provider)
             : base(provider)
        {
        }

        /// <summary>
        /// Loaded once for the type and returned by DefaultIcon for every instance.
        /// </summary>
        private static readonly Icon s_DefaultIcon = Icons.AutoReply;

        protected override Icon DefaultIcon
        {
            get
            {
                return s_DefaultIcon;
            }
        }

        /// <summary>
        /// Most Auto-responses dont need the superset of insertable objects that the builtin Templates 
        /// need. Correspondingly, create Auto Response Templates that dont include the base set and
        /// populate them with their own set of insertable objects.
        /// </summary>
        protected bool IncludeBaseInsertableFields
        {
            get { return m_IncludeBaseInsertableFields; }
            set { m_IncludeBaseInsertableFields = value; }
        }

        /// <summary>
        /// Each read constructs a new designer around this template.
        /// </summary>
        public override TemplateDesigner Designer
        {
            get { return new AutoResponseCorrespondentTemplateDesigner(this); }
        }

        /// <summary>
        /// IncludeBaseInsertableFields starts false, so every read returns a fresh empty list and
        /// nothing from the base set is offered; setting it to true passes the base list through.
        /// </summary>
        public override List<IInsertableObject> InsertableComponents
        {
            get
            {
                return IncludeBaseInsertableFields ? 
                    base.InsertableComponents : 
                    new List<IInsertableObject>();
            }
        }

        /// <summary>
        /// Goes through the copy constructor, so the returned clone starts with Dirty false.
        /// </summary>
        public override object Clone()
        {
            return new AutoResponseCorrespondentTemplate(this);
        }

        /// <summary>
        /// A template made without its designer (as TemplateHelper makes one) derives from the
        /// designer's imprint class.
        /// </summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(AutoResponseCorrespondentImprint).FullName);
            base.PostCodeBehindDeserialize();
        }

        /// <summary>
        /// Static and created on the first read of Serializer, then reused by every instance;
        /// ExtraTypes is read only at that first creation.
        /// </summary>
        private static XmlSerializer s_Serializer;
        private bool m_IncludeBaseInsertableFields;

        public override XmlSerializer Serializer
        {
            get
            {
                if (s_Serializer == null)
                {
                    s_Serializer = new
                       XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), ExtraTypes);
                }
                return s_Serializer;
            }
        }
    }
}
