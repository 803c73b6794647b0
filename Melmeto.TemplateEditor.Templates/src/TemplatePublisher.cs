/*
 * Keeps a shared XML action log in the template share root that records category and template
 * changes, and moves template zip archives onto the share and between their versions. Every log
 * change goes through AddNewAction: make sure the log exists, clear the in-memory list, reload it
 * from the file, append one entry, then rewrite the whole file with a fresh lastUpdate stamp.
 * Because UpdateTemplateConfig writes exactly what the list holds, the list must be reloaded
 * before each write. Template entries are only logged for templates whose archive already has a
 * published version. The version methods each open a VersionController over the archive file and
 * dispose it before returning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace Melmeto.TemplateEditor.Templates
{
    public class TemplatePublisher
    {
        /// <summary>
        /// Log file name, joined to TemplatePath for every load, save and existence check.
        /// </summary>
        private const string TemplateEditorConfigFile = "TemplateEditorActions.config";

        /// <summary>
        /// In-memory copy of the log's entries; it is cleared and refilled from the file before
        /// each change, so nothing kept here survives from one call to the next.
        /// </summary>
        readonly List<TemplateConfigAction> _templateActions = new List<TemplateConfigAction>();

        /// <summary>
        /// Stores the share root only; no file or directory is touched until a method runs.
        /// </summary>
        public TemplatePublisher(string templatePath)
        {
            TemplatePath = templatePath;
        }

        /// <summary>
        /// The root share directory for templates
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Adds a new template category to the template editor config file
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool AddCategory(string category)
        {
            // Logged through AddNewAction, which returns false without writing when the share
            // directory is missing.
            return AddNewAction(new TemplateConfigAction {Action = "Category.Add", Category = category});
        }

        /// <summary>
        /// Copies the archive, then sets the display name, category and local flag on a
        /// ServerTemplateReader opened on the copy. Returns null when the source is missing. The
        /// copy is neither logged nor published.
        /// </summary>
        public TemplateReader CloneTemplate(string sourceFileLocation, string destFileLocation, string destName, string destCategory, bool isLocal)
        {
            if(!File.Exists(sourceFileLocation))
            {
                return null;
            }

            // With overwrite set to false, File.Copy throws if destFileLocation already exists, so
            // a clone never replaces an existing file.
            File.Copy(sourceFileLocation, destFileLocation, false);
            
            var reader = new ServerTemplateReader(destFileLocation)
                             {
                                 Details =
                                     {
                                         DisplayName = destName,
                                         Category = destCategory,
                                         Local = isLocal
                                     }
                             };
            // SaveDetails must come before Refresh, because Refresh reopens the archive and
            // replaces Details with whatever manifest it finds there.
            reader.SaveDetails();
            reader.Refresh();
            return reader;
        }

        /// <summary>
        /// Deletes the specified template file and updates the template editor config file
        /// </summary>
        /// <param name="templateLocation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool Delete(string templateLocation, bool isLocal, TemplateReader reader)
        {
            // Returns false without deleting anything when the share root, the path or the file is
            // missing.
            if(!UncHelpers.ShareExists(TemplatePath))
            {
                return false;
            }

            if (string.IsNullOrEmpty(templateLocation))
            {
                return false;
            }

            if (!File.Exists(templateLocation))
            {
                return false;
            }

            // Local templates are never logged. For server templates, DeleteTemplate checks
            // reader.IsPublished, which opens the archive at reader.Path, so logging has to happen
            // before the file is removed.
            if (reader != null && !isLocal)
            {
                DeleteTemplate(reader, reader.Details.Category, reader.Details.DisplayName, reader.ID);
            }

            // The file is removed whatever DeleteTemplate returned; only an exception from the
            // logging step stops the delete.
            File.Delete(templateLocation);
            return true;
        }

        /// <summary>
        /// Deletes a category from the template editor config file
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool DeleteCategory(string category)
        {
            // Only the log entry is written; no template files are touched.
            return AddNewAction(new TemplateConfigAction {Action = "Category.Delete", Category = category});
        }

        /// <summary>
        /// updates the modified date in the template editor config file
        /// </summary>
        public bool MarkAsPublished()
        {
            // Returns false without touching the log when the share root is missing.
            if(!UncHelpers.ShareExists(TemplatePath))
            {
                return false;
            }

            // Reloads the log from the file and rewrites it with a new lastUpdate time.
            _templateActions.Clear();
            // When the log is missing or won't parse, the list stays empty, so the rewrite leaves
            // a log holding only the new timestamp.
            LoadTemplateConfig();
            UpdateTemplateConfig();
            return true;
        }

        /// <summary>
        /// Records the old category and name in Category and Name, and the target in NewCategory.
        /// Unpublished templates are skipped and still report true.
        /// </summary>
        public bool MoveTemplate(TemplateReader reader, string category, string name, Guid id, string newCategory)
        {
            if(!reader.IsPublished)
            {
                return true;
            }

            return AddNewAction(new TemplateConfigAction {Action = "Template.Move", Category = category, ID = id, Name = name, NewCategory = newCategory });
        }
        
        /// <summary>
        /// Copies the template from the local project area to the template share
        /// </summary>
        /// <param name="templateLocation"></param>
        /// <param name="isLocal"></param>
        /// <returns></returns>
        public bool Publish(string templateLocation, bool isLocal, TemplateReader reader = null)
        {
            // Returns false without changes when the share root, the path or the file is missing.
            if (!UncHelpers.ShareExists(TemplatePath))
            {
                return false;
            }

            if (string.IsNullOrEmpty(templateLocation))
            {
                return false;
            }

            if (!File.Exists(templateLocation))
            {
                return false;
            }

            // Both stay null if a local path gives no file name; the later null checks cover that
            // case.
            Compression.Zip.ZipArchive archive = null;
            VersionController controller = null;

            // A local template is copied onto the share under a fresh name. A server template
            // already lives on the share and has PublishLatestVersion run on its own archive.
            if (isLocal)
            {
                var destFilename = Path.GetFileName(templateLocation);
                if (destFilename != null)
                {
                    // The name is a new GUID plus ".zip", so TemplateReader.Open takes that GUID
                    // as the ID when the copy is opened.
                    var destination = Path.Combine(TemplatePath, GetNewFileName());
                    File.Copy(templateLocation, destination, true);
                    archive = new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(destination));
                    controller = new VersionController(archive);
                }
            }
            else
            {
                archive = new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation));
                controller = new VersionController(archive);
                controller.PublishLatestVersion();                         
            }

            try
            {
                // A Template.Add entry is written only when a reader was given and the controller
                // reports a published version. IsDraft is cleared first so the reader shows the
                // published state.
                if (archive != null && reader != null && controller.HasPublishedVersion())
                {
                    reader.IsDraft = false;
                    AddTemplate(reader, reader.Details.Category, reader.Details.DisplayName, reader.ID);
                }
            }
            finally
            {
                // The controller is disposed in the finally block even if logging throws.
                if (controller != null)
                {
                    controller.Dispose();
                }
            }

            // The log is rewritten with a newer lastUpdate even when no entry was added, for
            // example a local publish without a reader.
            MarkAsPublished();
            return true;
        }

        /// <summary>
        /// Like the version helpers below it, this opens the archive, returns the controller's
        /// result and disposes the controller; none of them check the share or write the log.
        /// </summary>
        public bool RemovePublishedVersion(string templateLocation)
        {
            using (var controller = new VersionController(new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation))))
            {
                return controller.RemovePublishedVersions(false);
            }
        }

        public bool RemoveUnPublishedVersions(string templateLocation)
        {
            using (var controller = new VersionController(new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation))))
            {
                return controller.RemoveUnpublishedVersions();
            }
        }

        public bool CopyVersion(string templateLocation, int sourceVersion, int destVersion)
        {
            using (var controller = new VersionController(new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation))))
            {
                return controller.CopyVersion(sourceVersion, destVersion);
            }
        }

        /// <summary>
        /// draftCount is passed on unchanged to TrimVersionFolders and defaults to 10.
        /// </summary>
        public bool TrimDraftVersions(string templateLocation, int draftCount = 10)
        {
            using (var controller = new VersionController(new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation))))
            {
                return controller.TrimVersionFolders(draftCount);
            }
        }

        public bool TrimDraftFoldersExcluding(string templateLocation, int version)
        {
            using (var controller = new VersionController(new Compression.Zip.ZipArchive(new Compression.FileSystem.DiskFile(templateLocation))))
            {
                return controller.TrimVersionFolderExcluding(version);
            }
        }

        public bool RenameCategory(string oldCategory, string newCategory)
        {
            // The old name goes in Category and the new one in NewCategory, the same fields a
            // template move uses.
            return AddNewAction(new TemplateConfigAction {Action = "Category.Rename", Category = oldCategory, NewCategory = newCategory});
        }

        public bool RenameTemplate(TemplateReader reader, string category, string name, string newName, Guid id)
        {
            // Unpublished templates are not logged and the call still reports success.
            if(!reader.IsPublished)
            {
                return true;
            }

            return AddNewAction(new TemplateConfigAction { Action = "Template.Rename", Category = category, ID = id, Name = name, NewName = newName});
        }

        bool AddNewAction(TemplateConfigAction configAction)
        {
            // The log is created empty first if missing. If it does not parse, the load step
            // deletes the broken file and the log is rebuilt empty, so earlier actions are dropped
            // rather than failing the call; a log still locked after the retries throws.
            if(!TemplateConfigExists())
            {
                CreateNewTemplateConfig();
            }

            // Reloading before appending keeps entries written to the file since the last call,
            // including those from other instances.
            _templateActions.Clear();

            if(!LoadTemplateConfig())
            {
                CreateNewTemplateConfig();
            }
            

            // The entry is added before the share check, so a missing share drops it unwritten;
            // the next call clears the list anyway.
            _templateActions.Add(configAction);
            if (!UncHelpers.ShareExists(TemplatePath))
            {
                return false;
            }

            // Rewrites the whole file; it throws if TryOpen cannot get exclusive write access
            // after its retries.
            UpdateTemplateConfig();
            return true;
        }

        public bool AddTemplate(TemplateReader reader, string category, string name, Guid id)
        {
            // Like the move, rename and delete entries, Template.Add is logged only for templates
            // with a published version.
            if(!reader.IsPublished)
            {
                return true;
            }

            return AddNewAction(new TemplateConfigAction { Action = "Template.Add", Category = category, ID = id, Name = name});
        }

        /// <summary>
        /// Replaces any existing log with an empty one that has only the lastUpdate attribute;
        /// returns false when the share root is missing.
        /// </summary>
        bool CreateNewTemplateConfig()
        {
            if (!UncHelpers.ShareExists(TemplatePath))
            {
                return false;
            }

            // Clearing is required because UpdateTemplateConfig writes whatever the list holds.
            _templateActions.Clear();

            UpdateTemplateConfig();
            return true;
        }

        bool DeleteTemplate(TemplateReader reader, string category, string name, Guid id)
        {
            if(!reader.IsPublished)
            {
                return true;
            }

            return AddNewAction(new TemplateConfigAction {Action = "Template.Delete", Category = category, ID = id, Name = name});
        }

        /// <summary>
        /// Guid.ToString uses the hyphenated 36-character form, which ExtractOrCreateGuid in
        /// TemplateReader parses back into the same GUID.
        /// </summary>
        string GetNewFileName()
        {
            return Guid.NewGuid().ToString() + ".zip";
        }

        /// <summary>
        /// Only appends to the list, so callers clear it first. Returns false when the file is
        /// missing or fails to parse.
        /// </summary>
        bool LoadTemplateConfig()
        {
            string path = Path.Combine(TemplatePath, TemplateEditorConfigFile);

            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                var xml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xml.XmlResolver = null;
                using (var fileStream = TryOpen(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    xml.Load(fileStream);
                }

                // Indexing by name returns the first child element called TemplateEditor; a file
                // with a different root gives no entries but still counts as loaded.
                var templateEditorNode = xml["TemplateEditor"];
                if (templateEditorNode != null)
                {
                    for (int nodeIndex = 0; nodeIndex < templateEditorNode.ChildNodes.Count; nodeIndex++)
                    {
                        if (templateEditorNode.ChildNodes[nodeIndex].Name == "TemplateAction")
                        {
                            var templateAction = new TemplateConfigAction();
                            // A missing child element leaves that property unset. The NewName and
                            // NewCategory elements, which UpdateTemplateConfig always writes, come
                            // back as empty strings rather than null.
                            XmlNode node = templateEditorNode.ChildNodes[nodeIndex]["Action"];

                            if (node != null)
                            {
                                templateAction.Action = node.InnerText;
                            }

                            node = templateEditorNode.ChildNodes[nodeIndex]["ID"];
                            if (node != null)
                            {
                                // A malformed or empty ID throws FormatException, which goes to
                                // the general catch below and causes the whole log file to be
                                // deleted.
                                templateAction.ID = new Guid(node.InnerText);
                            }

                            node = templateEditorNode.ChildNodes[nodeIndex]["Name"];
                            if (node != null)
                            {
                                templateAction.Name = node.InnerText;
                            }

                            node = templateEditorNode.ChildNodes[nodeIndex]["Category"];
                            if (node != null)
                            {
                                templateAction.Category = node.InnerText;
                            }

                            //Optional in case of rename
                            node = templateEditorNode.ChildNodes[nodeIndex]["NewName"];
                            if (node != null)
                            {
                                templateAction.NewName = node.InnerText;
                            }

                            //Optional in case of rename
                            node = templateEditorNode.ChildNodes[nodeIndex]["NewCategory"];
                            if (node != null)
                            {
                                templateAction.NewCategory = node.InnerText;
                            }

                            _templateActions.Add(templateAction);
                        }
                    }
                }
            }
            catch (IOException)
            {
                // I/O errors, including a file still locked after TryOpen's retries, are rethrown
                // so that a busy log is not treated as corrupt and deleted.
                throw;
            }
            catch
            {
                // rather than have a weird error trying to load the config file simply
                // try to delete the config file and then return false.
                TryDeleteFile(path);
                // Entries added before the failure are discarded, so a false result always comes
                // with an empty list.
                _templateActions.Clear();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any error is swallowed and reported as false. LoadTemplateConfig ignores the result; a
        /// log that could not be deleted is truncated by the next rewrite.
        /// </summary>
        private static bool TryDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        bool TemplateConfigExists()
        {
            // Also false when the share root itself is missing.
            return File.Exists(Path.Combine(TemplatePath, TemplateEditorConfigFile));
        }

        /// <summary>
        /// Builds a new document from the list and replaces the file. Each entry gets all six child
        /// elements, and a null NewName or NewCategory is written as empty.
        /// </summary>
        void UpdateTemplateConfig()
        {
            string templateEditorConfigFile = Path.Combine(TemplatePath, TemplateEditorConfigFile);
            var config = new XmlDocument();

            XmlNode templateEditorNode = config.CreateElement("TemplateEditor");

            var lastUpdate = config.CreateAttribute("lastUpdate");
            // The invariant culture's general pattern (MM/dd/yyyy HH:mm:ss) keeps the stamp's text
            // the same on every machine locale.
            lastUpdate.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            if (templateEditorNode.Attributes != null)
            {
                templateEditorNode.Attributes.Append(lastUpdate);
            }

            foreach (TemplateConfigAction action in _templateActions)
            {
                XmlNode templateAction = config.CreateElement("TemplateAction");

                XmlNode detail = config.CreateElement("Action");
                detail.InnerText = action.Action;
                templateAction.AppendChild(detail);

                detail = config.CreateElement("ID");
                detail.InnerText = action.ID.ToString();
                templateAction.AppendChild(detail);

                detail = config.CreateElement("Name");
                detail.InnerText = action.Name;
                templateAction.AppendChild(detail);

                detail = config.CreateElement("Category");
                detail.InnerText = action.Category;
                templateAction.AppendChild(detail);

                detail = config.CreateElement("NewName");
                detail.InnerText = action.NewName ?? string.Empty;
                templateAction.AppendChild(detail);

                detail = config.CreateElement("NewCategory");
                detail.InnerText = action.NewCategory ?? string.Empty;
                templateAction.AppendChild(detail);

                templateEditorNode.AppendChild(templateAction);
            }

            config.AppendChild(templateEditorNode);

            // FileMode.Create truncates the log, so the file holds only what is in the list now.
            // FileShare.None stops other readers or writers while the log is being replaced.
            using (var fileStream = TryOpen(templateEditorConfigFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                config.Save(fileStream);
            }
        }

        /// <summary>
        /// Makes up to six attempts, the first try plus five retries, sleeping 500 ms between them,
        /// so the calling thread waits about 2.5 seconds in total before the last exception is
        /// rethrown. Every exception type is retried.
        /// </summary>
        private static FileStream TryOpen(string filePath, FileMode mode, FileAccess access, FileShare share)
        {
            const int maxRetries = 5;
            var retries = maxRetries;
            while (true)
            {
                try
                {
                    return new FileStream(filePath, mode, access, share);
                }
                catch (Exception)
                {
                    if (retries == 0)
                    {
                        throw;
                    }
                    retries--;
                    Thread.Sleep(500);
                }
            }
        }
    }
}
