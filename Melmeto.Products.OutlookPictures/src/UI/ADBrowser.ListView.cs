/*
 * Lists directory users with their photos in a grouped, sortable list view, and moves those photos
 * to and from the clipboard through temporary files. AddToListView fills each row, creating a
 * group per parent container in _groups. It also records the container as a hidden "_groupKey"
 * sub-item, so SetListViewGroupsIfNeedAndThenSort can regroup and re-sort every row later. Copy,
 * delete and scan work sets Busy, and checks of Busy stop that work partway once the state
 * changes. Closing while busy sets Busy to Stopping, then tmCloseForm polls until Busy is Idle
 * again before the form really closes.
 */
namespace Melmeto.Products.OutlookPictures.UI
{
    #region using declarations

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using DevExpress.XtraBars.Ribbon;

    using Melmeto.Common.Imaging;
    using Melmeto.Common.Imaging.Icons;
    using Melmeto.Common.UI;
    using Melmeto.DirectoryServices;
    using Melmeto.DirectoryServices.UI;

    #endregion

    /// <summary>
    /// Builds the browser window for the AD Browser.
    /// </summary>
    public partial class ADBrowser : RibbonForm
    {
        /// <summary>
        /// Busy is CopyFilesOut while this runs, so GetFilesToCopy stops early if closing changes
        /// it to Stopping. The finally block sets Busy back to Idle even when writing the clipboard
        /// throws.
        /// </summary>
        private void CopyFilesToClipboard()
        {
            Busy = BusyState.CopyFilesOut;
            try
            {
                DataObject dob = new DataObject();

                // Used a copy to avoid breaking the list when its modified.
                System.Collections.Generic.List<string> draggingFiles = GetFilesToCopy(BusyState.CopyFilesOut);

                System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();

                // addedFilelist only becomes true when at least one temp file was made. If no
                // selected user has a real photo, nothing is put on the clipboard and its old
                // contents stay.
                bool addedFilelist = false;
                foreach (string fileName in draggingFiles)
                {
                    sc.Add(fileName);
                    addedFilelist = true;
                }
                if (addedFilelist) dob.SetFileDropList(sc);

                // This uses the same filter as GetFilesToCopy, so the single file and the image
                // belong to the same user. For example, with three users selected and two of them
                // on the default image, one file results, and First finds the one real photo.
                if (draggingFiles.Count == 1)
                {
                    UserWrapper userWrapper = lvUsers.SelectedItems.Cast<ListViewItem>()
                        .Select(lvi => lvi.Tag as UserWrapper)
                        .First(uw => uw != null && uw.Picture != null && !uw.Picture.IsDefaultImage);

                    dob.SetImage(userWrapper.Picture.CreateObject());
                }

                if (addedFilelist)
                    Clipboard.SetDataObject(dob);
            }
            finally
            {
                Busy = BusyState.Idle;
            }
        }

        /// <summary>
        /// Each selected user with a non-default picture is written to a TempFile, and its path is
        /// collected. Busy is checked before each user, and the list built so far is returned as
        /// soon as Busy no longer equals checkState.
        /// </summary>
        private List<string> GetFilesToCopy(BusyState checkState)
        {
            System.Collections.Generic.List<string> filesToCopy =
                new System.Collections.Generic.List<string>();

            foreach (ListViewItem item in lvUsers.SelectedItems.Cast<ListViewItem>().
                Where(lvi => (lvi.Tag is UserWrapper) &&
                        ((lvi.Tag as UserWrapper).Picture != null) &&
                        (!(lvi.Tag as UserWrapper).Picture.IsDefaultImage)))
            {
                if (this.Busy != checkState)
                    return filesToCopy;

                UserWrapper uw = (UserWrapper)item.Tag;

                // The extra attribute names the file only if it is configured, has at least one
                // value, and that value's ToString differs from its type's full name. The default
                // object.ToString returns the type name, which would make a useless file name, so
                // the CN is used instead.
                bool useExtraMatchingAttribute = false;
                if (!string.IsNullOrEmpty(ExtraMatchingAttribute) &&
                    uw.LDE.PropertyValues.ContainsKey(ExtraMatchingAttribute) &&
                        uw.LDE.PropertyValues[ExtraMatchingAttribute].Count > 0 &&
                        uw.LDE.PropertyValues[ExtraMatchingAttribute][0].GetType().FullName !=
                        uw.LDE.PropertyValues[ExtraMatchingAttribute][0].ToString())
                        useExtraMatchingAttribute = true;

                // When DisableAllPreprocessing is set, ImageFormatsAvailiable.Unknown is passed in
                // place of the configured image format.
                TempFile tempFile = new TempFile(
                    useExtraMatchingAttribute ? uw.LDE.PropertyValues[ExtraMatchingAttribute][0].ToString() : uw.LDE.CN,
                    uw.Picture, 
                    Parms.DisableAllPreprocessing ? ImageFormatsAvailiable.Unknown : Parms.ImageFormat);

                filesToCopy.Add(tempFile.FilePath);
            }

            return filesToCopy;
        }

