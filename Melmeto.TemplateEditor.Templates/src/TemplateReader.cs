/*
 * Loads a template archive from disk. It picks the draft or the published version folder and reads
 * that folder's HTML, RTF and plain-text markup, their field data, the preview image and the
 * Template.xml details into properties. Open does this work, either directly, through the path
 * constructor or through Refresh. It must run before the version members are used, because they
 * rely on Path. Each version question (current, live, next draft, history) opens a fresh
 * VersionController over the file at Path and disposes it, so every read reflects the file rather
 * than the state at Open. Static helpers create, read and write entries inside an archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Melmeto.Compression.FileSystem;
using ZipArchive = Melmeto.Compression.Zip.ZipArchive;
using Melmeto.Diagnostics;
using System.Drawing;

namespace Melmeto.TemplateEditor.Templates
{
    public partial class TemplateReader
    {
        /// <summary>
        /// Entry names inside each version folder; VersionedFilename joins each name to the folder
        /// chosen by Open.
        /// </summary>
        protected const string HtmlFieldsPath = "HtmlFields.xml";
        protected const string HtmlFilePath = "Html.htm";
        protected const string ManifestFilePath = "manifest.xml";
        protected const string PreviewFilePath = "Preview.jpg";
        protected const string RtfFieldsPath = "RtfFields.xml";
        protected const string RtfFilePath = "Rtf.rtf";
        protected const string TemplateManifestFilePath = "Template.xml";
        protected const string TextFieldsPath = "TextFields.xml";
        protected const string TextFilePath = "Text.txt";
        /// <summary>
        /// Left unset until loaded or assigned; the Details getter creates it on demand.
        /// </summary>
        TemplateDetails _details;
        /// <summary>
        /// Null until set or first read; Open fills it from the file name.
        /// </summary>
        Guid? _id;
        List<TemplateConfigPolicy> _policies = new List<TemplateConfigPolicy>();

        public TemplateReader()
        {
        }

        public TemplateReader(string templatePath)
        {
            Open(templatePath);
        }

        /// <summary>
        /// Never returns null: the first read creates empty details when none were loaded or
        /// assigned.
        /// </summary>
        public TemplateDetails Details
        {
            get { return _details ?? (_details = new TemplateDetails()); }
            set { _details = value; }
        }

        public string HtmlMarkup { get; set; }

        /// <summary>
        /// Reading it before Open or a set produces a random GUID, which then stays fixed for this
        /// instance.
        /// </summary>
        public Guid ID
        {
            get
            {
                if (_id == null)
                {
                    _id = Guid.NewGuid();
                }

                return _id.Value;
            }
            set { _id = value; }
        }

        public bool IsAttachedToPolicy { get { return Policies.Count > 0; } }

        public bool IsDraft { get; set; }

        /// <summary>
        /// Opens the archive at Path on every read, so the answer reflects the file as it is now.
        /// </summary>
        public bool IsPublished
        {
            get
            {
                using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
                {
                    return controller.HasPublishedVersion();
                }
            }
        }

        /// <summary>
        /// Open sets HtmlMarkup to null on any failure, and it stays empty when the chosen version
        /// has no Html.htm, so both cases count as invalid.
        /// </summary>
        public bool IsValid { get { return !string.IsNullOrEmpty(HtmlMarkup); } }

        /// <summary>
        /// Follows IsDraft, which is set by Open, MarkAsEdited and InitializeVersionHistory: the
        /// draft number while editing, otherwise the published number.
        /// </summary>
        public int CurrentVersion
        {
            get
            {
                using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
                {
                    return IsDraft ? controller.GetDraftVersion() : controller.GetPublishedVersion();
                }
            }
        }

        protected string CurrentVersionFolder { get { return VersionController.CreateVersionFolderName(CurrentVersion); } }

        public bool NewerLiveVersion { get; set; }

        /// <summary>
        /// One past the controller's current draft number (draft 3 gives 4); nothing is written to
        /// the archive.
        /// </summary>
        public int NextDraftVersion
        {
            get
            {
                using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
                {
                    return 1 + controller.GetDraftVersion();
                }
            }
        }

        public int LiveVersion
        {
            get
            {
                using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
                {
                    return controller.GetPublishedVersion();
                }
            }
        }

        public string Path { get; set; }
        public bool PathValid { get { return File.Exists(Path); } }
        /// <summary>
        /// The file's UTC write time, captured by Open.
        /// </summary>
        public DateTime LastModified { get; private set; }

        public List<TemplateConfigPolicy> Policies
        {
            get { return _policies; }
            set { _policies = value; }
        }

        public Image Preview { get; set; }

        public bool PreviewExists { get; set; }
        /// <summary>
        /// Reads from the folder CurrentVersion points at, which can differ from the folder Open
        /// read if IsDraft has changed since.
        /// </summary>
        public void LoadPreview()
        {
            Preview = LoadPreview(Path);
        }

        public string RtfMarkup { get; set; }
        public string TextMarkup { get; set; }
        protected byte[] HtmlFieldsRaw { get; set; }
        protected byte[] PlainTextFieldsRaw { get; set; }
        protected byte[] RtfFieldsRaw { get; set; }

        /// <summary>
        /// Creates the entry only when it is absent and returns the name either way, so repeated
        /// calls leave an existing entry as it is.
        /// </summary>
        public static string CreateNewFile(ZipArchive archive, string filename)
        {
            if (!FileExists(archive, filename))
            {
                archive.CreateFile(filename, false);
            }

            return filename;
        }
        
        public static string CreateNewVersionedFile(ZipArchive archive, string version, string filename)
        {
            // For example, folder F and Text.txt give F joined to Text.txt by Path.Combine.
            string versionFile = VersionedFilename(version, filename);

            if (!FileExists(archive, versionFile))
            {
                archive.CreateFile(versionFile, false);
            }

            return versionFile;
        }

        public static bool FileExists(ZipArchive archive, string filename)
        {
            return archive.GetFile(filename).Exists;
        }

        public static Stream OpenArchiveReadStream(ZipArchive archive, string filename)
        {
            return RetryOnException<Exception>(() => archive.GetFile(filename).OpenRead());
        }

        public static Stream OpenArchiveWriteStream(ZipArchive archive, string filename)
        {
            return RetryOnException<Exception>(() => archive.GetFile(filename).OpenWrite(true));
        }

        /// <summary>
        /// The stream is closed before EndUpdate runs, so the written bytes are complete when the
        /// update ends.
        /// </summary>
        public static void WriteArchiveBytes(ZipArchive archive, string filename, byte[] theData)
        {
            archive.BeginUpdate();
            using (Stream st = OpenArchiveWriteStream(archive, filename))
            {
                st.Write(theData, 0, theData.Length);
            }
            archive.EndUpdate();
        }

        /// <summary>
        /// Both Close and Dispose have empty bodies.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        public Stack<VersionHistory> GetVersionHistory()
        {
            using(var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
            {
                return controller.GetVersionHistory();
            }
        }

        public DateTime VersionHistoryCreationDate
        {
            get
            {
                using(var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
                {
                    return controller.VersionHistoryCreationDate;
                }
            }
        }

        /// <summary>
        /// Acts only on an archive with no history. It seeds the first version from the published
        /// content, stamped with Details.DateModified, and then treats this reader as showing the
        /// published version.
        /// </summary>
        public void InitializeVersionHistory()
        {
            using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
            {
                if (controller.GetVersionHistory().Count != 0)
                {
                    return; //Already has version history
                }

                controller.CreateFirstVersionFromPublished(Details.DateModified);
                IsDraft = false;
            }
        }

        public void MarkAsEdited()
        {
            // IsDraft is set before the archive is touched, so CurrentVersion reports the draft
            // number from here on.
            IsDraft = true;
            using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
            {
                controller.VersionEdited();
            }
        }

        /// <summary>
        /// Decides which folder Open reads. It returns true when there is no published manifest,
        /// when the draft manifest's DateModified is later than the published one, or when the
        /// draft is not newer but the top history entry is PublishedFromExternal. For example, a
        /// draft at 10:05 against a published version at 10:00 gives true; equal times give false
        /// unless that history case applies.
        /// </summary>
        bool HasDraft(ZipArchive archive)
        {
            using (var controller = new VersionController(new ZipArchive(new DiskFile(Path))))
            {
                // Reset on each call so the flag set by an earlier Open does not carry over.
                NewerLiveVersion = false;
                
                string publishedManifest = VersionedFilename(controller.GetPublishedVersionFolder(), TemplateManifestFilePath);
                string draftManifest = VersionedFilename(controller.GetDraftVersionFolder(), TemplateManifestFilePath);

                if (!FileExists(archive, publishedManifest))
                {
                    return true; // if no published version then by default it is a draft
                }

                var published = ReadTemplateDetails(archive, publishedManifest);
                var draft = ReadTemplateDetails(archive, draftManifest);
                if (draft.DateModified <= published.DateModified)
                {
                    Stack<VersionHistory> history = GetVersionHistory();
                    if (history != null && history.Count > 0)
                    {
                        if (history.Peek().Action == VersionHistory.ChangeType.PublishedFromExternal)
                        {
                            // Reading the draft here while flagging that the live copy was
                            // replaced outside the editor.
                            NewerLiveVersion = true;
                            return true;
                        }
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Any exception during loading leaves HtmlMarkup null, which makes IsValid false.
        /// Properties assigned before the failure keep their new values.
        /// </summary>
        public void Open(string templatePath, bool loadPreview = false)
        {
            try
            {
                //Record some static details
                var fileInfo = new FileInfo(templatePath);
                LastModified = fileInfo.LastWriteTimeUtc;
                Path = templatePath;

                // By default the file name of the template is the unique identifier of the template
                if (templatePath != null)
                {
                    // A file name that is a GUID, as Publish produces, becomes the ID; any other
                    // name gets a new random ID each time the file is opened.
                    ID = ExtractOrCreateGuid(System.IO.Path.GetFileNameWithoutExtension(templatePath));
                }
                
                // Initialize this classes fields
                InitializeFields();

                // Open the archive
                var archive = new ZipArchive(new DiskFile(templatePath));

                // Get the version details
                using (var controller = new VersionController(archive))
                {
                    //Choose which version to read from...
                    string sourceVersion;
                    
                    if (HasDraft(archive))
                    {
                        sourceVersion = controller.GetDraftVersionFolder();
                        IsDraft = true;
                    }
                    else
                    {
                        sourceVersion = controller.GetPublishedVersionFolder();
                        IsDraft = false;
                    }
                    
                    //Read some info from current version template
                    string versionFile = VersionedFilename(sourceVersion, HtmlFilePath);
                    // A missing Html.htm leaves the empty string set by InitializeFields. The RTF
                    // and text parts below fall back to empty values explicitly, because
                    // InitializeFields does not reset them.
                    if (FileExists(archive, versionFile))
                    {
                        HtmlMarkup = Encoding.UTF8.GetString(OpenArchiveBytes(archive, versionFile));
                    }

                    versionFile = VersionedFilename(sourceVersion, HtmlFieldsPath);
                    if (FileExists(archive, versionFile))
                    {
                        HtmlFieldsRaw = OpenArchiveBytes(archive, versionFile);
                    }

                    versionFile = VersionedFilename(sourceVersion, RtfFilePath);
                    RtfMarkup = FileExists(archive, versionFile) ? Encoding.UTF8.GetString(OpenArchiveBytes(archive, versionFile)) : string.Empty;

                    versionFile = VersionedFilename(sourceVersion, RtfFieldsPath);
                    RtfFieldsRaw = FileExists(archive, versionFile) ? OpenArchiveBytes(archive, versionFile) : new byte[0];
                   
                    versionFile = VersionedFilename(sourceVersion, TextFilePath);
                    TextMarkup = FileExists(archive, versionFile) ? Encoding.UTF8.GetString(OpenArchiveBytes(archive, versionFile)) : string.Empty;

                    versionFile = VersionedFilename(sourceVersion, TextFieldsPath);
                    PlainTextFieldsRaw = FileExists(archive, versionFile) ? OpenArchiveBytes(archive, versionFile) : new byte[0];

                    // Cleared so that an image from an earlier Open does not remain when
                    // loadPreview is false.
                    Preview = null;

                    versionFile = VersionedFilename(sourceVersion, PreviewFilePath);
                    if (loadPreview)
                    {
                        Preview = LoadPreviewImage(archive, versionFile);
                    }

                    // Set whether or not the image was decoded, so callers can tell a preview is
                    // available without loading it.
                    PreviewExists = FileExists(archive, versionFile);

                    // Read saved template details
                    versionFile = VersionedFilename(sourceVersion, TemplateManifestFilePath);
                    
                    // Without a manifest, the earlier Details, or empty ones created on demand,
                    // remain.
                    if (FileExists(archive, versionFile))
                    {
                        Details = ReadTemplateDetails(archive, versionFile);
                    }
                }
            }
            catch (Exception)
            {
                HtmlMarkup = null;
            }
        }

        public void Refresh()
        {
            // Reopens the same file with the preview loaded, replacing every loaded property.
            Open(Path, true);
        }

        private Image LoadPreviewImage(ZipArchive archive, string versionFile)
        {
            // The MemoryStream is not disposed because an Image created from a stream needs that
            // stream for as long as the image is used.
            return FileExists(archive, versionFile) ? Image.FromStream(new MemoryStream(OpenArchiveBytes(archive, versionFile))) : null;
        }
        
        protected static string VersionedFilename(string version, string file)
        {
            // Path.Combine inserts the platform separator, so on Windows folder F and Rtf.rtf give
            // F\Rtf.rtf.
            return System.IO.Path.Combine(version, file);
        }

        /// <summary>
        /// Resets only the HTML markup, the preview and the HTML field data; Open fills the other
        /// parts explicitly.
        /// </summary>
        protected void InitializeFields()
        {
            HtmlMarkup = string.Empty;
            Preview = null;
            HtmlFieldsRaw = new byte[0];
        }

        private Guid ExtractOrCreateGuid(string fileName)
        {
            try
            {
                // The Guid constructor accepts several textual formats; any other name throws
                // FormatException and gets a new random GUID.
                return new Guid(fileName);
            }
            catch (FormatException)
            {
                return Guid.NewGuid();
            }
        }

        private long GetArchiveFileSize(ZipArchive archive, string filename)
        {
            return archive.GetFile(filename).Size;
        }

        private Image LoadPreview(string templatePath)
        {
            if (!File.Exists(templatePath))
            {
                return null;
            }

            // Open the archive
            var archive = new ZipArchive(new DiskFile(templatePath));

            string versionFile = VersionedFilename(CurrentVersionFolder, PreviewFilePath);

            return LoadPreviewImage(archive, versionFile);
        }

        /// <summary>
        /// Sizes the buffer from the entry's reported size and reads until the buffer is full or
        /// the stream ends. For a 10-byte entry read as 6 and then 4 bytes, the loop stops at
        /// offset 10; if the stream ends early, the unread tail stays zero.
        /// </summary>
        protected byte[] OpenArchiveBytes(ZipArchive archive, string filename)
        {
            using (Stream stream = OpenArchiveReadStream(archive, filename))
            {
                int fileSize = (int) GetArchiveFileSize(archive, filename);
                var buffer = new byte[fileSize];
                int offset = 0;
                int read;
                while (offset < fileSize && (read = stream.Read(buffer, offset, fileSize - offset)) > 0)
                {
                    offset += read;
                }
                return buffer;
            }
        }

        /// <summary>
        /// Unknown elements are ignored and a non-numeric Product is skipped. A malformed
        /// DateModified or Local throws out of this method; DateModified is parsed with the current
        /// culture.
        /// </summary>
        protected TemplateDetails ReadTemplateDetails(ZipArchive archive, string filename)
        {
            using (var stream = OpenArchiveReadStream(archive, filename))
            {
                var xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(stream);

                if (xml.DocumentElement == null)
                {
                    return new TemplateDetails();
                }

                var templateDetails = new TemplateDetails();

                foreach (XmlNode detail in xml.DocumentElement.ChildNodes)
                {
                    if (detail.Name.Equals("DisplayName"))
                    {
                        templateDetails.DisplayName = detail.InnerText;
                    }
                    else if (detail.Name.Equals("Category"))
                    {
                        templateDetails.Category = detail.InnerText;
                    }
                    else if (detail.Name.Equals("Product"))
                    {
                        int product;
                        if (int.TryParse(detail.InnerText, out product))
                        {
                            templateDetails.Product = (Products) product;
                        }
                    }
                    else if (detail.Name.Equals("DateModified"))
                    {
                        templateDetails.DateModified = Convert.ToDateTime(detail.InnerText);
                    }
                    else if (detail.Name.Equals("Local"))
                    {
                        templateDetails.Local = Convert.ToBoolean(detail.InnerText);
                    }

                }

                return templateDetails;
            }
        }
    }
}
