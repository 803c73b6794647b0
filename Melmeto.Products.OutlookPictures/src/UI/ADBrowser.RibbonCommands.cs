/*
 * A ribbon window's event handlers drive every action the user can take on directory photos:
 * deleting them, importing files or folders through CopyFilesIn, switching views and photo
 * filters, storing image-processing choices in Parms, editing options, and running searches. The
 * shared Busy state decides which ribbon controls SetupButtons enables. Long loops also poll Busy
 * between items, so setting it to Stopping ends them. An in-flight asynchronous search is held in
 * _asyncLDESet, guarded by the _asyncLDESetDoor lock. PrepareListviewForNewScan must return true
 * before a new scan or a Find result may clear and refill the list. A full scan builds its
 * property list and filter and hands them to AsyncLocalDirectoryEntrySet.Create, while Find feeds
 * its picked entries straight into OnEntryFoundReal and OnSearchCompleteReal.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.DirectoryServices;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

#endregion

namespace Melmeto.Products.OutlookPictures.UI
{
    public partial class ADBrowser : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region DeleteSelected
        /// <summary>
        /// Allows user to delete the logo from the directory
        /// </summary>
        private void DeleteSelected()
        {
            // get all of the selected items in the main list view that
            // have an original image attached

            IEnumerable<ListViewItem> items =
                this.lvUsers.SelectedItems
                            .Cast<ListViewItem>()
                            .Where(lvi =>
                                       {
                                           // Only items whose Tag is a UserWrapper holding a real
                                           // picture pass, so rows that show the default
                                           // placeholder never cause a directory write. The query
                                           // is deferred: it is evaluated against SelectedItems
                                           // once by Count() and again by the foreach below.
                                           return (lvi.Tag is UserWrapper &&
                                                   ((UserWrapper)lvi.Tag).Picture != null &&
                                                   !((UserWrapper)lvi.Tag).Picture.IsDefaultImage);
                                       });
            // When nothing qualifies, for example when only users without photos are selected, the
            // method returns before the confirmation prompt and Busy is never changed.
            if (items.Count() == 0)
            {
                // no selected items so just exit
                return;
            }

            // confirm with user
            DialogResult dr =
                MelmetoMessageBox.Show(
                    "Are you sure you want to remove the selected photos(s) from the Active Directory?",
                    "Delete Photos",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2); ;
            // The prompt defaults to No (Button2), so only an explicit Yes reaches the deletions.
            if (dr == DialogResult.Yes)
            {
                // perform the deletions and refresh accordingly (in line with Add)
                Busy = ADBrowser.BusyState.Deleting;
                AcquireCredentials.SkipAll = false;

                StatusProgressUpdate("Deleting photos...");

                try
                {
                    // Items are processed one at a time. The Retry label re-runs the same item
                    // after a successful login, so that entry is tried again with the new
                    // credentials rather than skipped.
                    foreach (ListViewItem lvi in items)
                    {
                        Retry:
                        UserWrapper uw = null;

                        try
                        {
                            // Busy becomes Stopping when the Stop button is clicked. Because
                            // Application.DoEvents runs after each item, that click can be handled
                            // mid-loop, and this check then ends the run. The finally block still
                            // resets Busy to Idle.
                            if (Busy != ADBrowser.BusyState.Deleting)
                            {
                                // exiting because of user event
                                return;
                            }
                            // uw is declared outside the try so that the catch blocks can pass the
                            // same user to Login when asking for new credentials.
                            uw = (UserWrapper)lvi.Tag;

                            StatusProgressUpdate(
                                string.Format(CultureInfo.CurrentCulture, "Deleting photo for {0}", uw.Name));

                            // clear away the attribute in AD
                            DirectoryEntry de =
                                (string.IsNullOrEmpty(_adminUser))
                                    ? new DirectoryEntry(uw.LDE.LDAPPath)
                                    : new DirectoryEntry(uw.LDE.LDAPPath, _adminUser, _adminPassword);

                            // With _adminUser empty, the entry binds with the current security
                            // context; otherwise it uses the administrator name and password
                            // already gathered. Clearing the property removes every value of
                            // ImportToAttribute on that object.
                            de.Properties[ImportToAttribute].Clear();
                            // Nothing changes in the directory until CommitChanges sends the
                            // change. A wrong password or missing rights surfaces from this step
                            // or the bind before it, as the exceptions caught below.
                            DirectoryEntryCommit.CommitChanges(de, ImportToAttribute, _adminPassword);

                            // replace the image in the appropriate ImageList (large and/or small)
                            this.QuoteDeleteUnquoteListViewImage(this.lvUsers.Items[lvi.Index]);
                            // DoEvents lets the list repaint with the replaced picture and lets a
                            // Stop click be handled before the next item starts.
                            Application.DoEvents();
                        }
                        catch (DirectoryServicesCOMException directoryServicesCOMException)
                        {
                            // can come about if username or password wrong (or just did not try), or
                            // if the attribute does not exist to clear

                            // Errors
                            // -2146893044 the username and password were incorrect

                            if (directoryServicesCOMException.ExtendedError == -2146893044)
                            {
                                // user error whilst logging on
                                MelmetoMessageBox.Show("The supplied username and password were incorrect. Please try again",
                                    "Login Failure", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                                // Login receives the failing user and the action name. OK jumps
                                // back to Retry with the new credentials. Ignore pauses the
                                // progress bar and continues with the next item. Cancel pauses it
                                // and leaves the method, and the finally block still restores the
                                // idle state.
                                switch (this.Login(uw, "delete"))
                                {
                                    case DialogResult.OK:
                                        goto Retry;
                                    case DialogResult.Ignore:
                                        this.PauseProgressBar();
                                        break;
                                    case DialogResult.Cancel:
                                        this.PauseProgressBar();
                                        return;
                                }
                            }
                            else if (directoryServicesCOMException.ExtendedError == 8333)
                            {
                                // attribute does not exist, so just treat as success
                                this.QuoteDeleteUnquoteListViewImage(this.lvUsers.Items[lvi.Index]);
                            }
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // user specified has no rights to modify this particular user/contact
                            switch (this.Login(uw, "delete"))
                            {
                                // The same three outcomes as the bad-password case, reached here
                                // when the bound account has no rights on this particular object.
                                case DialogResult.OK:
                                    goto Retry;
                                case DialogResult.Ignore:
                                    this.PauseProgressBar();
                                    break;
                                case DialogResult.Cancel:
                                    this.PauseProgressBar();
                                    return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception ends the whole batch at the first failure and is shown
                    // once. Items already committed before it stay deleted.
                    ExceptionMessageBox.Show(ex);
                }
                finally
                {
                    // The finally block runs on every exit, including the early returns for Stop
                    // and Cancel, so Busy always ends at Idle.
                    Busy = BusyState.Idle;

                    // hide but do not stop the progress bar so if any requests
                    // to update it come in the system does not baulk
                    HideStatusProgress();
                    SetWarningNoneFound();
                }
            }
        }
        #endregion


        #region AddPictureOne
        private void AddPictureOne()
        {
            // _addOneDoor blocks re-entry: if a second request arrives while the dialog or import
            // from the first is still running, it returns at once.
            if (_addOneDoor == true)
            {
                // double entry
                return;
            }

            try
            {
                // The flag is set inside the try so the finally always clears it, even when the
                // dialog or the import throws. Otherwise single-file adds would stay blocked for
                // the rest of the session.
                _addOneDoor = true;

                if (dlgBrowserFile.ShowDialog(this) == DialogResult.OK)
                {
                    // Every file picked in the dialog goes to CopyFilesIn as one batch.
                    this.CopyFilesIn(dlgBrowserFile.FileNames.ToArray());
                    // The progress area is hidden only after a confirmed dialog; cancelling leaves
                    // it untouched.
                    HideStatusProgress();
                }
            }
            catch (Exception exception)
            {
                // Errors from the dialog or the import are shown here and not propagated, so the
                // click handler that called this method never sees them.
                ExceptionMessageBox.Show(exception);
            }
            finally
            {
                _addOneDoor = false;
            }
        }
        #endregion

        #region AddPictureMany
        private void AddPictureMany()
        {
            if (this.dlgBrowserFolder.ShowDialog(this) == DialogResult.OK)
            {
                // The chosen folder path is wrapped in a one-element array. CopyFilesIn therefore
                // receives either file paths from AddPictureOne or a single folder path from here,
                // in the same array form.
                this.CopyFilesIn(new[] { this.dlgBrowserFolder.SelectedPath });
                HideStatusProgress();
            }
        }
        #endregion


        #region btnDelete_ItemClick
        /// <summary>
        /// Delete the selected logo from the directory
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.DeleteSelected();
            // This runs after every DeleteSelected call, including the early returns where no item
            // qualified or the user answered No.
            SetWarningNoneFound();
        }
        #endregion

        #region btnAddSingle2_Click
        /// <summary>
        /// Add a new logo to the directory
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnAddSingle2_Click(object sender, EventArgs e)
        {
            this.AddPictureOne();
        }
        #endregion

        #region btnAddMany2_Click
        /// <summary>
        /// Add a new logo to the directory
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnAddMany2_Click(object sender, EventArgs e)
        {

            this.AddPictureMany();
        }
        #endregion

        #region btnScanAD2_Click
        private void btnScanAD2_Click(object sender, EventArgs e)
        {
            // The scan starts only when ShowOUPicker returns true.
            if (this.ShowOUPicker())
            {
                this.SearchADForPictures();
            }
        }
        #endregion


        #region btnAbout_ItemClick
        /// <summary>
        /// Displays the about boz
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The using block disposes the about box once the modal dialog closes.
            using (AboutBox ab = new AboutBox())
            {
                ab.ShowDialog(this);
            }
        }
        #endregion


        #region mnuViews_ItemClick
        private void mnuViews_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each click cycles the view from Details to LargeIcon to Tile and back to Details.
            // Any other View value matches no case and is left as it is, though TickView and the
            // column setup still run.
            switch (this.lvUsers.View)
            {
                case View.Details:
                    this.lvUsers.View = View.LargeIcon;
                    break;
                case View.LargeIcon:
                    this.lvUsers.View = View.Tile;
                    break;
                case View.Tile:
                    this.lvUsers.View = View.Details;
                    break;
            }

            this.TickView();
            this.SetupColumnsAndGroupingAndSorting();
        }


        private void chkViewDetail_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Only the details handler re-runs the column, grouping and sorting setup; the large
            // icon and tile handlers below only change the view and the ticks.
            this.lvUsers.View = View.Details;
            this.SetupColumnsAndGroupingAndSorting();
            this.TickView();
        }


        private void chkViewLargeIcons_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.lvUsers.View = View.LargeIcon;
            this.TickView();
        }


        private void chkViewTile_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.lvUsers.View = View.Tile;
            this.TickView();
        }


        private void SetupColumnsAndGroupingAndSorting()
        {
            // Autosizing columns to their content and stretching the last column only matter in
            // Details. Every view then reapplies grouping and sorting with false, whereas the
            // grouping and column-click handlers pass true.
            if (this.lvUsers.View == View.Details)
            {
                this.lvUsers.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                this.lvUsers.LastColumnFillsWidth = true;
            }

            this.SetListViewGroupsIfNeedAndThenSort(false);
        }


        private void TickView()
        {
            // All three checks are cleared first so that exactly one ends up ticked, like a radio
            // group. If the view is none of the three, all stay unticked.
            chkViewDetail.Checked = chkViewLargeIcons.Checked = chkViewTile.Checked = false;

            switch (this.lvUsers.View)
            {
                case View.Details:
                    chkViewDetail.Checked = true;
                    break;
                case View.LargeIcon:
                    chkViewLargeIcons.Checked = true;
                    break;
                case View.Tile:
                    chkViewTile.Checked = true;
                    break;
            }
        }
        #endregion

        #region btnGroupByOrganizationalUnit_ItemClick
        /// <summary>
        /// Group the items of the ListView back by Organizational Unit.
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnGroupByOrganizationalUnit_ItemClick(object sender, ItemClickEventArgs e)
        {
            GroupByOrganizationalUnit = this.btnGroupByOrganizationalUnit.Checked;

            // changing the grouping does not require a rescan
            this.SetListViewGroupsIfNeedAndThenSort(true);
        }
        #endregion


        #region mnuUsers_ValueOnUI
        private DisplayUsersWithOrWithoutPhotoOptions mnuUsers_ValueOnUI()
        {
            // WithPhoto takes precedence over WithoutPhoto. Both is returned whenever neither of
            // those two is ticked, whether or not chkDisplayBoth is ticked.
            DisplayUsersWithOrWithoutPhotoOptions value = DisplayUsersWithOrWithoutPhotoOptions.Both;

            if (chkDisplayWithPhoto.Checked)
            {
                value = DisplayUsersWithOrWithoutPhotoOptions.WithPhoto;
            }
            else if (chkDisplayWithoutPhoto.Checked)
            {
                value = DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto;
            }

            return value;
        }
        #endregion


        #region mnuUsers_CheckChanged
        private void mnuUsers_CheckChanged(object sender, ItemClickEventArgs e)
        {
            DisplayUsersWithOrWithoutPhotoOptions newValue = DisplayUsersWithOrWithoutPhotoOptions.Both;
            // The clicked item decides the new value. Any item other than the two photo checks,
            // chkDisplayBoth included, maps to Both.
            if (e.Item.Equals(this.chkDisplayWithPhoto))
            {
                newValue = DisplayUsersWithOrWithoutPhotoOptions.WithPhoto;
            }
            else if (e.Item.Equals(this.chkDisplayWithoutPhoto))
            {
                newValue = DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto;
            }

            bool research = false;
            // The comparison must come before TickPhotoOptions, because that call overwrites
            // DisplayUsersWithOrWithoutPhoto with newValue and the difference would be lost.
            // Example: the current value is WithPhoto and WithoutPhoto is clicked, so research is
            // true and a rescan follows. Clicking WithPhoto while WithPhoto is already set only
            // resets the ticks.
            if (this.DisplayUsersWithOrWithoutPhoto != newValue)
            {
                research = true;
            }

            this.TickPhotoOptions(newValue);

            if (research)
            {
                this.SearchADForPictures();
            }
        }
        #endregion

        #region chkUsers_ItemClick
        private void chkUsers_ItemClick(object sender, ItemClickEventArgs e)
        {
            DisplayUsersWithOrWithoutPhotoOptions newValue = DisplayUsersWithOrWithoutPhotoOptions.WithPhoto;

            // The cycle runs WithPhoto, WithoutPhoto, Both and back. It starts from what the ticks
            // show, not from DisplayUsersWithOrWithoutPhoto, and unlike mnuUsers_CheckChanged it
            // always rescans.
            switch (this.mnuUsers_ValueOnUI())
            {
                case DisplayUsersWithOrWithoutPhotoOptions.WithPhoto:
                    newValue = DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto;
                    break;
                case DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto:
                    newValue = DisplayUsersWithOrWithoutPhotoOptions.Both;
                    break;
                case DisplayUsersWithOrWithoutPhotoOptions.Both:
                    newValue = DisplayUsersWithOrWithoutPhotoOptions.WithPhoto;
                    break;
            }

            TickPhotoOptions(newValue);

            SearchADForPictures();
        }


        private void TickPhotoOptions(DisplayUsersWithOrWithoutPhotoOptions newValue)
        {
            // All three ticks are cleared, the value is stored, and then the one matching tick is
            // set, which keeps the property and the ticks in step.
            chkDisplayWithPhoto.Checked = chkDisplayWithoutPhoto.Checked = chkDisplayBoth.Checked = false;
            DisplayUsersWithOrWithoutPhoto = newValue;

            switch (newValue)
            {
                case DisplayUsersWithOrWithoutPhotoOptions.WithPhoto:
                    chkDisplayWithPhoto.Checked = true;
                    break;
                case DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto:
                    chkDisplayWithoutPhoto.Checked = true;
                    break;
                case DisplayUsersWithOrWithoutPhotoOptions.Both:
                    chkDisplayBoth.Checked = true;
                    break;
            }
        }
        #endregion


        #region btnFind_ItemClick
        /// <summary>
        /// Performs a search of the directory and brings back a single listing to the ListView
        /// when selected, rather than the whole lot.
        /// </summary>
        /// <param name="sender">Object originating send the event</param>
        /// <param name="e">Event arguments</param>
        private void btnFind_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (DirectoryEntryPickerForm dlg = new DirectoryEntryPickerForm())
            {
                // just search for single user to add
                //
                dlg.PickerPanel.DirectoryEntryPicker.MultiSelect = false;
                // The picker allows a single selection and does not fill itself. It uses the
                // scan's filter builder with true passed in and the same property list, so a found
                // entry carries the attributes the list view needs.
                dlg.PickerPanel.AutoFill = false;
                dlg.PickerPanel.DirectoryEntryPicker.Filter = this.BuildLDAPFilter(true);
                dlg.PickerPanel.DirectoryEntryPicker.RequiredProperties = this.BuildSearchProperties();
                dlg.PickerPanel.DirectoryEntryPicker.SearchRoot = LDESearchRoot;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Busy = BusyState.Scanning;

                    // Preparation fails while an asynchronous scan is still running. Busy returns
                    // to Idle so the ribbon becomes usable again, and the current list items are
                    // left in place.
                    if (!this.PrepareListviewForNewScan())
                    {
                        Busy = BusyState.Idle;
                        return;
                    }

                    bool doClear = true;

                    StatusBarUpdate(null);

                    List<LocalDirectoryEntry> foundDEs = new List<LocalDirectoryEntry>();

                    foreach (object de in dlg.SelectedItems)
                    {
                        //only add if something has been selected.  This is to stop wildcard and blank attempts at a search
                        if (dlg.PickerPanel.DirectoryEntryPicker.SelectedItems.Count > 0)
                        {
                            LocalDirectoryEntry de2 = de as LocalDirectoryEntry;

                            // Selected objects that are not LocalDirectoryEntry instances are
                            // skipped without notice.
                            if (de2 != null)
                            {
                                foundDEs.Add(de2);
                                // Each accepted entry is kept in foundDEs for the status bar text
                                // below and passed to OnEntryFoundReal wrapped in
                                // DirectoryEntryFoundEventArgs.
                                OnEntryFoundReal(new DirectoryEntryFoundEventArgs(de2));

                                // doClear makes ShowingSearchResults get set only once, on the
                                // first accepted entry. SetupButtons reads that flag to disable
                                // the users menu while search results are shown.
                                if (doClear)
                                {
                                    doClear = false;
                                    ShowingSearchResults = true;
                                }
                            }
                        }
                    }

                    // now fire the equiv of search complete
                    //
                    OnSearchCompleteReal();

                    // OnSearchCompleteReal has already run even when nothing was accepted. The
                    // status bar shows the full parent path of the first found entry; with none
                    // found it keeps the state set by StatusBarUpdate(null) earlier.
                    if (foundDEs.Count > 0)
                    {
                        LocalDirectoryEntryPresentation presentation = new LocalDirectoryEntryPresentation(foundDEs[0]);
                        string parentDirectoryEntryPath = presentation.FullParentDisplayPath;
                        StatusBarUpdate(parentDirectoryEntryPath);
                    }
                }
            }
        }
        #endregion

        private void chkGreyScale_EditValueChanged(object sender, EventArgs e)
        {
            // EditValue is cast straight to bool, so the editor must hold a bool value.
            this.Parms.Greyscale = (bool)this.chkGreyScale.EditValue;
        }

        private void chkGreyScale_ItemPress(object sender, ItemClickEventArgs e)
        {
            // Pressing the item flips EditValue, and the EditValueChanged handler above copies the
            // change into Parms.
            this.chkGreyScale.EditValue = !((bool)this.chkGreyScale.EditValue);
        }

        private void chkKeepSize_EditValueChanged(object sender, EventArgs e)
        {
            // KeepSize also decides which sizing controls SetupButtons enables, so the buttons are
            // refreshed straight after.
            this.Parms.KeepSize = (bool)this.chkKeepSize.EditValue;
            this.SetupButtons();
        }

        private void chkKeepSize_ItemPress(object sender, ItemClickEventArgs e)
        {
            this.chkKeepSize.EditValue = !((bool)this.chkKeepSize.EditValue);
        }

        private void txtImageWidth_EditValueChanged(object sender, EventArgs e)
        {
            // int.Parse cannot fail after a true result, because ValidateSize returns true only
            // once TryParse has succeeded. On rejection the editor is set back to the stored
            // width: typing 500 with a stored width of 96 shows the error and restores 96. The
            // height in Parms.Size is kept as it was.
            if (this.ValidateSize(this.txtImageWidth.EditValue.ToString()))
            {
                this.Parms.Size = new Size(int.Parse(this.txtImageWidth.EditValue.ToString()), this.Parms.Size.Height);
            }
            else
            {
                this.txtImageWidth.EditValue = this.Parms.Size.Width;
            }
        }

        private void txtImageHeight_EditValueChanged(object sender, EventArgs e)
        {
            if (this.ValidateSize(this.txtImageHeight.EditValue.ToString()))
            {
                // Same pattern for height: a valid value replaces only the height, and an invalid
                // one restores the stored height.
                this.Parms.Size = new Size(this.Parms.Size.Width, int.Parse(this.txtImageHeight.EditValue.ToString()));
            }
            else
            {
                this.txtImageHeight.EditValue = this.Parms.Size.Height;
            }
        }

        private bool ValidateSize(string stringValue)
        {
            try
            {
                int temp;
                // Non-numeric text becomes a FormatException so it shares the message in the catch
                // block. The accepted range is 30 to 300 inclusive: 29 and 301 are rejected, while
                // 30 and 300 pass.
                if (!(int.TryParse(stringValue, out temp)))
                {
                    throw new FormatException();
                }
                if (temp < 30)
                {
                    MelmetoMessageBox.Show("Value is too small.\n\nEnter a number between 30-300 pixels.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                if (temp > 300)
                {
                    MelmetoMessageBox.Show("Value is too big.\n\nEnter a number between 30-300 pixels.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                this.Parms.Size = new Size(this.Parms.Size.Width, int.Parse(this.txtImageHeight.EditValue.ToString()));
                return true;
            }
            catch (FormatException)
            {
                MelmetoMessageBox.Show(string.Format("'{0}' is not a valid value.\n\nEnter a number between 30-300.", stringValue), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        private void chkLandscapeFit_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Fit and fill behave as a pair of radio buttons: the clicked item is ticked, the
            // other is cleared, and then SettingsFromUI is called so the new choice is picked up.
            this.chkLandscapeFit.Checked = true;
            this.chkLandscapeFill.Checked = false;
            this.SettingsFromUI();
        }

        private void chkLandscapeFill_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.chkLandscapeFit.Checked = false;
            this.chkLandscapeFill.Checked = true;
            this.SettingsFromUI();
        }

        private void chkPortraitFill_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Same pairing for the portrait options.
            this.chkPortraitFill.Checked = true;
            this.chkPortraitFit.Checked = false;
            this.SettingsFromUI();
        }

        private void chkPortraitFit_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.chkPortraitFill.Checked = false;
            this.chkPortraitFit.Checked = true;
            this.SettingsFromUI();
        }

        private void chkDisableAllProcessing_EditValueChanged(object sender, EventArgs e)
        {
            this.Parms.DisableAllPreprocessing = (bool)this.chkDisableAllProcessing.EditValue;
        }

        private void chkDisableAllProcessing_ItemPress(object sender, ItemClickEventArgs e)
        {
            // SetupButtons reads Parms.DisableAllPreprocessing, which the EditValueChanged handler
            // keeps in step with this check, to enable or disable the sizing, orientation,
            // greyscale, keep-size and format controls.
            this.chkDisableAllProcessing.EditValue = !((bool)this.chkDisableAllProcessing.EditValue);
            this.SetupButtons();
        }

        private void cmbSaveAs_EditValueChanged(object sender, EventArgs e)
        {
            // The combo text must match an ImageFormatsAvailiable member name exactly; otherwise
            // Enum.Parse throws ArgumentException.
            this.Parms.ImageFormat = (ImageFormatsAvailiable)Enum.Parse(typeof(ImageFormatsAvailiable), this.cmbImageFormat.EditValue.ToString());
        }

        #region RibbonForm Management

        private void btnScanAD_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.ShowOUPicker())
            {
                this.SearchADForPictures();
            }
        }

        private void btnStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            // This only changes the state. Loops such as the one in DeleteSelected poll Busy and
            // end themselves once it no longer equals their own state.
            this.Busy = ADBrowser.BusyState.Stopping;
        }

        /// <summary>
        /// Stops the currently running search
        /// </summary>
        private void StopSearch()
        {
            // A non-null _asyncLDESet means a search is in flight. The lock is shared with
            // PrepareListviewForNewScan, SearchADForPictures and column sorting, so a stop cannot
            // interleave with a search being created or the list being cleared.
            lock (_asyncLDESetDoor)
            {
                if (_asyncLDESet != null)
                {
                    _asyncLDESet.Stop();
                    CleanupSearcher();
                }
            }
        }
        #endregion

        #region btnBrowseADRoot_ItemClick

        private void btnBrowseADRoot_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ShowOptionsForm();
        }
        #endregion


        #region pnlWarning_Click
        private void pnlWarning_Click(object sender, EventArgs e)
        {
            this.ShowOptionsForm();
        }


        private void lblWarning_Click(object sender, EventArgs e)
        {
            this.pnlWarning_Click(sender, e);
        }


        private void ShowOptionsForm()
        {
            Options dlgOptions = new Options();
            // The dialog starts from the current settings. Cancel returns before anything is
            // applied and without a rescan.
            dlgOptions.LDESearchRoot = LDESearchRoot;
            dlgOptions.CurrentDC = CurrentDC;
            dlgOptions.IncludeSubfolders = IncludeSubfolders;
            dlgOptions.ShowDisabled = ShowDisabled;
            dlgOptions.ImportToAttribute = ImportToAttribute;
            dlgOptions.DomainControllers = DomainControllers;
            dlgOptions.ExtraMatchingAttribute = ExtraMatchingAttribute;

            if (dlgOptions.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            // DomainControllers is handed to the dialog but not read back; the other settings are
            // copied back under a wait cursor.
            using (new WaitCursor())
            {
                CurrentDC = dlgOptions.CurrentDC;
                this.IncludeSubfolders = dlgOptions.IncludeSubfolders;
                this.ShowDisabled = dlgOptions.ShowDisabled;
                LDESearchRoot = dlgOptions.LDESearchRoot;

                CurrentDC = dlgOptions.CurrentDC;
                ImportToAttribute = dlgOptions.ImportToAttribute;
                ExtraMatchingAttribute = dlgOptions.ExtraMatchingAttribute;

                // The caption is a format string with ImportToAttribute as argument zero, so the
                // title bar names the attribute photos are written to.
                this.Text = String.Format(_titleBarCaption, ImportToAttribute);
            }

            // Every confirmed options dialog triggers a full rescan, even when nothing changed,
            // followed by the multiple-domain-controller warning check.
            SearchADForPictures();
            SetWarningMultiDC();

            StatusBarUpdate(null);
        }
        #endregion


        #region btnRefresh_ItemClick
        private void btnRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.SearchADForPictures();
        }
        #endregion

        private void lvUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetupButtons();
        }

        private void lvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The lock is held so that re-sorting cannot interleave with a search that is creating
            // or clearing the list under the same lock.
            lock (_asyncLDESetDoor)
            {
                // Clicking the column that is already sorted flips the direction; any other column
                // starts ascending. Clicking column 2 three times gives ascending, descending,
                // ascending, and then clicking column 0 starts ascending again.
                if (ListViewSorting == e.Column)
                {
                    // got called twice - flip over the way it is being
                    // sorted by
                    ListViewSortingAscending = !ListViewSortingAscending;
                }
                else
                {
                    ListViewSortingAscending = true;
                }

                this.lvUsers.SortingHeaders = ListViewSortingAscending ?
                                            SortOrder.Ascending : SortOrder.Descending;
                ListViewSorting = e.Column;
                this.lvUsers.SortingHeadersColumnIndex = ListViewSorting;
                this.SetListViewGroupsIfNeedAndThenSort(true);
            }
        }

        private void ribMain_ShowCustomizationMenu(object sender, DevExpress.XtraBars.Ribbon.RibbonCustomizationMenuEventArgs e)
        {
            // Setting this to false suppresses the ribbon's customization menu.
            e.ShowCustomizationMenu = false;
        }

        #region SetupButtons
        private void SetupButtons()
        {
            // Idle enables the general commands and then layers on the processing options. Any
            // busy state disables almost everything instead.
            if (Busy == ADBrowser.BusyState.Idle)
            {
                btnAddMany.Enabled = true;
                btnAddMany2.Enabled = true;
                btnAddSingle.Enabled = true;
                btnAddSingle2.Enabled = true;
                mnuViews.Enabled = true;
                mnuUsers.Enabled = !ShowingSearchResults;
                btnSearch.Enabled = true;

                cmbImageFormat.Enabled = true;
                chkDisableAllProcessing.Enabled = true;

                btnStop.Enabled = false;
                btnScanAD.Enabled = true;
                btnScanAD2.Enabled = true;
                btnRefresh.Enabled = true;
                btnOptions.Enabled = true;

                chkGreyScale.Enabled = true;
                chkKeepSize.Enabled = true;

                // With all preprocessing disabled, sizing, orientation, greyscale, keep size and
                // format are switched off. The keep-size block below is then skipped because
                // chkKeepSize is no longer enabled.
                if (this.Parms.DisableAllPreprocessing == true)
                {
                    this.mnuLandscapeOptions.Enabled = false;
                    this.mnuPortraitOptions.Enabled = false;
                    this.txtImageHeight.Enabled = false;
                    this.txtImageWidth.Enabled = false;

                    this.chkGreyScale.Enabled = false;
                    this.chkKeepSize.Enabled = false;
                    this.cmbImageFormat.Enabled = false;

                }
                else
                {
                    this.mnuLandscapeOptions.Enabled = true;
                    this.mnuPortraitOptions.Enabled = true;
                    this.txtImageHeight.Enabled = true;
                    this.txtImageWidth.Enabled = true;

                    this.chkGreyScale.Enabled = true;
                    this.chkKeepSize.Enabled = true;
                    this.cmbImageFormat.Enabled = true;
                }


                // Keep size and disable-all lock each other out. When keep size is on, width,
                // height, orientation and chkDisableAllProcessing are disabled; when disable-all
                // is on, the block above has already disabled chkKeepSize. Example: KeepSize true
                // and DisableAllPreprocessing false, so the first block enables everything and
                // this block then disables the sizing controls and disable-all.
                if (this.chkKeepSize.Enabled == true)
                {
                    if (this.Parms.KeepSize == true)
                    {
                        this.mnuLandscapeOptions.Enabled = false;
                        this.mnuPortraitOptions.Enabled = false;
                        this.txtImageHeight.Enabled = false;
                        this.txtImageWidth.Enabled = false;
                        this.chkDisableAllProcessing.Enabled = false;
                    }
                    else
                    {
                        this.mnuLandscapeOptions.Enabled = true;
                        this.mnuPortraitOptions.Enabled = true;
                        this.txtImageHeight.Enabled = true;
                        this.txtImageWidth.Enabled = true;
                        this.chkDisableAllProcessing.Enabled = true;
                    }
                }

                // Delete is enabled for any selection, including rows without a real photo;
                // DeleteSelected filters those out itself.
                if (this.lvUsers.SelectedItems.Count == 0)
                {
                    btnDelete.Enabled = false;
                }
                else
                {
                    btnDelete.Enabled = true;
                }

                btnAbout.Enabled = true;
            }
            else
            {
                // working - disable the buttons appropriately
                btnAddMany.Enabled = false;
                btnAddMany2.Enabled = false;
                btnAddSingle.Enabled = false;
                btnAddSingle2.Enabled = false;
                mnuViews.Enabled = false;
                mnuUsers.Enabled = false;
                btnSearch.Enabled = false;

                cmbImageFormat.Enabled = false;
                chkDisableAllProcessing.Enabled = false;

                // Stop is enabled in every busy state except CopyFilesOut. In that state btnStop
                // keeps whatever enabled state it already had.
                if (Busy != ADBrowser.BusyState.CopyFilesOut)
                {
                    btnStop.Enabled = true;
                }
                btnScanAD.Enabled = false;
                btnScanAD2.Enabled = false;
                btnRefresh.Enabled = false;
                btnOptions.Enabled = false;

                chkGreyScale.Enabled = false;
                chkKeepSize.Enabled = false;

                this.mnuLandscapeOptions.Enabled = false;
                this.mnuPortraitOptions.Enabled = false;
                this.txtImageHeight.Enabled = false;
                this.txtImageWidth.Enabled = false;

                btnDelete.Enabled = false;
                btnAbout.Enabled = false;
            }
        }
        #endregion


        #region PrepareListviewForNewScan
        public bool PrepareListviewForNewScan()
        {
            // These steps run before the lock, so the warning is hidden, the progress image shown
            // and the count reset even when false is returned. DoEvents paints these changes
            // before the clearing work starts.
            _recordCount = 0;
            pnlWarningNoUsers.Visible = false;
            picProgress.Visible = true;

            Application.DoEvents();

            lock (_asyncLDESetDoor)
            {
                // A non-null _asyncLDESet means an earlier search has not finished or been cleaned
                // up. Returning false leaves the current items and images in place, and callers
                // abandon their own scan.
                if (_asyncLDESet != null)
                {
                    return false;
                }

                ShowingSearchResults = false;
                // Items, groups, the _groups collection and both image lists are cleared together,
                // so images added afterwards start again at index zero in both lists.
                this.lvUsers.Items.Clear();
                this.lvUsers.Groups.Clear();
                _groups.Clear();
                this.lvUsers.LargeImageList.Images.Clear();
                this.lvUsers.SmallImageList.Images.Clear();
                this.lvUsers.Focus();
            }

            return true;
        }
        #endregion


        #region SearchADForPictures
        /// <summary>
        /// Performs the AD scan. Asynchronous (non-UI blocking)
        /// </summary>
        public void SearchADForPictures()
        {
            Busy = ADBrowser.BusyState.Scanning;

            // When another search is still running, this call does nothing further.
            if (!PrepareListviewForNewScan())
            {
                return;
            }

            // _asyncLDESet is assigned under the lock, so StopSearch and PrepareListviewForNewScan
            // see either no search or a fully created one. Results arrive at OnEntryFound and the
            // end of the search at OnSearchComplete. Results are sorted ascending on
            // properties[0], which BuildSearchProperties always fills with the display name.
            lock (_asyncLDESetDoor)
            {
                // ------
                // build properties
                StringCollection properties = BuildSearchProperties();

                // get filter as set on UI
                string ldapFilter = BuildLDAPFilter(false);

                StatusBarUpdate(null);

                // async search so no blocking of UI
                _asyncLDESet = AsyncLocalDirectoryEntrySet.Create(LDESearchRoot,
                                                                ldapFilter,
                                                                properties,
                                                                this.IncludeSubfolders,
                                                                OnEntryFound,
                                                                OnSearchComplete,
                                                                new System.DirectoryServices.SortOption(properties[0], System.DirectoryServices.SortDirection.Ascending));

            }

            StatusBarUpdate(null);
        }
        #endregion


        #region BuildSearchProperties
        /// <summary>
        /// Build the properties required to perform a search and build up the user list.
        /// </summary>
        /// <returns>StringCollection of properties</returns>
        private StringCollection BuildSearchProperties()
        {
            // The order matters: the display name must stay first because SearchADForPictures
            // sorts on the first entry. ImportToAttribute is requested so each result carries the
            // stored photo value.
            StringCollection properties = new StringCollection();
            // must have display name for the DirectoryEntryPresentation to work
            properties.Add(DirectoryAttributes.DisplayName);
            // username needed to access the encoded image via the user
            properties.Add(ImportToAttribute);
            // need to know whether it is a user or a group
            properties.Add(DirectoryAttributes.GroupType);
            // needed for grouping
            properties.Add("department");
            // needed for the user details in the mouse tip
            properties.Add("title");
            //needed to determine if AD account is Disabled
            properties.Add("msDS-UserAccountDisabled");

            // The extra matching attribute is appended only when it is set, so the collection
            // holds six names or seven.
            if (!String.IsNullOrEmpty(ExtraMatchingAttribute))
            {
                properties.Add(ExtraMatchingAttribute);
            }

            return properties;
        }
        #endregion
    }
}