        /// <summary>
        /// The using block also accepts a null image, which is what Clipboard.GetImage gives when
        /// the clipboard holds no image. The image is disposed once CopyFilesIn returns, so
        /// CopyFilesIn must not keep a reference to it.
        /// </summary>
        private void PasteContentsIn()
        {
            using (Image clipImage = Clipboard.GetImage())
            {
                CopyFilesIn(clipImage);
                HideStatusProgress();
            }
        }

        private void tmCopyFiles_Tick(object sender, EventArgs e)
        {
            // The timer is turned off first so it fires once per batch of dragged files. DoEvents
            // during the copy could otherwise let another tick run before this one ends.
            tmCopyFiles.Enabled = false;

            CopyFilesIn(_draggedFiles.ToArray());

            // The list is cleared only after CopyFilesIn has been given its own array copy of it.
            this._draggedFiles.Clear();

            this.HideStatusProgress();
        }

        /// <summary>
        /// When SkipAll is set, Ignore is returned and no dialog is shown. Otherwise the dialog
        /// opens filled in with the last admin user. The stored user and password are replaced only
        /// on OK, so Cancel keeps the earlier ones.
        /// </summary>
        private DialogResult Login(LocalDirectoryEntryPresentation currentUser, string action)
        {
            if (AcquireCredentials.SkipAll)
                return DialogResult.Ignore;

            using (AcquireCredentials login = new AcquireCredentials())
            {
                login.User = currentUser;
                login.Action = action;
                login.AdminUser = _adminUser;

                // The marquee is stopped while the modal dialog is open, so it does not look like
                // work is still going on.
                this.PauseProgressBar();
                DialogResult rsp = login.ShowDialog(this);

                if (rsp != DialogResult.OK)
                    return rsp;

                _adminUser = login.AdminUser;
                _adminPassword = login.AdminPassword;

                return rsp;
            }
        }

        /// <summary>
        /// Both overloads lead to the Stream overload. A byte array is wrapped in a new
        /// MemoryStream first.
        /// </summary>
        private ListViewItem AddToListView(UserWrapper wrapper)
        {
            return AddToListView(wrapper, wrapper.Picture.BackingStream);
        }

        private ListViewItem AddToListView(LocalDirectoryEntryPresentation ldePresentation, byte[] bytes)
        {
            return AddToListView(ldePresentation, new System.IO.MemoryStream(bytes));
        }

