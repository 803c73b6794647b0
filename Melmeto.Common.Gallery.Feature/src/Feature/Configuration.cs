using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Melmeto.Common.Gallery;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.TemplateEditor.Templates;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// The template gallery feature: the categories of templates of a connector or capability
    /// whose settings keep the template library (ITemplateGalleryHost). Policies find it among
    /// their features by FeatureId and keep only the id of the template they use.
    /// </summary>
    public class Configuration : FeatureConfigurationBase
    {
        public static readonly Guid FeatureId = new Guid("{6A1B2C3D-4E5F-4A7B-9C8D-0E1F2A3B4C5D}");

        public static new class PropertyNames
        {
            public static readonly string Categories = "Gallery.Categories";
        }

        private ITemplateGalleryHost _host;

        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.Categories, typeof(PPEObjectCollection<Category>), new PPEObjectCollection<Category>());
        }

        /// <summary>The categories of the gallery; each read links them to this gallery.</summary>
        public PPEObjectCollection<Category> Categories
        {
            get
            {
                var categories = (PPEObjectCollection<Category>)Properties[PropertyNames.Categories].Value;
                foreach (Category category in categories)
                {
                    category.Gallery = this;
                }
                return categories;
            }
        }

        /// <summary>
        /// The settings that own the template library: given to the gallery, else the settings of
        /// the nearest connector or capability above the feature that implement ITemplateGalleryHost.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ITemplateGalleryHost Host
        {
            get
            {
                if (_host == null && Feature != null)
                {
                    for (IPPEFeatureHost featureHost = Feature.Parent; featureHost != null && _host == null; featureHost = featureHost.Parent)
                    {
                        if (featureHost is Capability)
                            _host = ((Capability)featureHost).Settings as ITemplateGalleryHost;
                        else if (featureHost is Connector)
                            _host = ((Connector)featureHost).Settings as ITemplateGalleryHost;
                    }
                }
                return _host;
            }
            set { _host = value; }
        }

        /// <summary>The holder of a template with the given id, or null.</summary>
        public TemplateHolder FindTemplate(Guid templateId)
        {
            foreach (Category category in Categories)
            {
                if (category.Templates.Contains(templateId))
                {
                    return category.Templates[templateId];
                }
            }
            return null;
        }

        /// <summary>
        /// The holder whose package is at the location an older (moniker based) configuration
        /// named. A package the gallery does not list yet is brought into the library folder and
        /// listed; null when there is no package at that location.
        /// </summary>
        public TemplateHolder FindTemplateFromLegacyMoniker(ItemMoniker moniker)
        {
            if (moniker == null)
            {
                return null;
            }
            foreach (Category category in Categories)
            {
                foreach (TemplateHolder holder in category.Templates)
                {
                    ItemMoniker holderMoniker = holder.Moniker;
                    if (holderMoniker != null && holderMoniker.CompareTo(moniker) == 0)
                    {
                        return holder;
                    }
                }
            }

            ITemplateGalleryHost host = Host;
            if (host == null || string.IsNullOrEmpty(moniker.Location) || !File.Exists(moniker.Location))
            {
                return null;
            }
            string file = moniker.Location;
            if (!string.Equals(Path.GetFullPath(Path.GetDirectoryName(file)), Path.GetFullPath(host.GalleryFolder), StringComparison.OrdinalIgnoreCase))
            {
                Directory.CreateDirectory(host.GalleryFolder);
                file = Path.Combine(host.GalleryFolder, Guid.NewGuid().ToString() + TemplateHolder.FileExtension);
                File.Copy(moniker.Location, file);
            }
            return AddPackage(file);
        }

        /// <summary>Category of library packages whose manifest names none.</summary>
        public const string DefaultCategoryName = "General";

        /// <summary>
        /// On first install the templates the product ships for this kind of gallery go into the library folder,
        /// and the gallery lists the templates there.
        /// </summary>
        public override void DoInstall()
        {
            base.DoInstall();
            AddShippedTemplates();
            AddLibraryTemplates();
        }

        /// <summary>
        /// The folder of the packages the product ships for galleries of the given item type, beside its assemblies
        /// ("Template Library\&lt;item type&gt;"), as the installer leaves them.
        /// </summary>
        public static string GetShippedTemplatesFolder(Guid itemType)
        {
            return Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(Configuration).Assembly.Location), "Template Library"), itemType.ToString());
        }

        /// <summary>Copies each package shipped for the host's item type that the library folder does not hold yet.</summary>
        private void AddShippedTemplates()
        {
            ITemplateGalleryHost host = Host;
            string shipped = host == null ? null : GetShippedTemplatesFolder(host.ItemType);
            if (shipped == null || !Directory.Exists(shipped))
            {
                return;
            }

            Directory.CreateDirectory(host.GalleryFolder);
            foreach (string file in Directory.GetFiles(shipped, "*" + TemplateHolder.FileExtension))
            {
                string target = Path.Combine(host.GalleryFolder, Path.GetFileName(file));
                if (!File.Exists(target))
                {
                    File.Copy(file, target);
                }
            }
        }

        /// <summary>
        /// Lists each readable package of the host's library folder that the gallery does not list
        /// yet, under the name and category its manifest gives (the category is added when new).
        /// </summary>
        public void AddLibraryTemplates()
        {
            ITemplateGalleryHost host = Host;
            if (host == null || !Directory.Exists(host.GalleryFolder))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(host.GalleryFolder, "*" + TemplateHolder.FileExtension))
            {
                // Finds the package's holder, or lists the package.
                FindTemplateFromLegacyMoniker(new ItemMoniker(file));
            }
        }

        /// <summary>
        /// Lists a package of the library folder under the name and category its manifest gives;
        /// null when the package cannot be read or holds another kind of item than the host's.
        /// </summary>
        private TemplateHolder AddPackage(string file)
        {
            var reader = new TemplateReader(file);
            if (!reader.IsValid || !IsHostsKind(file))
            {
                return null;
            }

            string categoryName = string.IsNullOrEmpty(reader.Details.Category) ? DefaultCategoryName : reader.Details.Category;
            Category category = FindCategory(categoryName);
            if (category == null)
            {
                category = new Category(categoryName);
                Categories.Add(category);
            }

            var holder = new TemplateHolder();
            holder.Id = reader.ID;
            holder.Name = string.IsNullOrEmpty(reader.Details.DisplayName) ? Path.GetFileNameWithoutExtension(file) : reader.Details.DisplayName;
            holder.FileName = Path.GetFileName(file);
            category.Templates.Add(holder);
            holder.Category = category;
            return holder;
        }

        /// <summary>
        /// Whether the package holds an item of the host's kind: the gallery item type its root manifest names is the
        /// host's (one of them, for a host of several kinds), or it names none.
        /// </summary>
        private bool IsHostsKind(string file)
        {
            var archive = new ZipArchive(new DiskFile(file));
            if (!TemplateReader.FileExists(archive, "manifest.xml"))
            {
                return true;
            }
            var manifest = new XmlDocument();
            using (Stream stream = TemplateReader.OpenArchiveReadStream(archive, "manifest.xml"))
            {
                manifest.Load(stream);
            }
            XmlElement element = manifest.DocumentElement["GalleryItemType"];
            Guid itemType = element == null ? Guid.Empty : new Guid(element.InnerText);
            var host3 = Host as ITemplateGalleryHost3;
            return itemType == Guid.Empty || Array.IndexOf(host3 != null ? host3.ItemTypes : new[] { Host.ItemType }, itemType) >= 0;
        }

        public Category FindCategory(string name)
        {
            foreach (Category category in Categories)
            {
                if (string.Equals(category.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return category;
                }
            }
            return null;
        }

        protected override IPPEFeatureResource CreateResources()
        {
            return new GalleryResources();
        }

        public override IList<Control> ConfigurationPanels
        {
            get { return null; }
        }

        public override IList<Control> InputPanels
        {
            get { return null; }
        }

        public override IList<Control> OutputPanels
        {
            get { return null; }
        }

        public override IPPEFeatureInput Input
        {
            get { return null; }
        }

        public override IPPEFeatureOutput Output
        {
            get { return null; }
        }

        class GalleryResources : FeatureResourcesBase<GalleryResources>
        {
            public override Icon Icon
            {
                get { return Melmeto.Common.Gallery.Resources.Icons.TemplateLibrary; }
            }

            public override string NodeName
            {
                get { return "Template Library"; }
            }
        }
    }
}
