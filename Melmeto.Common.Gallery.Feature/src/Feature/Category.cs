/*
 * A serializable gallery category whose name and template list are stored as PPE properties under
 * the keys in PropertyNames, defined with an empty name and an empty collection. Neither back link
 * is stored: reading Templates points each holder at this category, and the gallery sets Gallery
 * on each category when it reads its Categories. After loading, both links are restored the first
 * time those collections are read.
 */
using System;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>A named group of templates in the gallery.</summary>
    [Serializable]
    public class Category : PPEObject
    {
        public static class PropertyNames
        {
            public static readonly string Name = "Gallery.Category.Name";
            public static readonly string Templates = "Gallery.Category.Templates";
        }

        /// <summary>
        /// Excluded from binary and XML serialization, so after loading it stays null until the
        /// owning gallery reads its Categories.
        /// </summary>
        [NonSerialized]
        private Configuration _gallery;

        public Category()
        {
        }

        /// <summary>
        /// The name is also what ToString returns, so lists that show the object display the
        /// category by this name.
        /// </summary>
        public Category(string name) : this()
        {
            Name = name;
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Name, typeof(string), string.Empty);
            // Each category gets its own new collection here; Templates casts the stored value
            // back to this type on every read.
            DefineProperty(PropertyNames.Templates, typeof(PPEObjectCollection<TemplateHolder>), new PPEObjectCollection<TemplateHolder>());
        }

        public string Name
        {
            get { return (string)Properties[PropertyNames.Name].Value; }
            set { Properties[PropertyNames.Name].Value = value; }
        }

        /// <summary>The templates of this category; each read links them to this category.</summary>
        public PPEObjectCollection<TemplateHolder> Templates
        {
            get
            {
                var templates = (PPEObjectCollection<TemplateHolder>)Properties[PropertyNames.Templates].Value;
                foreach (TemplateHolder holder in templates)
                {
                    // Writes only when the link differs, so repeated reads leave holders that are
                    // already linked untouched.
                    if (holder.Category != this)
                    {
                        holder.Category = this;
                    }
                }
                return templates;
            }
        }

        /// <summary>The gallery that lists this category.</summary>
        [XmlIgnore]
        public Configuration Gallery
        {
            get { return _gallery; }
            internal set { _gallery = value; }
        }

        /// <summary>
        /// The icon the gallery shows for a category.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Icon Icon
        {
            // Every category shows the same library icon; it is not serialized.
            get { return Melmeto.Common.Gallery.Resources.Icons.TemplateLibrary; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