        /// <summary>
        /// Sub-items are added in column order: mail, title, department, distinguished name, then
        /// the group key. An empty string is used when a value is missing, so the column positions
        /// never shift.
        /// </summary>
        private ListViewItem AddToListView(LocalDirectoryEntryPresentation ldePresentation, Stream stm)
        {
            if (this.picProgress.Visible)
                this.picProgress.Visible = false;

            string displayName =
                ldePresentation.LDE.ObjectType == DirectoryServices.ObjectType.Person 
                ? ldePresentation.LDE.CN 
                : ldePresentation.Name;

            ListViewItem item = lvUsers.Items.Add(displayName);

            try
            {
                string nextPath = ldePresentation.FullParentDisplayPath;
                // The group is registered even when grouping is off, so turning grouping on later
                // can look up every item's group by its key.
                if (!_groups.ContainsKey(nextPath))
                {
                    //We haven't seen an Organisational Unit like this before.
                    ListViewGroup lvGroup = new ListViewGroup(nextPath);
                    _groups.Add(nextPath, lvGroup);
                    lvUsers.Groups.Add(lvGroup);
                }

                item.Group = GroupByOrganizationalUnit ? _groups[nextPath] : null;

                item.SubItems.Add(ldePresentation.LDE.Mail);

                if (((List<object>)ldePresentation.LDE.PropertyValues["title"]).Count > 0)
                {
                    // Title
                    object x = ((List<object>)ldePresentation.LDE.PropertyValues["title"])[0];
                    item.SubItems.Add(x.ToString());
                }
                else
                    item.SubItems.Add(string.Empty);

                if (((List<object>)ldePresentation.LDE.PropertyValues["department"]).Count > 0)
                {
                    //Department
                    object x = ((List<object>)ldePresentation.LDE.PropertyValues["department"])[0];
                    item.SubItems.Add(x.ToString());
                }
                else
                    item.SubItems.Add(string.Empty);

                // Internal stuff on backing onto the distinguished name 
                item.SubItems.Add(ldePresentation.LDE.DistinguishedName);

                // The name lets the regroup code find this sub-item by key instead of by its
                // position.
                ListViewItem.ListViewSubItem subItem = item.SubItems.Add(ldePresentation.FullParentDisplayPath);

                subItem.Name = "_groupKey";

                AddListViewImage(ldePresentation, stm, item);

                // Columns, grouping and sorting are set up again for each of the first four items
                // and then at every 50th. For example, this happens at counts 1 to 4, then at 50
                // and 100.
                if (lvUsers.Items.Count < 5 || lvUsers.Items.Count % 50 == 0)
                    SetupColumnsAndGroupingAndSorting();

                if (!lvUsers.Visible)
                    lvUsers.Visible = true;
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException goes on to the caller. Any other error is shown in
                // a message box, and the half-filled item is still returned.
                throw;
            }
            catch (Exception eee)
            {
                Melmeto.Common.UI.ExceptionMessageBox.Show(eee);
            }

            return item;
        }

        /// <summary>
        /// A ListView shows its groups in the order of its collection. So the groups are taken out,
        /// sorted by the current sort column and direction, and added back.
        /// </summary>
        private void SortListViewGroups()
        {
            lvUsers.BeginUpdate();

            ListViewGroup[] groups = lvUsers.Groups.Cast<ListViewGroup>().ToArray();
            lvUsers.Groups.Clear();

            Array.Sort(groups, new ListViewGroupHeaderSorter(ListViewSorting, ListViewSortingAscending));

            lvUsers.Groups.AddRange(groups);

            lvUsers.EndUpdate();
        }

        /// <summary>
        /// Every item is taken out of the list, given its group again from its "_groupKey" text,
        /// sorted, and added back. BeginUpdate and EndUpdate stop the list from repainting in
        /// between.
        /// </summary>
        private void SetListViewGroupsIfNeedAndThenSort(bool wantWaitCursor = true)
        {
            lvUsers.BeginUpdate();

            lvUsers.ShowGroups = true;

            WaitCursor wc = null;

            if (wantWaitCursor)
                wc = new WaitCursor();

            if (this.lvUsers.Items.Count > 0)
            {
                //Build a new list so that adding things in 'Group' order alone doesn't work properly.
                //Can shift groups around easily now.
                System.Collections.Generic.List<ListViewItem> items = new System.Collections.Generic.List<ListViewItem>();

                IComparer<ListViewItem> comparer;

                // Removing from the last index down means RemoveAt never shifts an item that has
                // not been visited yet. Insert at 0 keeps the original order. For A,B,C this
                // builds [C], then [B,C], then [A,B,C].
                for (int i = lvUsers.Items.Count - 1; i >= 0; i--)
                {
                    //Build end-to-front, to preserve the ordering
                    ListViewItem lvItem = this.lvUsers.Items[i];
                    lvUsers.Items.RemoveAt(i);
                    // The lookup throws if a key was never registered. AddToListView registers the
                    // key of every item it adds.
                    lvItem.Group = GroupByOrganizationalUnit ? _groups[lvItem.SubItems["_groupKey"].Text] : null;
                    items.Insert(0, lvItem);
                }

                if (GroupByOrganizationalUnit)
                    comparer = new ListViewItemWithinHeaderSorter(ListViewSorting, ListViewSortingAscending, this._groups);
                else
                    comparer = new ListViewItemSorter(ListViewSorting, ListViewSortingAscending);

                items.Sort(comparer);

                // The groups are put in order before the items are added back into them.
                if (GroupByOrganizationalUnit)
                    SortListViewGroups();

                lvUsers.Items.AddRange(items.ToArray());
            }

            // wc exists only when wantWaitCursor is true, so it is disposed under the same
            // condition.
            if (wantWaitCursor)
                wc.Dispose();
            wc = null;

            lvUsers.ShowGroups = GroupByOrganizationalUnit;

            lvUsers.EndUpdate();
        }

