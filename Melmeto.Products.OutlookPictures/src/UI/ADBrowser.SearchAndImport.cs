/*
 * Handles the user browser window's search callbacks, drag-and-drop, keyboard shortcuts and photo
 * import. Directory search results arrive through OnEntryFound and OnSearchComplete, are moved
 * onto the UI thread, and are added to lvUsers; the searcher is disposed when the search ends.
 * Files that are dropped or pasted become FileWrapper objects, and ProcessFiles takes them one at
 * a time: it checks the image, asks the user about ambiguous or missing matches and about
 * overwrites, then writes the bytes to ImportToAttribute on the matched entry. The shared Busy
 * state gates every operation: handlers set it on entry, loops stop when it changes, and finally
 * blocks return it to Idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraBars.Ribbon;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics.Exceptions;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    public partial class ADBrowser : RibbonForm
    {
        /// <summary>
        /// Builds the LDAP filter by joining its parts with AND. The object-class filter is always
        /// present. With forSearch true, it is the only part, so a directory search is not limited
        /// by the photo or disabled-account display options. For example, parts [A, B, C] fold left
        /// into AND(AND(A, B), C), and a single part is returned unchanged.
        /// </summary>
        internal string BuildLDAPFilter(bool forSearch = false)
        {
            var res = string.Empty;
            var parts = new List<string>();
            parts.Add(UserWrapper.UsersContactsGroupsAndInetOrgPerson);

            // The photo filter checks the attribute currently chosen as ImportToAttribute, so
            // changing that setting changes which accounts count as having a photo.
            if (!forSearch)
            {
                // this filter is not added on for the purposes of searching the directory
                switch (DisplayUsersWithOrWithoutPhoto)
                {
                    case DisplayUsersWithOrWithoutPhotoOptions.WithPhoto:
                        parts.Add(UserWrapper.HasThumbnailPhoto(ImportToAttribute));
                        break;
                    case DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto:
                        parts.Add(StandardQueries.NOT(UserWrapper.HasThumbnailPhoto(ImportToAttribute)));
                        break;
                    // Any other option adds no photo condition, so accounts are listed whether or
                    // not they have a photo.
                    default:
                        break;

                }

                // Disabled accounts are left out with a NOT clause unless ShowDisabled is set.
                if (!ShowDisabled)
                {
                    parts.Add(StandardQueries.NOT(StandardQueries.Disabled));
                }
            }

            foreach (var part in parts)
            {
                // The first part becomes the seed, and each later part is wrapped with the result
                // so far.
                res = res.Length == 0 ? part : StandardQueries.AND(res, part);
            }

            return res;
        }

        /// <summary>
        /// Shows the OU picker starting at the current search root and returns true only when the
        /// user confirms. On OK, the picked entry becomes LDESearchRoot. On cancel, the root is
        /// left unchanged and false is returned.
        /// </summary>
        private bool ShowOUPicker()
        {
            // The static Builtin flag is set before the picker is built and cleared after the
            // dialog closes, so it applies only to this use of the picker.
            Melmeto.DirectoryServices.UI.OUPickerForm.Builtin = true;
            using (OUPickerForm frmPicker = new OUPickerForm(null))
            {
                var ok = true;

                frmPicker.SelectedDirectoryEntry = LDESearchRoot;
                frmPicker.StartPosition = FormStartPosition.CenterParent;
                if (frmPicker.ShowDialog(this) == DialogResult.OK)
                {
                    LDESearchRoot = frmPicker.SelectedDirectoryEntry;
                }
                else
                {
                    ok = false;
                }

                Melmeto.DirectoryServices.UI.OUPickerForm.Builtin = false;

                return ok;
            }
        }

        /// <summary>
        /// Called whenever one of the Async LDESets has found a LDE thus populating the listview with more users
        /// </summary>
        private void OnEntryFoundReal(DirectoryEntryFoundEventArgs args)
        {
            // Runs on the UI thread because OnEntryFound marshals it there. Each found entry adds
            // one list item and advances the running count shown in the status bar.
            try
            {
                // if we don't ensure the myusers control has focus, then the focus will go to it after the multithreaded appender has added 
                // an element to the list view - which is not good, as the search functionality uses Ctrl+F.
                if (!lvUsers.Focused)
                    lvUsers.Focus();

                // Grouping is turned off as entries arrive when GroupByOrganizationalUnit is off;
                // SetupColumnsAndGroupingAndSorting runs again when the search completes.
                if (!GroupByOrganizationalUnit)
                {
                    lvUsers.ShowGroups = false;
                }

                AddToListView(new UserWrapper(args.LDE, ImportToAttribute, ExtraMatchingAttribute));
                _recordCount++;
                var lde = new LocalDirectoryEntryPresentation(args.LDE);
                // Users are shown by CN in the status text, and other object types by their
                // presentation name.
                var filename = lde.LDE.ObjectType == ObjectType.Person ? lde.LDE.CN : lde.Name;
                StatusProgressUpdate(string.Format("{0} users retrieved - {1}", _recordCount, filename));
                // DoEvents lets the window repaint and stay responsive between entries while
                // results are still streaming in.
                Application.DoEvents();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException here stops the whole scan. Busy is set to Error,
                // the search is stopped, the message is shown, and then Busy returns to Idle so
                // the user can start another scan.
                Busy = BusyState.Error;
                StopSearch();
                MelmetoMessageBox.Show("An error occurred when adding a photo to the browser." + "\n" + "\n"
                    + @"If you are running on a 32-bit system then you may "
                    + @"have reached the limit of photos that can be displayed." + "\n" + "\n"
                    + @"Try separately scanning containers with fewer users in them.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Busy = BusyState.Idle;
            }
        }

        /// <summary>
        /// Called whenever one of the Async LDESets has found a LDE thus populating the listview with more users
        /// </summary>
        public void OnEntryFound(object sender, DirectoryEntryFoundEventArgs args)
        {
            // Results that arrive after the scan has left the Scanning state, such as after a stop
            // or an error, are dropped.
            if (Busy != BusyState.Scanning)
            {
                return;
            }

            if (InvokeRequired)
            {
                // Invoke is synchronous, so the search thread waits until the item has been added.
                // Entries flagged with CancelSearch are not forwarded.
                if (!args.CancelSearch)
                {
                    Invoke(new Action<DirectoryEntryFoundEventArgs>(OnEntryFoundReal), new object[] { args });
                }
            }
            else
            {
                OnEntryFoundReal(args);
            }
        }

        /// <summary>
        /// The finally block returns the window to Idle, hides progress, restores grouping and
        /// sorting, and disposes the searcher, even if showing the none-found warning throws.
        /// </summary>
        private void OnSearchCompleteReal()
        {
            try
            {
                SetWarningNoneFound();
                Application.DoEvents();
            }
            finally
            {
                Busy = BusyState.Idle;
                picProgress.Visible = false;
                lvUsers.Focus();

                SetupColumnsAndGroupingAndSorting();
                CleanupSearcher();
                HideStatusProgress();
            }
        }

        public void OnSearchComplete(object sender, DirectoryEntrySearchCompleteEventArgs args)
        {
            // A cancelled search is not marshalled, so the cleanup in OnSearchCompleteReal runs
            // only for a search that finished normally on another thread.
            if (InvokeRequired)
            {
                if (!args.Cancelled)
                {
                    Invoke(new Action(OnSearchCompleteReal), null);
                }
            }
            else
            {
                OnSearchCompleteReal();
            }

        }

        /// <summary>
        /// Disposes the asynchronous searcher under _asyncLDESetDoor and sets the field to null.
        /// Because of the null, a second call does nothing.
        /// </summary>
        private void CleanupSearcher()
        {
            lock (_asyncLDESetDoor)
            {
                if (_asyncLDESet != null)
                {
                    _asyncLDESet.Dispose();
                    _asyncLDESet = null;
                }
            }
        }

        private void lvUsers_DragEnter(object sender, DragEventArgs e)
        {
            // mouseInside is true only while CopyFilesOut is running its own drag, so photos
            // dragged out of this list are not accepted back into it. Drops are also refused
            // unless the window is Idle. Only file drops set an effect; anything else keeps the
            // default effect, which refuses the drop.
            if (!mouseInside && Busy == BusyState.Idle)
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    e.Effect = DragDropEffects.All;
                }
            }
        }

        private void lvUsers_DragDrop(object sender, DragEventArgs e)
        {
            // A new drop is taken only when the previous one has been consumed. The paths are
            // queued, and tmCopyFiles is enabled so the import runs from the timer rather than
            // inside the drop handler.
            if (_draggedFiles.Count == 0)
            {
                foreach (var file in (string[])e.Data.GetData(DataFormats.FileDrop))
                {
                    _draggedFiles.Add(file);
                }
                tmCopyFiles.Enabled = true;
                Activate();
            }
        }

        private void lvUsers_MouseDown(object sender, MouseEventArgs e)
        {
            // A drag is armed only when at least one selected item has a real photo. Items with no
            // picture or with the default image cannot be dragged out.
            var draggable = lvUsers.SelectedItems.Cast<ListViewItem>().Where(lvi =>
                lvi.Tag is UserWrapper
                && (lvi.Tag as UserWrapper).Picture != null
                && !(lvi.Tag as UserWrapper).Picture.IsDefaultImage);

            if (draggable.Count() > 0)
            {
                _mouseIsDown = true;
                _downPos = e.Location;
            }
        }

        private void lvUsers_MouseUp(object sender, MouseEventArgs e)
        {
            _downPos = Point.Empty;
            _mouseIsDown = false;
        }

        private void lvUsers_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_mouseIsDown)
            {
                return;
            }

            // A drag starts once the pointer moves more than 5 pixels on either axis. For example,
            // pressing at (10,10) and moving to (16,10) gives dx = 6, which is over 5, so the drag
            // starts; moving to (15,14) does not.
            if (Math.Abs(_downPos.X - e.X) > 5 || Math.Abs(_downPos.Y - e.Y) > 5)
            {
                mouseInside = true;
                // DoDragDrop inside CopyFilesOut blocks until the drag ends. mouseInside therefore
                // covers the whole drag, and the button state is reset afterwards.
                CopyFilesOut();
                mouseInside = false;
                lvUsers_MouseUp(sender, e);
            }
        }

        private void lvUsers_KeyDown(object sender, KeyEventArgs e)
        {
            // Copy and select-all are allowed while busy. Paste, Delete and refresh first check
            // TestIfBusy, which shows a message and blocks them when another task is running.
            if (e.KeyCode == Keys.C && e.Control)
            {
                CopyFilesToClipboard();
            }
            else if (e.KeyCode == Keys.V && e.Control && !TestIfBusy())
            {
                PasteFromClipboard();
            }
            else if (e.KeyCode == Keys.Delete && !TestIfBusy())
            {
                DeleteSelected();
            }
            else if (e.KeyCode == Keys.A && e.Control)
            {
                foreach (ListViewItem item in lvUsers.Items)
                {
                    item.Selected = true;
                }
            }
            else if (e.KeyCode == Keys.F5 && !TestIfBusy())
            {
                SearchADForPictures();
            }
            else if (e.KeyCode == Keys.Return && lvUsers.SelectedItems.Count == 1)
            {
                ShowPropertiesForm();
            }
        }

        /// <summary>
        /// Returns false when Idle. Otherwise it tells the user the operation is unavailable and
        /// returns true, so callers can use it directly as a guard.
        /// </summary>
        private bool TestIfBusy()
        {
            if (Busy == BusyState.Idle)
            {
                return false;
            }

            new MelmetoInformationException("Unable to perform this operation while other tasks are pending.", "peration while other tasks are pending.");
            MelmetoMessageBox.Show("Unable to perform this operation while other tasks are pending.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        private void PasteFromClipboard()
        {
            // The clipboard is checked for a file list first, so a clipboard holding both files
            // and an image imports the files. The finally block returns Busy to Idle either way.
            Busy = BusyState.CopyFilesIn;
            try
            {
                if (Clipboard.ContainsFileDropList())
                {
                    CopyFilesIn((string[])Clipboard.GetData(DataFormats.FileDrop));
                    HideStatusProgress();
                    return;
                }

                if (Clipboard.ContainsImage())
                {
                    PasteContentsIn();
                }
            }
            finally
            {
                Busy = BusyState.Idle;
            }
        }

        /// <summary>
        /// Imports a set of paths in two phases. First it collects FileWrapper objects, looking at
        /// directories only at top level and once per pattern in _extensionsArray. Then it passes
        /// them to ProcessFiles.
        /// </summary>
        private void CopyFilesIn(string[] files)
        {
            Busy = BusyState.CopyFilesIn;

            // The static skip-all and overwrite-all choices are reset so that each import asks
            // again instead of reusing answers from an earlier batch.
            ResolveName.IgnoreAllAmbiguous = false;
            ResolveName.IgnoreAllNotResolved = false;

            ResolveExistingFile.OverwriteAll = false;
            ResolveExistingFile.IgnoreAll = false;

            AcquireCredentials.SkipAll = false;

            StatusProgressUpdate("Resolving users...");

            try
            {
                var fileWrappers = new List<FileWrapper>();

                try
                {
                    foreach (var path in files)
                    {
                        // Busy is checked before each path and each file so the gathering stops as
                        // soon as another action moves the window out of CopyFilesIn.
                        if (Busy != BusyState.CopyFilesIn)
                        {
                            return;
                        }
                        if (Directory.Exists(path))
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(path);
                            try
                            {
                                foreach (var extension in _extensionsArray)
                                {
                                    foreach (FileInfo fileInfo in directoryInfo.GetFiles(extension))
                                    {
                                        if (Busy != BusyState.CopyFilesIn)
                                        {
                                            return;
                                        }
                                        // Hidden and system files in a folder are skipped; a file
                                        // named directly is always taken.
                                        if ((fileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (fileInfo.Attributes & FileAttributes.System) != FileAttributes.System)
                                        {
                                            fileWrappers.Add(new FileWrapper(fileInfo.FullName, ImportToAttribute, ExtraMatchingAttribute));
                                            StatusProgressUpdate(string.Format("Resolving user for {0}", Path.GetFileName(fileInfo.FullName)));
                                            Application.DoEvents();
                                        }
                                    }
                                }
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                MelmetoMessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            var userWrapper = new FileWrapper(path, ImportToAttribute, ExtraMatchingAttribute);
                            userWrapper.User.Picture.ADAccountStatus = true;
                            fileWrappers.Add(userWrapper);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    MelmetoMessageBox.Show("You do not have access to the selected file or folder.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ArgumentException)
                {
                    MelmetoMessageBox.Show("Invalid characters in the selected path." + "\n" + "\n" + "The path is empty, contains only spaces, or one or more invalid characters.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (PathTooLongException)
                {
                    MelmetoMessageBox.Show("The specified path, file name, or both exceed the system-defined maximum length." + "\n" + "\n" + "For example, on Windows-based platforms, paths must be less than 248 characters and file names must be less than 260 characters", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (DirectoryNotFoundException)
                {
                    MelmetoMessageBox.Show("Cannot access the specified path." + "\n" + "\n" + "If files/folders are in remote locations then please check network connections.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (NotSupportedException)
                {
                    MelmetoMessageBox.Show("The selected path contains a colon character (:) that is not part of a drive label (\"C:\\\")", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The total shown in progress messages is the number of files gathered, which may
                // be fewer than the paths given.
                TotalFilesBeingProcessed = fileWrappers.Count;

                ProcessFiles(fileWrappers);
            }
            finally
            {
                Busy = BusyState.Idle;
            }
        }

        /// <summary>
        /// Runs each file through four stages in order: validate, resolve the account, confirm an
        /// overwrite, and commit to the directory. In every stage, Ignore skips to the next file
        /// and Cancel ends the batch. The resolve, overwrite and commit stages repeat while they
        /// return Retry. One SkipAllMessageBox is shared across the batch so a skip-all choice
        /// carries over to later files.
        /// </summary>
        private void ProcessFiles(List<FileWrapper> fileWrappers)
        {
            var skipAllMessageBox = new SkipAllMessageBox();
            _indexFirstAdded = -1;

            // i_progress always equals i, so the first file is shown as "(0/N)".
            int i_progress = -1;
            for (int i = 0; i < fileWrappers.Count; i++)
            {
                i_progress++;
                _recordCount++;
                DialogResult dr = DialogResult.OK;
                StatusProgressUpdate(string.Format("({0}/{1}) {2}", i_progress, TotalFilesBeingProcessed, Path.GetFileName(fileWrappers[i].Path)));
                // Checked after the status update, so a change of Busy ends the loop before the
                // next file's dialogs appear.
                if (Busy != BusyState.CopyFilesIn)
                {
                    break;
                }
                var dialogResult = UIValidate(fileWrappers, i, skipAllMessageBox);
                switch (dialogResult)
                {
                    case DialogResult.Ignore:
                        continue;
                    case DialogResult.Cancel:
                        return;
                    default:
                        break;
                }

                do
                {
                    dr = UIResolve(fileWrappers, i, skipAllMessageBox);
                } while (dr == DialogResult.Retry);

                switch (dr)
                {
                    case DialogResult.Ignore:
                        continue;
                    case DialogResult.Cancel:
                        // The resolve and overwrite dialogs pause the progress bar, so it is
                        // restarted before moving on, whatever the user chose.
                        StartProgressBar();
                        return;
                    default:
                        StartProgressBar();
                        break;
                }

                do
                {
                    dr = UIOverwrite(fileWrappers, i, skipAllMessageBox);
                } while (dr == DialogResult.Retry);

                switch (dr)
                {
                    case DialogResult.Ignore:
                        continue;
                    case DialogResult.Cancel:
                        StartProgressBar();
                        return;
                    default:
                        StartProgressBar();
                        break;
                }

                do
                {
                    dr = UICommit(fileWrappers, i);
                } while (dr == DialogResult.Retry);

                switch (dr)
                {
                    case DialogResult.Ignore:
                        continue;
                    case DialogResult.Cancel:
                        return;
                    default:
                        break;
                }
            }

            // _indexFirstAdded is set by UICommit to the first item written in this batch. After
            // the loop it is scrolled into view and reset to -1 for the next batch. A Cancel
            // return skips this step.
            if (_indexFirstAdded > -1)
            {
                lvUsers.Items[_indexFirstAdded].EnsureVisible();
                _indexFirstAdded = -1;
            }
        }

        /// <summary>
        /// Counts the files after index i whose user has the given status; files with a null user
        /// are not counted. For example, with five files, i = 1 and statuses at indexes 2, 3 and 4
        /// of NotResolved, Duplicate and NotResolved, asking for NotResolved gives 2. The dialogs
        /// use this count to offer an apply-to-remaining choice.
        /// </summary>
        private int CountOfRemainingStatus(List<FileWrapper> fileWrappers, int i, ResolutionStatus match)
        {
            var res = 0;
            for (int n = i + 1; n < fileWrappers.Count; n++)
            {
                if (null != fileWrappers[n].User && fileWrappers[n].User.ResolutionType == match)
                {
                    res++;
                }
            }
            return res;
        }

        private DialogResult UIValidate(List<FileWrapper> fileWrappers, int i, SkipAllMessageBox corruptImageMessageBox)
        {
            // A null User marks a file that has no account wrapper or was rejected earlier, and
            // every stage turns it into Ignore.
            if (null == fileWrappers[i].User)
            {
                return DialogResult.Ignore;
            }
            // Blocks until background matching has finished for this file, checking every 100 ms
            // while the status is SearchingFor or ScanningFor.
            while (fileWrappers[i].User.ResolutionType == ResolutionStatus.SearchingFor || fileWrappers[i].User.ResolutionType == ResolutionStatus.ScanningFor)
            {
                Thread.Sleep(100);
            }
            if (!fileWrappers[i].User.Picture.IsImageValid)
            {
                // this is a corrupt image
                var msg = string.Format("The file {0} is not a photo.", fileWrappers[i].Path);
                var res = corruptImageMessageBox.Show(msg, "Error");
                // The user is set to null so every later stage for this file returns Ignore. The
                // shared box's answer is returned so a skip-all choice suppresses later errors.
                fileWrappers[i].User = null;
                return res;
            }
            return DialogResult.OK;
        }

        private DialogResult UIResolve(List<FileWrapper> fileWrappers, int i, SkipAllMessageBox skipAllMessageBox)
        {
            // ResolvedManually is cleared for each file so that it reflects only this file when
            // UIOverwrite reads it.
            ResolveName.ResolvedManually = false;

            if (null == fileWrappers[i].User)
            {
                return DialogResult.Ignore;
            }
            // Ambiguous and NotResolved files each have their own ignore-all flag. Files with any
            // other status pass through without a dialog.
            if (fileWrappers[i].User.ResolutionType == ResolutionStatus.Ambiguous)
            {
                if (ResolveName.IgnoreAllAmbiguous)
                {
                    return DialogResult.Ignore;
                }
                return ShowResolveNameDialog(fileWrappers, i, skipAllMessageBox);
            }
            else if (fileWrappers[i].User.ResolutionType == ResolutionStatus.NotResolved)
            {
                if (ResolveName.IgnoreAllNotResolved)
                {
                    return DialogResult.Ignore;
                }
                return ShowResolveNameDialog(fileWrappers, i, skipAllMessageBox);
            }
            else
            {
                return DialogResult.OK;
            }
        }

        private DialogResult ShowResolveNameDialog(List<FileWrapper> fileWrappers, int i, SkipAllMessageBox skipAllMessageBox)
        {
            using (ResolveName frmResolveName = new ResolveName(Parms))
            {
                frmResolveName.SkipAllMessageBox = skipAllMessageBox;
                frmResolveName.UnresolvedUser = fileWrappers[i].User;
                // The remaining count is of files with the same status as this file.
                frmResolveName.CountOfRemainingStatus = CountOfRemainingStatus(fileWrappers, i, fileWrappers[i].User.ResolutionType);
                frmResolveName.ImportToAttribute = ImportToAttribute;
                // The progress bar is paused while the modal dialog is open; ProcessFiles restarts
                // it afterwards.
                PauseProgressBar();
                return frmResolveName.ShowDialog(this);
            }
        }

        private DialogResult UIOverwrite(List<FileWrapper> fileWrappers, int i, SkipAllMessageBox skipAllMessageBox)
        {
            if (null == fileWrappers[i].User)
            {
                return DialogResult.Ignore;
            }
            DialogResult dr;
            // Only Duplicate files, which would replace an existing photo, need confirmation here.
            // Everything else returns OK.
            if (fileWrappers[i].User.ResolutionType == ResolutionStatus.Duplicate)
            {
                // Ignore-all for duplicates does not skip a file when ResolvedManually is set.
                if (ResolveExistingFile.IgnoreAll && !ResolveName.ResolvedManually)
                {
                    return DialogResult.Ignore;
                }
                // With overwrite-all chosen earlier in the batch, the file is marked to overwrite
                // and no dialog is shown.
                if (ResolveExistingFile.OverwriteAll)
                {
                    fileWrappers[i].User.OverwriteImage = true;
                }
                else
                {
                    using (ResolveExistingFile frmOverwriteLDE = new ResolveExistingFile(Parms, ImportToAttribute))
                    {
                        frmOverwriteLDE.SkipAllMessageBox = skipAllMessageBox;
                        frmOverwriteLDE.UnresolvedUser = fileWrappers[i].User;
                        frmOverwriteLDE.CountOfRemainingStatus = CountOfRemainingStatus(fileWrappers, i, ResolutionStatus.Duplicate);
                        PauseProgressBar();
                        dr = frmOverwriteLDE.ShowDialog(this);
                    }
                    return dr;
                }
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Writes the photo and shows it in the list, looping so that a successful login can retry
        /// the write. It returns OK on success, Ignore to skip the file, Cancel to stop the batch,
        /// or Retry for ProcessFiles to call it again. The catch blocks map each failure to one of
        /// these results.
        /// </summary>
        private DialogResult UICommit(List<FileWrapper> fileWrappers, int i, MessageBoxButtons RequiredErrorMessageButtons = MessageBoxButtons.AbortRetryIgnore)
        {
            var dialogResult = DialogResult.OK;
            if (null == fileWrappers[i].User)
            {
                return DialogResult.Ignore;
            }
            LocalDirectoryEntryPresentation lde = null;

            var userWrapper = fileWrappers[i].User;
            lde = new LocalDirectoryEntryPresentation(userWrapper.LDEResolved);

            var photoErrorStringWithUserName = string.Format("Unable to update the photo for {0}." + "\n" + "\n" + "This may be because the image is too big for the {1} field." + "\n" + "\n" + "The recommended size should not be larger than 96 x 96 pixels.", lde.Name, ImportToAttribute);

            while (true)
            {
                DirectoryEntry de = null;
                try
                {
                    // With no stored admin user, the entry is bound with the process's own
                    // credentials; otherwise the stored user and password are used.
                    if (string.IsNullOrEmpty(_adminUser))
                    {
                        de = new DirectoryEntry(userWrapper.LDEResolved.LDAPPath);
                    }
                    else
                    {
                        de = new DirectoryEntry(userWrapper.LDEResolved.LDAPPath, _adminUser, _adminPassword);
                    }

                    var convertedPicture = userWrapper.Picture.GetImageStream(Parms).ToArray();

                    // Clearing before adding leaves the attribute with exactly one value, the
                    // converted image bytes.
                    de.Properties[ImportToAttribute].Clear();
                    de.Properties[ImportToAttribute].Add(convertedPicture);
                    DirectoryEntryCommit.CommitChanges(de, ImportToAttribute, _adminPassword);

                    // The saved entry is read again with just the attributes the list displays, so
                    // its row reflects what the directory now holds.
                    var atts = new System.Collections.Specialized.StringCollection();

                    atts.Add("title");
                    atts.Add("department");
                    atts.Add(DirectoryAttributes.GroupType);
                    atts.Add(ImportToAttribute);
                    if (!string.IsNullOrEmpty(ExtraMatchingAttribute))
                    {
                        atts.Add(ExtraMatchingAttribute);
                    }

                    var lde2 = new LocalDirectoryEntryPresentation(LocalDirectoryEntry.Create(de, atts));

                    ListViewItem lvi = null;
                    if (lvUsers.Items.Count > 0)
                    {
                        // An existing row is matched by distinguished name, searching subitems
                        // from index 0. If one is found, only its image is replaced; otherwise a
                        // new row is added.
                        lvi = lvUsers.FindItemWithText(de.Properties[DirectoryAttributes.DistinguishedName][0].ToString(), true, 0);
                        if (lvi != null)
                        {
                            AddListViewImage(lde2, new MemoryStream(convertedPicture), lvi);
                        }
                    }
                    if (lvi == null)
                    {
                        lvi = AddToListView(lde2, convertedPicture);
                    }

                    lvi.Selected = true;

                    SetWarningNoneFound();

                    // Only the first item written in a batch is recorded; later writes keep the
                    // earlier index.
                    _indexFirstAdded = _indexFirstAdded > -1 ? _indexFirstAdded : lvi.Index;
                    break;
                }
                catch (DirectoryServicesCOMException ex)
                {
                    switch (ex.ExtendedError)
                    {
                        case -2146893044: // login failed - could be wrong password
                            MelmetoMessageBox.Show("The supplied username and password were incorrect. Please try again", "Logon Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Login answers OK to try the write again with new credentials, Ignore
                            // to skip this file, and Cancel to end the batch. Any other answer
                            // leaves the result as OK and leaves the loop.
                            var dr = Login(lde, "update");
                            if (dr == DialogResult.OK)
                            {
                                continue;
                            }
                            else if (dr == DialogResult.Ignore)
                            {
                                PauseProgressBar();
                                dialogResult = DialogResult.Ignore;
                                break;
                            }
                            else if (dr == DialogResult.Cancel)
                            {
                                PauseProgressBar();
                                return DialogResult.Cancel;
                            }
                            else
                            {
                                break;
                            }
                        // The Abort, Retry and Ignore answers are mapped the way
                        // UICommitShowErrorMessage maps them, so Retry goes back to ProcessFiles
                        // and the write is attempted again.
                        case 8317: // attribute not found
                            dialogResult = MelmetoMessageBox.Show("This directory entry does not have a " + ImportToAttribute + " attribute. Unable to save picture.", "Error", RequiredErrorMessageButtons, MessageBoxIcon.Error);
                            if (dialogResult == DialogResult.Abort)
                            {
                                dialogResult = DialogResult.Cancel;
                            }
                            else if (dialogResult == DialogResult.OK)
                            {
                                dialogResult = DialogResult.Ignore;
                            }
                            break;
                        case 8322: // value too large
                            dialogResult = UICommitShowErrorMessage(RequiredErrorMessageButtons, photoErrorStringWithUserName);
                            break;
                        default:
                            // When the directory gives no extended message, the full exception
                            // text is shown instead.
                            var message = ex.ExtendedErrorMessage;
                            if (string.IsNullOrEmpty(message))
                            {
                                message = ex.ToString();
                            }
                            dialogResult = MelmetoMessageBox.Show(string.Format(@"Unable to update the photo for {0}." + "\n" + "\n" + "Error from the AD was:" + "\n" + "\n" + "{1}", lde.Name, message), @"Error", RequiredErrorMessageButtons, MessageBoxIcon.Error);
                            if (dialogResult == DialogResult.Abort)
                            {
                                dialogResult = DialogResult.Cancel;
                            }
                            else if (dialogResult == DialogResult.OK)
                            {
                                dialogResult = DialogResult.Ignore;
                            }
                            break;
                    }
                    // Every directory error leaves the loop here; only the continue after a
                    // successful login retries inside this method.
                    break;
                }
                catch (UnauthorizedAccessException)
                {
                    // Access denied offers the same login prompt as a logon failure. A successful
                    // login retries the write immediately.
                    var dr = Login(lde, "update");
                    if (dr == DialogResult.OK)
                    {
                        continue;
                    }
                    else if (dr == DialogResult.Ignore)
                    {
                        PauseProgressBar();
                        dialogResult = DialogResult.Ignore;
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        PauseProgressBar();
                        return DialogResult.Cancel;
                    }
                    break;

                }
                catch (OutOfMemoryException)
                {
                    dialogResult = UICommitShowErrorMessage(RequiredErrorMessageButtons, photoErrorStringWithUserName);
                    break;
                }
                catch (COMException)
                {
                    dialogResult = UICommitShowErrorMessage(RequiredErrorMessageButtons, photoErrorStringWithUserName);
                    break;
                }
                catch (ExternalException)
                {
                    dialogResult = UICommitShowErrorMessage(RequiredErrorMessageButtons, photoErrorStringWithUserName);
                    break;
                }
                catch (MelmetoUserException exc)
                {
                    DialogResult dr = DialogResult.OK;
                    // Only the "File Not Found" message offers Abort, Retry and Ignore. Other
                    // messages show only OK, which is mapped to Ignore so the file is skipped.
                    if (exc.Message == "File Not Found")
                    {
                        dr = MelmetoMessageBox.Show(string.Format("File {0} can no longer be found." + "\n" + "\n" + "Please ensure you can still access the file and it has not been deleted.", fileWrappers[i].Path), "Error", RequiredErrorMessageButtons, MessageBoxIcon.Error);
                    }
                    else
                    {
                        dr = MelmetoMessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    switch (dr)
                    {
                        case DialogResult.Abort:
                            return DialogResult.Cancel;
                        case DialogResult.Retry:
                            return DialogResult.Retry;
                        case DialogResult.Ignore:
                            return DialogResult.Ignore;
                        case DialogResult.OK:
                            return DialogResult.Ignore;
                    }
                    break;

                }
                catch (InvalidOperationException)
                {
                    // This message reuses the wording from OnEntryFoundReal but lets the user
                    // retry, skip the file or stop the batch.
                    dialogResult = UICommitShowErrorMessage(RequiredErrorMessageButtons, "An error occurred when adding a photo to the browser." + "\n" + "\n"
                    + @"If you are running on a 32-bit system then you may "
                    + @"have reached the limit of photos that can be displayed." + "\n" + "\n"
                    + @"Try adding a smaller number of photos.");
                    break;
                }
                finally
                {
                    if (de != null)
                    {
                        de.Dispose();
                    }
                }
            }

            return dialogResult;
        }

        /// <summary>
        /// Shows the message with the given buttons and maps the answer to the pipeline's results:
        /// Abort becomes Cancel, OK becomes Ignore, and Retry and Ignore pass through unchanged.
        /// </summary>
        private DialogResult UICommitShowErrorMessage(MessageBoxButtons requiredErrorMessageButtons, string photoErrorStringWithUserName)
        {
            var res = MelmetoMessageBox.Show(photoErrorStringWithUserName, "Error", requiredErrorMessageButtons, MessageBoxIcon.Error);
            if (res == DialogResult.Abort)
            {
                res = DialogResult.Cancel;
            }
            else if (res == DialogResult.OK)
            {
                res = DialogResult.Ignore;
            }
            return res;
        }

        /// <summary>
        /// Imports a single pasted image through the same ProcessFiles pipeline as files.
        /// </summary>
        private void CopyFilesIn(Image image)
        {
            Busy = BusyState.CopyFilesIn;
            try
            {
                // if one item is selected, then use the current displayname when adding the picture on the clipboard
                var filename = string.Empty;
                // With exactly one row selected, its CN becomes the name used to match the image
                // to an account. Otherwise the name is empty and matching must go through the
                // resolve dialog.
                if (lvUsers.SelectedItems.Count == 1)
                {
                    filename = ((UserWrapper)lvUsers.SelectedItems[0].Tag).LDE.CN;
                }

                var wrappers = new List<FileWrapper>();

                PictureWrapper pw = null;
                try
                {
                    pw = new PictureWrapper(image);
                }
                catch (ExternalException)
                {
                    MelmetoMessageBox.Show(string.Format("Unable to update the photo.\n\nThis may be because the image is too big for the {0} field." + "\n" + "\n" + "The recommended size should not be larger than 96 x 96 pixels.", ImportToAttribute), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                UserWrapper userWrapper = new UserWrapper(filename, pw, ImportToAttribute, ExtraMatchingAttribute);
                wrappers.Add(new FileWrapper(userWrapper));

                ProcessFiles(wrappers);
            }
            finally
            {
                Busy = BusyState.Idle;
            }
        }

        /// <summary>
        /// Starts an outgoing drag of the selected photos as a file drop list, offering only Copy.
        /// DoDragDrop does not return until the drop finishes or is cancelled.
        /// </summary>
        private void CopyFilesOut()
        {
            Busy = BusyState.CopyFilesOut;
            try
            {
                List<string> paths = GetFilesToCopy(BusyState.CopyFilesOut);

                // Busy is checked again after GetFilesToCopy, and the drag is skipped if something
                // else changed it while the files were being gathered.
                if (Busy != BusyState.CopyFilesOut)
                {
                    return;
                }

                DataObject dataObject = new DataObject();
                dataObject.SetData(DataFormats.FileDrop, paths.ToArray());
                lvUsers.DoDragDrop(dataObject, DragDropEffects.Copy);
            }
            finally
            {
                Busy = BusyState.Idle;
            }
        }
    }
}
