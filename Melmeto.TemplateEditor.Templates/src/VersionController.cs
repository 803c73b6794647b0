using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Melmeto.Compression.Zip;
using Melmeto.Compression.FileSystem;
using Melmeto.Diagnostics;

using MelmetoResources = Melmeto.TemplateEditor.Templates.Resources.Strings;

namespace Melmeto.TemplateEditor.Templates
{
    /// <summary>
    /// Class for manipulating versions within and external to a template
    /// </summary>
    public class VersionController : IDisposable
    {
        private ZipArchive _archive;

        /// <summary>
        /// Constructs a new VersionController instance
        /// </summary>
        /// <param name="archive">Template to wrap with the controller</param>
        public VersionController(ZipArchive archive)
        {
            _archive = archive;
            _versionHistoryController = new VersionHistoryController(_archive);
        }

        /// <summary>
        /// Converts an integer value to a valid version folder name
        /// </summary>
        /// <param name="version">Version number to convert</param>
        /// <returns>Converted version name</returns>
        public static string CreateVersionFolderName(int version)
        {
            // Version numbers are zero-padded to three digits, so version 7 becomes "v007" and
            // version 1234 becomes "v1234"; parsing back strips the prefix and reads the digits,
            // so both forms round-trip.
            return String.Format("{0}{1:000}", VersionFolderPrefix, version);
        }

        /// <summary>
        /// Copies an existing version to be the latest version
        /// </summary>
        /// <param name="version">Version number to copy</param>
        /// <returns>Success/failure of request</returns>
        public bool CopyExistingVersion(int version)
        {
            int currentVersion = GetLatestVersion();
            string sourceVersion = VersionController.CreateVersionFolderName(version);
            // The restored copy always becomes the next number above the newest draft, so older
            // versions are never overwritten.
            string destinationVersion = VersionController.CreateVersionFolderName(currentVersion + 1);

            CopyVersionFolder(sourceVersion, destinationVersion);
            
            _versionHistoryController.AddNew(_archive,
                VersionHistory.Create(VersionHistory.ChangeType.Restore, currentVersion + 1,
                                      version));
            return true;
        }


