/*
 * Records template changes as history entries and stores them as XML inside the template archive.
 * VersionHistory is a plain record whose Create factory stamps the UTC time and the current
 * Windows account name. VersionHistoryController keeps the entries on a stack with the newest on
 * top, loads them from history.xml when it is constructed, and rewrites the whole file after each
 * change made through AddNew, RemoveVersions, Reset or Trim. The file lists entries newest first,
 * so Load and Trim reverse their lists before rebuilding the stack to keep the newest entry on
 * top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using System.Globalization;
using System.IO;
using Melmeto.Compression.Zip;
using Melmeto.Diagnostics;

using MelmetoResources = Melmeto.TemplateEditor.Templates.Resources.Strings;

namespace Melmeto.TemplateEditor.Templates
{
    /// <summary>
    /// Describes a single historical change to a template
    /// </summary>
    public class VersionHistory
    {
        /// <summary>
        /// Original change type
        /// </summary>
        public enum ChangeType {
            /// <summary>
            /// Members are written to the file by name and read back with Enum.Parse, so renaming
            /// one stops older files from loading; Edit, as value 0, is also what an entry gets
            /// when its Action element is missing.
            /// </summary>
            Edit,
            Publish,
            New,
            Restore,
            Copy,
            Add,
            PublishedFromExternal
        }

        /// <summary>
        /// Constructs a new history item
        /// </summary>
        /// <param name="action">Type of action</param>
        /// <param name="newVersion">Resulting version number</param>
        /// <param name="previousVersion">Previous version number</param>
        /// <returns>New version history item</returns>
        public static VersionHistory Create(ChangeType action, int newVersion, int previousVersion)
        {
            // The date is taken in UTC, but the invariant text form used by Save carries no time
            // zone and keeps only whole seconds, so a reloaded Date has Kind Unspecified and no
            // milliseconds.
            VersionHistory history = new VersionHistory
            {
                Action = action,
                CurrentVersion = newVersion,
                PreviousVersion = previousVersion,
                Date = DateTime.UtcNow
            };

            // The identity can be null, in which case no user is recorded
            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            if (identity != null)
                history.User = identity.Name; 

            return history;
        }

        /// <summary>
        /// Gets or sets the performed change type
        /// </summary>
        public ChangeType Action { get; set; }

        /// <summary>
        /// Gets or sets the current version number
        /// </summary>
        public int CurrentVersion { get; set; }


        /// <summary>
        /// Gets or sets the creation date 
        /// </summary>
        public DateTime Date { get; set; }


        /// <summary>
        /// Gets or sets the old version number
        /// </summary>
        public int PreviousVersion { get; set; }


        /// <summary>
        /// Gets or sets the user account of the Windows user that performed the change
        /// </summary>
        public string User { get; set; }
    }

    /// <summary>
    /// Owns the in-memory history for one archive; every mutating method ends by saving, so the
    /// file tracks the stack unless a save fails.
    /// </summary>
    internal class VersionHistoryController : IDisposable
    {
        private DateTime? _firstUpdate;
        private const string HistoryFilePath = "history.xml";

        /// <summary>
        /// The top of the stack is the newest entry; enumeration runs newest to oldest.
        /// </summary>
        private Stack<VersionHistory> _versionHistories = new Stack<VersionHistory>();

        /// <summary>
        /// Loading here means the stack already mirrors history.xml before the first AddNew, so a
        /// new entry is pushed onto the existing history rather than replacing it.
        /// </summary>
        public VersionHistoryController(ZipArchive archive)
        {
            Load(archive);

        }
        /// <summary>
        /// Returns default(DateTime) until a value is loaded, set, or fixed by the first Save,
        /// which fills an unset value with the current UTC time.
        /// </summary>
        public DateTime FirstUpdate
        {
            get
            {
                if (_firstUpdate.HasValue)
                    return _firstUpdate.Value;

                return default(DateTime);
            }
            set
            {
                _firstUpdate = value;
            }
        }

        /// <summary>
        /// This hands out the live stack itself; Load and Trim replace the field, so a reference
        /// taken earlier no longer reflects later changes.
        /// </summary>
        public Stack<VersionHistory> VersionHistory
        {
            get { return this._versionHistories; }
        }

        /// <summary>
        /// Each call rewrites the entire history file, not just the new entry.
        /// </summary>
        public void AddNew(ZipArchive archive, VersionHistory history)
        {
            this._versionHistories.Push(history);
            this.Save(archive);
        }

        /// <summary>
        /// Each pass peeks only the top, so entries are popped from the newest end while their
        /// CurrentVersion is at least latestVersion; removal stops at the first entry below it, and
        /// later passes keep peeking that same entry.
        /// </summary>
        public void RemoveVersions(ZipArchive archive, int latestVersion)
        {
            for (var i = 0; i < _versionHistories.Count; i++)
            {

                if (_versionHistories.Peek().CurrentVersion >= latestVersion)
                {
                    _versionHistories.Pop();
                    i--;
                }
            }

            this.Save(archive);
        }

        public void Reset(ZipArchive archive)
        {
            _versionHistories.Clear();
            this.Save(archive);
        }

        /// <summary>
        /// Keeps every entry at or above lastHistoricalVersion, plus Publish entries whose
        /// PreviousVersion is at or above it; for a threshold of 5, a Publish entry with
        /// CurrentVersion 1 and PreviousVersion 7 stays, while an Edit with CurrentVersion 3 is
        /// removed.
        /// </summary>
        public void Trim(ZipArchive archive, int lastHistoricalVersion)
        {
            // Copying the stack into a list yields newest-first order.
            var list = new List<VersionHistory>(_versionHistories);

            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].CurrentVersion < lastHistoricalVersion
                    && (list[i].Action != Templates.VersionHistory.ChangeType.Publish
                    || list[i].PreviousVersion < lastHistoricalVersion))
                {
                    list.RemoveAt(i);
                    i--;
                }
            }

            // The Stack constructor pushes items in list order, so the list must be oldest first
            // for the newest entry to end up on top.
            list.Reverse();

            _versionHistories = new Stack<VersionHistory>(list);

            this.Save(archive);
        }

        public void Load(ZipArchive archive)
        {
            // The stack is cleared first and replaced only after parsing completes, so a missing
            // file or any failure leaves the history empty; a later Save then writes that empty
            // history.
            _versionHistories = new Stack<VersionHistory>();
            try
            {
                if (!TemplateReader.FileExists(archive, HistoryFilePath))
                {
                    return;
                }

                using (Stream historyStream = TemplateReader.OpenArchiveReadStream(archive, HistoryFilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the parser fetches no external DTDs or entities while
                    // loading.
                    doc.XmlResolver = null;
                    doc.Load(historyStream);

                    // Only a root element named TemplateHistory is read; any other root leaves the
                    // history empty.
                    XmlNode historyFileNode = doc["TemplateHistory"];
                    if (historyFileNode != null)
                    {
                        if (historyFileNode.Attributes != null && historyFileNode.Attributes["firstUpdate"] != null)
                        {
                            this._firstUpdate = DateTime.Parse(historyFileNode.Attributes["firstUpdate"].Value, CultureInfo.InvariantCulture);
                        }

                        List<VersionHistory> versionHistories = new List<VersionHistory>();
                        // Child elements not named History are skipped; a missing field element
                        // leaves that property at its default value.
                        for (int i = 0; i < historyFileNode.ChildNodes.Count; i++)
                        {
                            if (historyFileNode.ChildNodes[i].Name == "History")
                            {
                                VersionHistory versionHistory = new VersionHistory();

                                XmlNode actionNode = historyFileNode.ChildNodes[i]["Action"];
                                if (actionNode != null)
                                {
                                    // An unknown action name makes Enum.Parse throw, and a
                                    // non-numeric version makes Convert.ToInt32 throw; either
                                    // abandons the whole load through the catch below.
                                    versionHistory.Action =
                                        (Templates.VersionHistory.ChangeType)Enum.Parse(
                                            typeof(Templates.VersionHistory.ChangeType),
                                            actionNode.InnerText);
                                }

                                actionNode = historyFileNode.ChildNodes[i]["User"];
                                if (actionNode != null)
                                {
                                    versionHistory.User = actionNode.InnerText;
                                }

                                actionNode = historyFileNode.ChildNodes[i]["CurrentVersion"];
                                if (actionNode != null)
                                {
                                    versionHistory.CurrentVersion = Convert.ToInt32(actionNode.InnerText);
                                }
                                
                                actionNode = historyFileNode.ChildNodes[i]["PreviousVersion"];
                                if (actionNode != null)
                                {
                                    versionHistory.PreviousVersion = Convert.ToInt32(actionNode.InnerText);
                                }

                                actionNode = historyFileNode.ChildNodes[i]["Date"];
                                if (actionNode != null)
                                {
                                    versionHistory.Date = DateTime.Parse(actionNode.InnerText, CultureInfo.InvariantCulture);
                                }

                                versionHistories.Add(versionHistory);
                            }
                        }

                        // The file is newest first, so reversing makes the list oldest first, and
                        // the Stack constructor then puts the newest entry on top.
                        versionHistories.Reverse();

                        _versionHistories = new Stack<VersionHistory>(versionHistories);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so construction always succeeds.
                Operation.WriteException(string.Format(Resources.Strings.VersionHistoryController_Load_Unable_to_load_version_history_for__0_, archive.ZipFile.FullName), ex);
            }
        }

        public void Save(ZipArchive archive)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNode rootNode = doc.CreateElement("TemplateHistory");
                // Load reads only firstUpdate; lastUpdate is written on every save but nothing
                // here reads it back.
                XmlAttribute attLastUpdate = doc.CreateAttribute("lastUpdate");
                attLastUpdate.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);

                if (rootNode.Attributes != null) rootNode.Attributes.Append(attLastUpdate);

                // The first save of an archive that has no stored firstUpdate fixes it at the
                // current time, and later saves keep that value.
                if (!_firstUpdate.HasValue)
                {
                    _firstUpdate = DateTime.UtcNow;
                }

                XmlAttribute attFirstUpdate = doc.CreateAttribute("firstUpdate");
                attFirstUpdate.Value = _firstUpdate.Value.ToString(CultureInfo.InvariantCulture);

                if (rootNode.Attributes != null) rootNode.Attributes.Append(attFirstUpdate);

                // Enumerating the stack starts at the top, so the file lists entries newest first.
                foreach (VersionHistory versionHistory in _versionHistories)
                {
                    XmlNode historyNode = doc.CreateElement("History");
                    XmlNode versionNode = doc.CreateElement("Action");
                    versionNode.InnerText = versionHistory.Action.ToString();
                    historyNode.AppendChild(versionNode);

                    versionNode = doc.CreateElement("User");
                    versionNode.InnerText = versionHistory.User;
                    historyNode.AppendChild(versionNode);

                    versionNode = doc.CreateElement("CurrentVersion");
                    versionNode.InnerText = versionHistory.CurrentVersion.ToString(CultureInfo.InvariantCulture);
                    historyNode.AppendChild(versionNode);

                    versionNode = doc.CreateElement("PreviousVersion");
                    versionNode.InnerText = versionHistory.PreviousVersion.ToString(CultureInfo.InvariantCulture);
                    historyNode.AppendChild(versionNode);

                    versionNode = doc.CreateElement("Date");
                    versionNode.InnerText = versionHistory.Date.ToString(CultureInfo.InvariantCulture);
                    historyNode.AppendChild(versionNode);

                    rootNode.AppendChild(historyNode);
                }

                doc.AppendChild(rootNode);

                // The XML length only sets the starting capacity; the stream grows if the saved
                // output is longer.
                using (MemoryStream rtfStream = new MemoryStream(doc.OuterXml.Length))
                {
                    doc.Save(rtfStream);

                    string historyFilePath = TemplateReader.CreateNewFile(archive, HistoryFilePath);
                    TemplateReader.WriteArchiveBytes(archive, historyFilePath, rtfStream.ToArray());

                }
            }
            catch (Exception ex)
            {
                // Errors are swallowed after logging, so callers continue with the in-memory
                // change applied even when the file was not written.
                Operation.WriteException(string.Format(Resources.Strings.VersionHistoryController_Save_Unable_to_save_version_history_for__0_, archive.ZipFile.FullName), ex);
            }
        }

        /// <summary>
        /// After this, VersionHistory returns null and any method that touches the stack throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            _versionHistories = null;
        }
    }
}
