using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Melmeto.Common.Gallery;
using Melmeto.Compression.FileSystem;
using Melmeto.PolicyProcessingEngine.Export;
using ZipArchive = Melmeto.Compression.Zip.ZipArchive;
using TemplateReader = Melmeto.TemplateEditor.Templates.TemplateReader;
using VersionController = Melmeto.TemplateEditor.Templates.VersionController;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// What a template package holds at its root (manifest.xml): the kind of gallery item and the
    /// version folder the template is kept in.
    /// </summary>
    [Serializable]
    public class ContainerManifest
    {
        public Guid GalleryItemType { get; set; }

        public string DisplayName { get; set; }

        public int CurrentVersion { get; set; }
    }

    /// <summary>
    /// The template as a gallery entry: a versioned zip package (the layout the template library's
    /// TemplateReader reads) with manifest.xml at its root and, in the version folder, Template.xml
    /// (the manifest), and per part its markup (Html.htm, Rtf.rtf, Text.txt) and its fragments
    /// (HtmlFields.xml, RtfFields.xml, TextFields.xml).
    /// </summary>
    public partial class Template
    {
        private const string ContainerManifestFile = "manifest.xml";
        private const string TemplateManifestFile = "Template.xml";
        private const string CodeBehindFile = "CodeBehind.xml";
        private const string HtmlFile = "Html.htm";
        private const string HtmlFieldsFile = "HtmlFields.xml";
        private const string RtfFile = "Rtf.rtf";
        private const string RtfFieldsFile = "RtfFields.xml";
        private const string TextFile = "Text.txt";
        private const string TextFieldsFile = "TextFields.xml";

        private static readonly Dictionary<Type, Type[]> _extraTypes = new Dictionary<Type, Type[]>();

        [NonSerialized]
        private XmlSerializer _serializer;
        private Guid _id;
        private ContainerManifest _containerManifest;

        /// <summary>The package is named by the id (as the library names its packages).</summary>
        public Guid Id
        {
            get
            {
                if (_id == Guid.Empty)
                {
                    ItemMoniker moniker = Moniker;
                    Guid fromName;
                    if (moniker == null || string.IsNullOrEmpty(moniker.Location)
                        || !Guid.TryParse(Path.GetFileNameWithoutExtension(moniker.Location), out fromName))
                        fromName = Guid.NewGuid();
                    _id = fromName;
                }
                return _id;
            }
        }

        public string DisplayName
        {
            get { return TemplateManifest.DisplayName ?? Name; }
            set
            {
                TemplateManifest.DisplayName = value;
                if (string.IsNullOrEmpty(Name))
                    Name = value;
            }
        }

        public bool ReadOnly
        {
            get { return TemplateManifest.ReadOnly; }
        }

        [XmlIgnore]
        public ContainerManifest ContainerManifest
        {
            get { return _containerManifest; }
            set { _containerManifest = value; }
        }

        protected virtual Icon DefaultIcon
        {
            get { return null; }
        }

        private Icon _icon;
        private Image _image;

        /// <summary>The template's icon: the one set, else DefaultIcon.</summary>
        [XmlIgnore]
        public virtual Icon Icon
        {
            get { return _icon ?? DefaultIcon; }
            set { _icon = value; }
        }

        /// <summary>The picture galleries show for the template.</summary>
        [XmlIgnore]
        public virtual Image Image
        {
            get { return _image ?? (DefaultIcon == null ? null : DefaultIcon.ToBitmap()); }
            set { _image = value; }
        }

        /// <summary>The components the designer offers for this kind of template.</summary>
        public virtual List<IInsertableObject> InsertableComponents
        {
            get { return new List<IInsertableObject>(); }
        }

        /// <summary>
        /// The fragment types a part may hold besides the declared ones: the concrete fragments of
        /// this assembly, of the template's own and of its insertable components.
        /// </summary>
        protected Type[] ExtraTypes
        {
            get
            {
                lock (_extraTypes)
                {
                    Type[] types;
                    if (!_extraTypes.TryGetValue(GetType(), out types))
                    {
                        // This assembly's fragments first; those of the components' assemblies join when they can be read together with them.
                        List<Assembly> assemblies = new List<Assembly> { typeof(Template).Assembly };
                        foreach (IInsertableObject component in InsertableComponents)
                        {
                            if (component != null && !assemblies.Contains(component.GetType().Assembly))
                                assemblies.Add(component.GetType().Assembly);
                        }
                        List<Type> found = new List<Type>();
                        Dictionary<string, Type> xmlNames = new Dictionary<string, Type>();
                        foreach (Assembly assembly in assemblies)
                        {
                            List<Type> candidates = new List<Type>(found);
                            Dictionary<string, Type> names = new Dictionary<string, Type>(xmlNames);
                            foreach (Type type in assembly.GetTypes())
                            {
                                if (typeof(Fragment).IsAssignableFrom(type) && type.IsPublic && !type.IsAbstract
                                    && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null
                                    && TakeXmlNames(names, type))
                                    candidates.Add(type);
                            }
                            if (CanSerialize(candidates.ToArray()))
                            {
                                found = candidates;
                                xmlNames = names;
                            }
                        }
                        types = found.ToArray();
                        _extraTypes[GetType()] = types;
                    }
                    return types;
                }
            }
        }

        /// <summary>Reserves the XML names of the type and its bases; false when another type holds one.</summary>
        private static bool TakeXmlNames(Dictionary<string, Type> xmlNames, Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                Type holder;
                if (xmlNames.TryGetValue(XmlNameOf(t), out holder) && holder != t)
                    return false;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                xmlNames[XmlNameOf(t)] = t;
            return true;
        }

        private static string XmlNameOf(Type type)
        {
            XmlTypeAttribute xmlType = (XmlTypeAttribute)Attribute.GetCustomAttribute(type, typeof(XmlTypeAttribute), false);
            return xmlType != null && !string.IsNullOrEmpty(xmlType.TypeName) ? xmlType.TypeName : type.Name;
        }

        private static bool CanSerialize(Type[] extraTypes)
        {
            try
            {
                new XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), extraTypes);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Reads and writes the fragments of a part.</summary>
        [XmlIgnore]
        public virtual XmlSerializer Serializer
        {
            get
            {
                if (_serializer == null)
                    _serializer = new XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), ExtraTypes);
                return _serializer;
            }
        }

        #region Reading

        /// <summary>Reads the package's root manifest; false when the package has none.</summary>
        public bool LoadContainerManifest()
        {
            ItemMoniker moniker = Moniker;
            if (moniker == null || !File.Exists(moniker.Location))
                return false;
            ZipArchive archive = new ZipArchive(new DiskFile(moniker.Location));
            byte[] bytes = ReadBytes(archive, ContainerManifestFile);
            if (bytes == null)
                return false;
            _containerManifest = (ContainerManifest)new XmlSerializer(typeof(ContainerManifest)).Deserialize(new MemoryStream(bytes));
            return true;
        }

        /// <summary>Reads the template's manifest from its version folder.</summary>
        public void LoadTemplateManifest()
        {
            ItemMoniker moniker = Moniker;
            ZipArchive archive = new ZipArchive(new DiskFile(moniker.Location));
            byte[] bytes = ReadBytes(archive, VersionFile(archive, TemplateManifestFile));
            if (bytes != null)
                TemplateManifest = TemplateManifest.Deserialize(new StreamReader(new MemoryStream(bytes)));
        }

        /// <summary>Reads the whole template from the package at the given path.</summary>
        protected void Load(string fileName)
        {
            ZipArchive archive = new ZipArchive(new DiskFile(fileName));
            byte[] bytes = ReadBytes(archive, ContainerManifestFile);
            if (bytes != null)
                _containerManifest = (ContainerManifest)new XmlSerializer(typeof(ContainerManifest)).Deserialize(new MemoryStream(bytes));
            bytes = ReadBytes(archive, VersionFile(archive, TemplateManifestFile));
            if (bytes != null)
                TemplateManifest = TemplateManifest.Deserialize(new StreamReader(new MemoryStream(bytes)));
            if (string.IsNullOrEmpty(Name))
                Name = TemplateManifest.DisplayName;
            bytes = ReadBytes(archive, VersionFile(archive, CodeBehindFile));
            if (bytes != null)
                CodeBehind = (CodeBehind)new XmlSerializer(typeof(CodeBehind)).Deserialize(new MemoryStream(bytes));
            HtmlPart = LoadPart(archive, new HtmlPart(), HtmlFile, HtmlFieldsFile);
            RtfPart = LoadPart(archive, new RtfPart(), RtfFile, RtfFieldsFile);
            PlainTextPart = LoadPart(archive, new PlainTextPart(), TextFile, TextFieldsFile);
            Dirty = false;
        }

        /// <summary>
        /// A part from its fragments, or from its markup alone when the package has no fragments
        /// (a package written by the template editor); null when the package has neither.
        /// </summary>
        private T LoadPart<T>(ZipArchive archive, T part, string markupFile, string fieldsFile) where T : FormatPartBase
        {
            byte[] fields = ReadBytes(archive, VersionFile(archive, fieldsFile));
            if (fields != null && fields.Length > 0)
            {
                // The serializer reads a text of only white space (a line break between two fields, a prefix of one space)
                // as nothing, a CDATA section whole: such a text, the last of its element and told from the indentation of
                // the element's end tag by the indentation before its start tag, is read as CDATA.
                XmlDocument document = new XmlDocument { PreserveWhitespace = true };
                document.Load(new MemoryStream(fields));
                XmlNodeList lasts = document.SelectNodes("/*//*/node()[last()]");
                for (int i = 0; i < lasts.Count; i++)
                {
                    XmlNode indentation = lasts[i].ParentNode.PreviousSibling;
                    if (lasts[i] is XmlWhitespace && (indentation == null || lasts[i].Value != indentation.Value))
                        lasts[i].ParentNode.ReplaceChild(document.CreateCDataSection(lasts[i].Value), lasts[i]);
                }
                FragmentCollection<ReplaceableFragment> fragments = (FragmentCollection<ReplaceableFragment>)Serializer.Deserialize(new XmlNodeReader(document));
                foreach (ReplaceableFragment fragment in fragments)
                {
                    part.AddFragment(fragment);
                    fragment.PostXmlSerialize();
                }
                return part;
            }
            byte[] markup = ReadBytes(archive, VersionFile(archive, markupFile));
            if (markup == null)
                return null;
            part.SetMarkup(Encoding.UTF8.GetString(markup), ImprintType);
            return part;
        }

        /// <summary>The version folder's file: the folder the root manifest names, else the newest.</summary>
        private string VersionFile(ZipArchive archive, string file)
        {
            int version = _containerManifest != null && _containerManifest.CurrentVersion > 0 ? _containerManifest.CurrentVersion : 0;
            string folder;
            if (version > 0)
                folder = VersionController.CreateVersionFolderName(version);
            else
            {
                using (VersionController controller = new VersionController(archive))
                    folder = controller.GetDraftVersionFolder();
            }
            return Path.Combine(folder, file);
        }

        private static byte[] ReadBytes(ZipArchive archive, string file)
        {
            if (!TemplateReader.FileExists(archive, file))
                return null;
            using (Stream stream = TemplateReader.OpenArchiveReadStream(archive, file))
            {
                MemoryStream bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        #endregion

        #region Writing

        /// <summary>Writes the template into the package its moniker names.</summary>
        public void Serialize(bool updateIcon)
        {
            ItemMoniker moniker = Moniker;
            if (moniker == null || string.IsNullOrEmpty(moniker.Location))
                throw new InvalidOperationException(string.Format("The template {0} has no place to be saved in", DisplayName));
            Save(moniker.Location);
            Dirty = false;
        }

        public void Export(string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            Save(fileName);
        }

        /// <summary>Reads an exported package into this template.</summary>
        public void Import(string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            Load(fileName);
        }

        private void Save(string fileName)
        {
            // An edited part is the template now: the compiled class the manifest names was made from the parts as
            // they were, so the parts are compiled from here on.
            if (IsEdited)
            {
                TemplateManifest.CompiledTypeName = null;
                ResetCompiledType();
            }
            if (_containerManifest == null)
                _containerManifest = new ContainerManifest { DisplayName = DisplayName, CurrentVersion = 1 };
            if (_containerManifest.CurrentVersion <= 0)
                _containerManifest.CurrentVersion = 1;
            if (string.IsNullOrEmpty(TemplateManifest.DisplayName))
                TemplateManifest.DisplayName = Name;
            TemplateManifest.DateModified = DateTime.UtcNow;

            ZipArchive archive = new ZipArchive(new DiskFile(fileName));
            string folder = VersionController.CreateVersionFolderName(_containerManifest.CurrentVersion);
            if (!archive.GetFolder(folder).Exists)
                archive.CreateFolder(folder);

            MemoryStream bytes = new MemoryStream();
            new XmlSerializer(typeof(ContainerManifest)).Serialize(bytes, _containerManifest);
            TemplateReader.WriteArchiveBytes(archive, TemplateReader.CreateNewFile(archive, ContainerManifestFile), bytes.ToArray());

            bytes = new MemoryStream();
            StreamWriter manifest = new StreamWriter(bytes);
            TemplateManifest.Serialize(manifest);
            manifest.Flush();
            WriteVersionFile(archive, folder, TemplateManifestFile, bytes.ToArray());

            bytes = new MemoryStream();
            new XmlSerializer(typeof(CodeBehind)).Serialize(bytes, CodeBehind);
            WriteVersionFile(archive, folder, CodeBehindFile, bytes.ToArray());

            SavePart(archive, folder, HtmlPart, HtmlFile, HtmlFieldsFile);
            SavePart(archive, folder, RtfPart, RtfFile, RtfFieldsFile);
            SavePart(archive, folder, PlainTextPart, TextFile, TextFieldsFile);
        }

        /// <summary>The part's markup (as the designer shows it) and its fragments.</summary>
        private void SavePart(ZipArchive archive, string folder, FormatPartBase part, string markupFile, string fieldsFile)
        {
            if (part == null)
                return;
            WriteVersionFile(archive, folder, markupFile, Encoding.UTF8.GetBytes(part.ToString()));
            MemoryStream fields = new MemoryStream();
            Serializer.Serialize(fields, part.Fragments);
            WriteVersionFile(archive, folder, fieldsFile, fields.ToArray());
        }

        private static void WriteVersionFile(ZipArchive archive, string folder, string file, byte[] bytes)
        {
            TemplateReader.WriteArchiveBytes(archive, TemplateReader.CreateNewVersionedFile(archive, folder, file), bytes);
        }

        #endregion
    }
}