        /// <summary>
        /// A presentation that is not already a UserWrapper gets a new wrapper around the stream,
        /// and its directory status is set. An existing wrapper is used as it is.
        /// </summary>
        private void AddListViewImage(LocalDirectoryEntryPresentation ldePresentation, System.IO.Stream stm, ListViewItem item)
        {
            UserWrapper wrapper = ldePresentation as UserWrapper;
            if (wrapper == null)
            {
                wrapper = new UserWrapper(ldePresentation.LDE, new PictureWrapper(stm), ImportToAttribute, ExtraMatchingAttribute);
                // These users need updating each time for their ADstatus to be completely sorted out.
                wrapper.Picture.SetADStatus(ldePresentation.LDE);
            }

            this.AddListViewImage(wrapper, stm, item);
        }

        private void AddListViewImage(UserWrapper wrapper, System.IO.Stream stm, ListViewItem item)
        {
            item.Tag = wrapper;

            // When the picture is not valid, it is replaced on the wrapper by a bitmap of the
            // error icon at small icon size.
            if (!wrapper.Picture.IsImageValid)
            {
                VistaIcon bad = new VistaIcon(Melmeto.Products.OutlookPictures.Icons.error);
                wrapper.Picture = new PictureWrapper(bad.ToBitmap(IconImageFormat.PossibleSizes[(int)IconImageFormat.CommonIconSizes.Icon16x16]));
            }

            // The index is the large list's count before the new image is added, so it points at
            // that image. The same index is used for the small list, so each call should add one
            // image to each list.
            item.ImageIndex = lvUsers.LargeImageList.Images.Count;

            PictureWrapper wrapperToUse = wrapper.Picture ?? new PictureWrapper(wrapper.LDE, wrapper.Picture.BackingStream);

            MemoryStream largeStream = wrapperToUse.GetImageStream(lvUsers.LargeImageList.ImageSize);

            Image image = null;

            if (largeStream != null)
            {
                image = Image.FromStream(largeStream);
                lvUsers.LargeImageList.Images.Add(image);
            }

            MemoryStream smallStream = wrapperToUse.GetImageStream(lvUsers.SmallImageList.ImageSize);

            if (smallStream != null)
            {
                image = Image.FromStream(smallStream);
                lvUsers.SmallImageList.Images.Add(image);
            }
        }

        #region ContextMenuStrip

