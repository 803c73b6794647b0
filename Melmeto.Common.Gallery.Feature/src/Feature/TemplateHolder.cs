using System;
using System.IO;
using System.Xml.Serialization;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// One template of the gallery: its name, the category it is listed under and the file of its
    /// package in the host's template library folder. The template itself (GalleryEntry) is read
    /// from that file through the host when first asked for.
    /// </summary>
    [Serializable]
    public class TemplateHolder : PPEObject, ITemplateMonikerProvider
    {
        public static class PropertyNames
        {
            public static readonly string Name = "Gallery.Template.Name";
            public static readonly string Category = "Gallery.Template.Category";
            public static readonly string Modified = "Gallery.Template.Modified";
            public static readonly string FileName = "Gallery.Template.FileName";
        }

        /// <summary>
        /// Extension of the packages of the template library; a package is named by its template's
        /// id, as the template editor's library names them.
        /// </summary>
        public const string FileExtension = ".zip";

        [NonSerialized]
        private IGalleryEntry _galleryEntry;
        [NonSerialized]
        private Category _category;
        [NonSerialized]
        private ITemplateGalleryHost _host;

        public TemplateHolder()
        {
        }

        public TemplateHolder(string name) : this()
        {
            Name = name;
            FileName = Id.ToString() + FileExtension;
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Name, typeof(string), string.Empty);
            DefineProperty(PropertyNames.Category, typeof(string), string.Empty);
            DefineProperty(PropertyNames.Modified, typeof(DateTime), DateTime.MinValue);
            DefineProperty(PropertyNames.FileName, typeof(string), string.Empty);
        }

        public string Name
        {
            get { return (string)Properties[PropertyNames.Name].Value; }
            set { Properties[PropertyNames.Name].Value = value; }
        }

        /// <summary>File name of the package inside the host's gallery folder.</summary>
        public string FileName
        {
            get { return (string)Properties[PropertyNames.FileName].Value; }
            set { Properties[PropertyNames.FileName].Value = value; }
        }

        /// <summary>When the package was last written through this holder.</summary>
        public DateTime LastModified
        {
            get { return (DateTime)Properties[PropertyNames.Modified].Value; }
            set { Properties[PropertyNames.Modified].Value = value; }
        }

        /// <summary>The category that lists this holder; set when the holder is added to one.</summary>
        [XmlIgnore]
        public Category Category
        {
            get { return _category; }
            internal set
            {
                _category = value;
                if (value != null && Name != null && (string)Properties[PropertyNames.Category].Value != value.Name)
                {
                    Properties[PropertyNames.Category].Value = value.Name;
                }
            }
        }

        /// <summary>
        /// The host owning the library folder: the one given to the holder, else the one of the
        /// gallery feature whose category lists it.
        /// </summary>
        [XmlIgnore]
        public ITemplateGalleryHost Host
        {
            get
            {
                if (_host == null && _category != null && _category.Gallery != null)
                {
                    return _category.Gallery.Host;
                }
                return _host;
            }
            set { _host = value; }
        }

        [XmlIgnore]
        public ItemMoniker Moniker
        {
            get
            {
                if (string.IsNullOrEmpty(FileName) || Host == null)
                {
                    return null;
                }
                return new ItemMoniker(Path.Combine(Host.GalleryFolder, FileName));
            }
        }

        /// <summary>
        /// The template: read from the package on first use, or a new one from the host when the
        /// package does not exist yet.
        /// </summary>
        [XmlIgnore]
        public IGalleryEntry GalleryEntry
        {
            get
            {
                if (_galleryEntry == null && Host != null)
                {
                    ItemMoniker moniker = Moniker;
                    if (moniker != null && File.Exists(moniker.Location))
                    {
                        _galleryEntry = Host.OpenGalleryEntry(this, moniker);
                    }
                    else
                    {
                        _galleryEntry = Host.CreateNewGalleryEntry(this);
                    }
                }
                return _galleryEntry;
            }
            set { _galleryEntry = value; }
        }

        /// <summary>Writes the template to its package through the host.</summary>
        public void Serialize(bool fUpdateIcon)
        {
            Host.Serialize(this, fUpdateIcon);
            LastModified = DateTime.Now;
        }

        /// <summary>
        /// A copy with its own id and its own package file (a copy of this one's, when it exists),
        /// not yet listed in any category.
        /// </summary>
        public override object Clone()
        {
            TemplateHolder clone = (TemplateHolder)base.Clone();
            clone.Host = _host;
            clone.FileName = clone.Id.ToString() + FileExtension;
            ItemMoniker source = Moniker;
            if (source != null && Host != null && File.Exists(source.Location))
            {
                File.Copy(source.Location, Path.Combine(Host.GalleryFolder, clone.FileName), false);
            }
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