        /// <summary>
        /// Creates a new draft version starting from the published template
        /// </summary>
        /// <param name="creationDate">The date the history was created</param>
        public void CreateFirstVersionFromPublished(DateTime creationDate)
        {
            int currentVersion;
            string currentVersionFolder = this.GetLatestVersionFolder(out currentVersion);
            // The live version is 1, so the first draft made from a published-only archive is
            // version 2.
            string destination = VersionController.CreateVersionFolderName(currentVersion + 1);

            if (CopyVersionFolder(currentVersionFolder, destination))
            {
                _versionHistoryController.FirstUpdate = creationDate;
                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Add, currentVersion + 1, currentVersion));
            }
        }

        /// <summary>
        /// Creates a new template version, based on the latest version
        /// </summary>
        /// <returns>Version name</returns>
        public string CreateNewVersion()
        {
            int versionNumber;
            string currentVersionFolder = this.GetLatestVersionFolder(out versionNumber);
            string destination = VersionController.CreateVersionFolderName(versionNumber + 1);

            // An empty folder name means no version folder exists, so an empty folder is made
            // instead of a copy.
            if (string.IsNullOrEmpty(currentVersionFolder))
            {
                _archive.CreateFolder(destination);

                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.New, versionNumber + 1, versionNumber));

                return destination;
            }
            
            if (CopyVersionFolder(currentVersionFolder, destination))
            {
                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Edit, versionNumber + 1, versionNumber));

                return destination;
            }

            // Null is returned only when the copy helper refuses an empty name.
            return null;
        }

        /// <summary>
        /// Clean the version controller up
        /// </summary>
        public void Dispose()
        {
            // Only the history controller is released; the archive belongs to the caller and is
            // just dropped.
            if (_versionHistoryController != null)
            {
                _versionHistoryController.Dispose();
            }

            _archive = null;
        }

        private int GetLatestVersion()
        {
            int latestVersion;
            this.GetLatestVersionFolder(out latestVersion);
            return latestVersion;
        }

        /// <summary>
        /// Gets the current published version (created on publish)
        /// </summary>
        /// <returns>Folder containing the published version</returns>
        public string GetPublishedVersionFolder()
        {
            return VersionController.CreateVersionFolderName(VersionController.LiveVersion);
        }

        /// <summary>
        /// Gets the published version (created on publish)
        /// </summary>
        /// <returns>Version number of the published version</returns>
        public int GetPublishedVersion()
        {
            return VersionController.LiveVersion;
        }

        /// <summary>
        /// Gets the current drafting version folder
        /// </summary>
        /// <returns>Draft version folder</returns>
        public string GetDraftVersionFolder()
        {
            return VersionController.CreateVersionFolderName(GetLatestVersion());
        }

        /// <summary>
        /// Gets the current drafting version number
        /// </summary>
        /// <returns>Draft version number</returns>
        public int GetDraftVersion()
        {
            return GetLatestVersion();
        }

        /// <summary>
        /// Gets version history for template
        /// </summary>
        /// <returns>Current version history</returns>
        public Stack<VersionHistory> GetVersionHistory()
        {
            return _versionHistoryController.VersionHistory;
        }

        /// <summary>
        /// The date of the first version history / the date when the original template was created
        /// </summary>
        public DateTime VersionHistoryCreationDate
        {
            get { return _versionHistoryController.FirstUpdate; }
        }

        /// <summary>
        /// Has this archive ever been published?
        /// </summary>
        public bool HasPublishedVersion()
        {
            AbstractFolder publishedVersion = this._archive.GetFolder(VersionController.CreateVersionFolderName(VersionController.LiveVersion));
            return publishedVersion != null && publishedVersion.Exists;
        }

        /// <summary>
        /// Makes the latest version the published version
        /// </summary>
        /// <returns>Success / fail</returns>
        public bool PublishLatestVersion()
        {
            string currentVersion = GetDraftVersionFolder();
            string destination = VersionController.CreateVersionFolderName(VersionController.LiveVersion);

            // When the only version is the live one, the draft and published folder names match
            // and there is nothing to copy.
            if (string.Equals(currentVersion, destination))
            {
                return true;
            }

            if (CopyVersionFolder(currentVersion, destination))
            {
                // Recorded as a move into version 1, with the draft number kept as the previous
                // version so later unpublish can find which draft was published.
                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Publish, VersionController.LiveVersion, GetLatestVersion()));
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the user's customisations to the the template resetting to the published version - this also removes the published version
        /// </summary>
        /// <param name="makeDraft">Also create new draft version? (To be used when 'resetting/deleting' published template as a draft copy must be made)</param>
        /// <returns>Success / fail</returns>
        public bool RemovePublishedVersions(bool makeDraft)
        {
            int currentVersion = GetLatestVersion();

            if (makeDraft)
            {
                // Copies the newest version one step up before the published folder is removed, so
                // a draft survives even when the newest version is the published one.
                CopyVersionFolder(VersionController.CreateVersionFolderName(currentVersion), VersionController.CreateVersionFolderName(currentVersion + 1));
            }

            if (HasPublishedVersion())
            {
                string publishedVersionFolder = VersionController.CreateVersionFolderName(VersionController.LiveVersion);
                this._archive.GetFolder(publishedVersionFolder).Delete();
                // Recreated here because Dispose may already have released the history controller.
                if (_versionHistoryController == null)
                {
                    _versionHistoryController = new VersionHistoryController(_archive);
                    
                }
                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Copy, GetLatestVersion(), currentVersion));
            }

            return true;
        }

        /// <summary>
        /// Removes customisations made since the current published version
        /// </summary>
        /// <returns>Success/Fail</returns>
        public bool RemoveUnpublishedVersions()
        {
            if (!HasPublishedVersion())
                return false;

            _archive.BeginUpdate();

            // Folder list is taken once before deleting so the loop does not walk a collection it
            // is changing.
            AbstractFolder[] folders = _archive.GetFolders(false);
            int lastKnownPublishVersion = VersionController.LiveVersion;
            // The stack enumerates newest first, so the first Publish entry found is the most
            // recent publish; with none found, every draft above 1 is treated as unpublished.
            foreach (VersionHistory item in _versionHistoryController.VersionHistory)
            {
                if (item.Action == VersionHistory.ChangeType.Publish)
                {
                    lastKnownPublishVersion = item.PreviousVersion;
                    break;
                }
            }
                
            foreach (AbstractFolder folder in folders)
            {
                int version = GetFolderVersionNumber(folder);
                // Keeps the live folder and every draft up to and including the one that was
                // published.
                if (version != VersionController.LiveVersion && version > lastKnownPublishVersion)
                {
                    folder.Delete();
                }
            }

            _archive.EndUpdate();

            // History entries whose version is at or above the published draft are dropped to
            // match the deleted folders.
            _versionHistoryController.RemoveVersions(_archive, lastKnownPublishVersion);

            folders = _archive.GetFolders(false);

            // If there are no unpublished versions, then we should make one
            if (folders.Length == 1)
            {
                int latestVersion = GetLatestVersion();

                CopyVersionFolder(
                    CreateVersionFolderName(latestVersion),
                    CreateVersionFolderName(VersionController.FirstDraft)
                    );

                if (_versionHistoryController != null)
                {
                    _versionHistoryController.Reset(_archive);
                    _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Publish, VersionController.FirstDraft, VersionController.FirstDraft));
                    _versionHistoryController.Save(_archive);
                }
            }            

            return true;
        }

        /// <summary>
        /// Copies source templates to new version
        /// </summary>
        /// <param name="sourceVersion">Version number of source template</param>
        /// <param name="destVersion">Version number of destination template</param>
        /// <returns>Success/Fail</returns>
        public bool CopyVersion(int sourceVersion, int destVersion)
        {
            var source = CreateVersionFolderName(sourceVersion);
            var destination = CreateVersionFolderName(destVersion);

            return CopyVersionFolder(source, destination);
        }

        /// <summary>
        /// Removes any templates that don't match the supplied excluded version
        /// </summary>
        /// <param name="excludedVersion">Version to keep</param>
        /// <returns>Success/fail</returns>
        public bool TrimVersionFolderExcluding(int excludedVersion)
        {
            _archive.BeginUpdate();

            AbstractFolder[] folders = _archive.GetFolders(false);
            foreach (AbstractFolder folder in folders)
            {
                int version = GetFolderVersionNumber(folder);
                // Deletes every draft except the kept one; the live folder and folders with
                // unparsable names are left alone.
                if (version > VersionController.LiveVersion && version != excludedVersion)
                {
                    folder.Delete();
                }
            }

            // Rename the template, as history should always be lost
            var templateFolderName = CreateVersionFolderName(excludedVersion);
            var excludedVersionFolder = _archive.GetFolder(templateFolderName);
            // The kept folder is renamed to the first draft number so numbering restarts at 2
            // after trimming.
            excludedVersionFolder.Name = CreateVersionFolderName(VersionController.FirstDraft);

            _archive.EndUpdate();

            if (_versionHistoryController != null)
            {
                _versionHistoryController.Reset(_archive);
                _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Copy, VersionController.FirstDraft, VersionController.FirstDraft));
                _versionHistoryController.Save(_archive);
            }

            return true;
        }

        /// <summary>
        /// Removes a certain number of draft template versions
        /// </summary>
        /// <param name="draftFolderCount">The number of drafts to keep</param>
        /// <returns>Success / fail</returns>
        public bool TrimVersionFolders(int draftFolderCount = 10)
        {
            int latestVersion = GetLatestVersion();

            _archive.BeginUpdate();

            AbstractFolder[] folders = _archive.GetFolders(false);
            foreach (AbstractFolder folder in folders)
            {
                int version = GetFolderVersionNumber(folder);
                // Keeps the live folder and the newest drafts; with latest 15 and the default of
                // 10, folders v002 to v004 are deleted and v005 onward remain.
                if (version > VersionController.LiveVersion && version < latestVersion - draftFolderCount)
                {
                    folder.Delete();
                }
            }

            _archive.EndUpdate();

            // History is trimmed with the same cut-off as the folders so entries stay in step with
            // the versions still stored.
            _versionHistoryController.Trim(_archive, latestVersion - draftFolderCount);

            return true;
        }

        private const int LiveVersion = 1;
        private const int FirstDraft = 2;
        private VersionHistoryController _versionHistoryController;

        private const string VersionFolderPrefix = "v";

        /// <summary>
        /// Increments the version history with the current data
        /// </summary>
        public void VersionEdited()
        {
            int latestVersion = GetLatestVersion();

            if (_versionHistoryController == null)
            {
                _versionHistoryController = new VersionHistoryController(_archive);                
            }

            _versionHistoryController.AddNew(_archive, VersionHistory.Create(VersionHistory.ChangeType.Edit, latestVersion, latestVersion - 1));
        }

        /// <summary>
        /// Returns -1 for names without the prefix or with a non-numeric suffix, which keeps such
        /// folders out of every delete filter that compares against the live version.
        /// </summary>
        private static int GetFolderVersionNumber(FileSystemItem folder)
        {
            int number = -1;

            if (folder.Name.StartsWith(VersionFolderPrefix, StringComparison.Ordinal))
            {
                Int32.TryParse(folder.Name.Substring(VersionFolderPrefix.Length, folder.Name.Length - VersionFolderPrefix.Length), out number);
            }

            return number;
        }

        /// <summary>
        /// Every successful copy also trims old drafts, so callers that copy in a loop will see
        /// older folders disappear between calls.
        /// </summary>
        private bool CopyVersionFolder(string source, string destination)
        {
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }

            if (string.IsNullOrEmpty(destination))
            {
                return false;
            }

            AbstractFolder sourceFolder = _archive.GetFolder(source);
            AbstractFolder destinationFolder = _archive.CreateFolder(destination);
            sourceFolder.CopyFilesTo(destinationFolder, true, true);
            // Trimming runs after the copy, so the new folder counts as the latest when deciding
            // which drafts fall outside the keep window.
            TrimVersionFolders();
            
            return true;
        }

        /// <summary>
        /// Scans only top-level folders and starts from the live version, so an archive holding
        /// only the published folder reports version 1, and one with no version folders reports 1
        /// with an empty folder name.
        /// </summary>
        private string GetLatestVersionFolder(out int version)
        {
            AbstractFolder[] draftFoldersInTemplate = _archive.GetFolders(false);

            version = VersionController.LiveVersion;

            string latestVersionFolder = string.Empty;            
            foreach (AbstractFolder draftFolder in draftFoldersInTemplate)
            {
                if (draftFolder.Name.StartsWith(VersionFolderPrefix, StringComparison.Ordinal))
                {
                    int folderVersion = GetFolderVersionNumber(draftFolder);
                    // Uses ">=" so the live folder itself is picked up when it is the only one; a
                    // folder whose suffix does not parse reports -1 and is never chosen.
                    if (folderVersion >= version)
                    {
                        version = folderVersion;
                        latestVersionFolder = draftFolder.Name;
                    }
                }
            }


            return latestVersionFolder;
        }
    }
}