        /// <summary>
        /// While Busy is anything but Idle, every command is turned off. Delete needs at least one
        /// selected user with a non-default photo. Copy and cut need any selection, paste needs
        /// files or an image on the clipboard, and properties needs exactly one selected item.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (Busy == BusyState.Idle)
            {
                this.refreshToolStripMenuItem.Enabled = true;
                this.deleteToolStripMenuItem.Enabled = lvUsers.SelectedItems.Cast<ListViewItem>().
                    Where(lvi => (lvi.Tag is UserWrapper) && ((lvi.Tag as UserWrapper).Picture != null) && (!(lvi.Tag as UserWrapper).Picture.IsDefaultImage)).
                    Count() > 0;
                this.copyToolStripMenuItem.Enabled = (lvUsers.SelectedItems.Count > 0);
                this.cutToolStripMenuItem.Enabled = (lvUsers.SelectedItems.Count > 0);
                this.pasteToolStripMenuItem.Enabled = (Clipboard.ContainsFileDropList() || Clipboard.ContainsImage());
                this.propertiesToolStripMenuItem.Enabled = lvUsers.SelectedItems.Count == 1;
            }
            else
            {
                this.refreshToolStripMenuItem.Enabled = false;
                this.deleteToolStripMenuItem.Enabled = false;
                this.copyToolStripMenuItem.Enabled = false;
                this.cutToolStripMenuItem.Enabled = false;
                this.pasteToolStripMenuItem.Enabled = false;
                this.propertiesToolStripMenuItem.Enabled = false;
            }
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TestIfBusy())
            {
                // The copy runs first, so the temp files hold the current photos before
                // DeleteSelected removes them. The finally block in the copy sets Busy back to
                // Idle before the delete starts.
                CopyFilesToClipboard();
                DeleteSelected();
            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TestIfBusy())
                CopyFilesToClipboard();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TestIfBusy())
                PasteFromClipboard();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TestIfBusy())
                DeleteSelected();
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TestIfBusy())
                SearchADForPictures();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowPropertiesForm();
        }

        /// <summary>
        /// This expects at least one selected item, and casts its Tag to UserWrapper. The list's
        /// wrapper gets the new picture only when UICommit returns OK, so a failed save leaves the
        /// old picture showing.
        /// </summary>
        private void ShowPropertiesForm()
        {
            UserWrapper wrapper = (UserWrapper)lvUsers.SelectedItems[0].Tag;

            using (PropertiesForm pf = new PropertiesForm(Parms))
            {
                pf.User = wrapper;
                pf.ShowDialog(this);

                if (pf.NewPicture != null)
                {
                    //Show the picture wrappers stream
                    //Save it into the user here - if changed.
                    List<FileWrapper> LDEReplacements = new List<FileWrapper>();

                    // LDEResolved is set to the entry being edited, and the new picture goes in
                    // one replacement list for a single commit.
                    UserWrapper uw = 
                        new UserWrapper(pf.User.LDE, pf.NewPicture, ImportToAttribute, ExtraMatchingAttribute) 
                        { 
                            LDEResolved = pf.User.LDE 
                        };

                    LDEReplacements.Add(new FileWrapper(uw));

                    if (UICommit(LDEReplacements, 0, MessageBoxButtons.OK) == DialogResult.OK)
                        wrapper.Picture = pf.NewPicture;
                }
            }
        }

        #endregion

        #region ListView Events

        private void lvUsers_DoubleClick(object sender, EventArgs e)
        {
            if (lvUsers.SelectedItems.Count == 1)
            {
                ShowPropertiesForm();
            }
        }

        #endregion

        #region UI Functions

        /// <summary>
        /// Status labels read a single ampersand as a mnemonic prefix, so doubling it shows it as
        /// text. For example, "R&amp;D" becomes "R&amp;&amp;D".
        /// </summary>
        private string EncodeStringIncaseItContainsAmpersands(string encodeMe)
        {
            if (encodeMe.IndexOf("&") != -1)
                return encodeMe.Replace("&", "&&");
            else
                return encodeMe;
        }

        /// <summary>
        /// With no override, this shows the search root's full path and whether child containers
        /// are included. If that text runs past 150 characters, only "..." and the container's own
        /// name are shown, and the tooltip keeps the full path. With an override, the text is shown
        /// without the child-container note, and the tooltip is left as it was.
        /// </summary>
        private void StatusBarUpdate(string forgetWhatWasGoingToBeShownAsTheContainerInsteadShowThis = null)
        {
            string str = IncludeSubfolders ? "Including all child containers" : "Excluding child containers";

            if (forgetWhatWasGoingToBeShownAsTheContainerInsteadShowThis == null)
            {
                Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation ldep = new Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation(LDESearchRoot);

                lblStatusOU.Text = string.Format("OU / Container: {0} ({1})", EncodeStringIncaseItContainsAmpersands(ldep.FullDisplayPath), str);

                if (lblStatusOU.Text.Length > 150)
                    lblStatusOU.Text = string.Format("OU / Container: ...{0} ({1})", EncodeStringIncaseItContainsAmpersands(ldep.Name), str);

                lblStatusOU.ToolTipText = ldep.FullDisplayPath;
            }
            else
                lblStatusOU.Text = string.Format("OU / Container: {0}", EncodeStringIncaseItContainsAmpersands(forgetWhatWasGoingToBeShownAsTheContainerInsteadShowThis));

            lblStatusDC.Text = (CurrentDC == string.Empty) ? string.Empty : string.Format("Domain Controller: {0}", CurrentDC);

            // The domain controller label is shown once it has text, and this method never hides
            // it.
            if (!lblStatusDC.Visible && !string.IsNullOrEmpty(lblStatusDC.Text))
                lblStatusDC.Visible = true;
        }

        private void HideStatusProgress()
        {
            //Used in place of having it hard coded in where the busy finishes.
            lblStatusProgress.Visible = false;
            // Both the label and the bar are hidden, and StatusProgressUpdate shows them again.
            prgProgress.Visible = false;
        }

        private void StatusProgressUpdate(string msg)
        {
            if (!prgProgress.Visible)
                prgProgress.Visible = true;

            if (!lblStatusProgress.Visible)
                lblStatusProgress.Visible = true;

            StartProgressBar();

            lblStatusProgress.Text = msg;
            // DoEvents repaints the label and runs the marquee during long work on the UI thread.
            // It also handles other messages, such as clicks and timer ticks, which is why the
            // command handlers check Busy.
            Application.DoEvents();
        }

        private void PauseProgressBar()
        {
            // A speed of 0 freezes the marquee, and StartProgressBar sets it back to 50.
            if (prgProgress.MarqueeAnimationSpeed > 0)
                prgProgress.MarqueeAnimationSpeed = 0;
        }

        private void StartProgressBar()
        {
            if (prgProgress.MarqueeAnimationSpeed == 0)
                prgProgress.MarqueeAnimationSpeed = 50;
        }

        private void SetWarningNoneFound()
        {
            // Only one of the list and the "no users" panel is visible at a time, chosen by
            // whether the list has items.
            if (lvUsers.Items.Count == 0)
            {
                if (lvUsers.Visible)
                    lvUsers.Visible = false;

                if (!pnlWarningNoUsers.Visible)
                    pnlWarningNoUsers.Visible = true;
            }
            else
            {
                if (!lvUsers.Visible)
                    lvUsers.Visible = true;

                if (pnlWarningNoUsers.Visible)
                    pnlWarningNoUsers.Visible = false;
            }

            Application.DoEvents();
        }

        #endregion

        private void tmShowBanner_Tick(object sender, EventArgs e)
        {
            // This timer is meant to fire once, so it is turned off before the banner is shown.
            tmShowBanner.Enabled = false; //just in case its still enabled, so its not triggered by error.
            ShowBanner();
        }

        private void ADBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While busy, the close is always cancelled. If the user answers Yes, Busy becomes
            // Stopping and tmCloseForm keeps polling, so running work can stop and set Busy back
            // to Idle.
            if (this.Busy != BusyState.Idle) //We're waiting for a process to finish e.g. paste
            {
                string str = string.Empty;
                switch (this.Busy)
                {
                    case BusyState.CopyFilesIn:
                        str = "Outlook Photos is still copying photos into the AD.\n\nAre you sure you want to close?";
                        break;
                    case BusyState.CopyFilesOut:
                        str = "Outlook Photos is still copying photos from the AD.\n\nAre you sure you want to close?";
                        break;
                    case BusyState.Deleting:
                        str = "Outlook Photos is still deleting photos from the AD.\n\nAre you sure you want to close?";
                        break;
                    case BusyState.Scanning:
                        str = "Outlook Photos is still scanning the AD for existing photos.\n\nAre you sure you want to close?";
                        break;
                    default:
                        str = "Outlook Photos is busy.\n\nAre you sure you want to close?";
                        break;
                }

                if (MelmetoMessageBox.Show(str, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    //Wait for whatever's going on stop, not really knowing when that will be
                    //and just let the timer panic until the application finishes what its doing and
                    //polls continously to see when it's idle (in addition to showing status off 'stopping' blah blah)
                    this.Busy = BusyState.Stopping;
                    this.tmCloseForm.Enabled = true;
                    e.Cancel = true;
                    return;
                }
                else
                    e.Cancel = true;

                return;
            }

            try
            {
                // When idle, settings are saved and the temp file folder is deleted. Any failure
                // is ignored so that closing still goes ahead.
                this.SettingsSave();

                if (Directory.Exists(TempFile.RootPath))
                    Directory.Delete(TempFile.RootPath, true);
            }
            catch (Exception) { } // its exiting, so if it can't get done, oh well...
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method, and the building of their
        /// arguments, are left out of non-DEBUG builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void ShowException(Exception ex)
        {
            ExceptionMessageBox.Show(ex);
        }

        private void tmCloseForm_Tick(object sender, EventArgs e)
        {
            // Close runs FormClosing again, this time in its idle branch, so settings are saved
            // and temp files are removed.
            if (this.Busy == BusyState.Idle)
                this.Close();
        }
    }
}
