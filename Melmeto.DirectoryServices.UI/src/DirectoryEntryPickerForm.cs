/*
 * Runs a modal dialog around the picker panel so callers can pick directory entries and get them
 * back after it closes. The static helpers create the dialog and set the picker's multi-select
 * mode, LDAP filter, required properties and search root. They then show it and, on OK, return the
 * chosen entries and write the possibly changed search root back through the ref parameter. When
 * the form closes, the FormClosed handler copies the selected rows into a LocalDirectoryEntrySet
 * before the panel is disposed, so SelectedItems is already filled by the time ShowDialog returns.
 * The mail helpers reduce that list to one address or to a "; "-joined string capped in length.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

using System.DirectoryServices;

using System.DirectoryServices.ActiveDirectory;

using Melmeto;

using Melmeto.Common;
using Melmeto.DirectoryServices;
using Melmeto.Common.UI;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Provides a wrapper around the WinForms picker to give the WinForms
    /// picker a standalone dialog box interface for picking people out of
    /// the active directory.
    /// </summary>
    public class DirectoryEntryPickerForm : MelmetoForm
    {
        /// <summary>
        /// Stays null until the form closes, then holds the copied selection that SelectedItems
        /// returns.
        /// </summary>
        LocalDirectoryEntrySet ldeSet;

        private IContainer components;
        private DirectoryEntryPickerPanel directoryEntryPickerPanel;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public DirectoryEntryPickerForm()
        {
            InitializeComponent();

            // Enter and Escape map to the panel's buttons; their DialogResult values of OK and
            // Cancel are what close the modal dialog.
            this.AcceptButton = directoryEntryPickerPanel.btnOK;
            this.CancelButton = directoryEntryPickerPanel.btnCancel;


            // A double-click on a row acts as a shortcut for OK.
            directoryEntryPickerPanel.DirectoryEntryPicker.DoubleClick +=
                new EventHandler(DirectoryEntryPickerForm_OnDirectoryEntryDoubleClick);
        }
        private void DirectoryEntryPickerForm_OnDirectoryEntryDoubleClick(object sender, EventArgs args)
        {
            // A double-click with nothing selected does nothing, so an empty selection is never
            // accepted this way.
            if (this.directoryEntryPickerPanel.DirectoryEntryPicker.SelectedIndices.Count > 0)
            {
                this.DialogResult = DialogResult.OK;

                this.Cursor = Cursors.WaitCursor;
                // Closing raises FormClosed, which caches the selection that the caller then
                // reads.
                this.Close();
            }
        }

        /// <summary>
        /// PickerPanel property.
        /// </summary>
        public DirectoryEntryPickerPanel PickerPanel
        {
            get { return directoryEntryPickerPanel; }
        }

        /// <summary>
        /// Builds a new set on every close, so a reused form never keeps an earlier selection.
        /// </summary>
        private void CacheSelectedDirectoryEntries()
        {
            //add the selected items as local directory entries to keep after this dialog
            //has terminated..
            ldeSet = new LocalDirectoryEntrySet();

            foreach (int selectedIndex in directoryEntryPickerPanel.DirectoryEntryPicker.SelectedIndices)
            {
                // Skips any selected index that is past the end of LDESet; for example, with 3
                // loaded entries a selected index of 5 is ignored.
                if (selectedIndex < directoryEntryPickerPanel.DirectoryEntryPicker.LDESet.Count)
                {
                    ldeSet.Add(directoryEntryPickerPanel.DirectoryEntryPicker.LDESet[selectedIndex]);
                }
            }
        }

        /// <summary>
        /// SelectedItems property
        /// </summary>
        public LocalDirectoryEntrySet SelectedItems
        {
            get { return ldeSet; }
        }

        private void DirectoryEntryPickerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The selection must be read before the panel is disposed, because it comes from the
            // picker's SelectedIndices and LDESet.
            CacheSelectedDirectoryEntries();
            PickerPanel.Dispose();
        }

        private void directoryEntryPickerPanel_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Internal so that the panel can refresh the caption after the user changes the scope.
        /// </summary>
        internal void SetCaption()
        {
            this.Text = "Choose Item(s)";
            if (PickerPanel.DirectoryEntryPicker.SearchRoot != null)
            {
                // Adds the display name of the search root, giving for example "Choose Item(s) - "
                // followed by that name.
                this.Text += " - " + new LocalDirectoryEntryPresentation(PickerPanel.DirectoryEntryPicker.SearchRoot).Name;
            }
        }

        private void DirectoryEntryPickerForm_Load(object sender, EventArgs e)
        {
            SetCaption();
        }

        #region Public Helpers

        /// <summary>
        /// Browse for a single Active Directory mailbox enabled recipient.
        /// </summary>
        /// <param name="searchRoot">The search root of the drop down.</param>
        /// <returns>A directoryEntry for the user that was selected.</returns>
        public static string BrowseForMailEnabledUser(ref LocalDirectoryEntry searchRoot)
        {
            // Returned unchanged when the dialog is cancelled or nothing is chosen.
            string activeProperty = string.Empty;
            IList<LocalDirectoryEntry> selectedList = BrowseForPeople(
                                                                      false,
                                                                      StandardQueries.MailEnabled, 
                                                                      LocalDirectoryEntryPresentation.RequiredProperties,
                                                                      ref searchRoot);
            if (selectedList != null)
            {
                // Takes only the first entry's Mail; the loop exits at once.
                foreach (LocalDirectoryEntry localEntry in selectedList)
                {
                    activeProperty = localEntry.Mail;
                    break;
                }
            }
            return activeProperty;
        }

        /// <summary>
        /// Browse for multiple Active Directory mailbox enabled recipients and return them a semi-colon
        /// delimited string.
        /// </summary>
        /// <param name="searchRoot">The search root of the drop down.</param>
        /// <returns>A directoryEntry for the user that was selected.</returns>
        public static string BrowseForMultipleMailEnabledUsers(ref LocalDirectoryEntry searchRoot)
        {
            // Int32.MaxValue means in practice that there is no length cap.
            return BrowseForMultipleMailEnabledUsers(ref searchRoot, Int32.MaxValue);
        }

        /// <summary>
        /// Browse for multiple Active Directory mailbox enabled recipients and return them a semi-colon
        /// delimited string.
        /// </summary>
        /// <param name="searchRoot">The search root of the drop down.</param>
        /// <param name="maxLength">Maximum length of semi colon delimited string.</param>
        /// <returns>A directoryEntry for the user that was selected.</returns>
        public static string BrowseForMultipleMailEnabledUsers(ref LocalDirectoryEntry searchRoot, int maxLength)
        {
            string multipleActiveProperties = string.Empty;
            IList<LocalDirectoryEntry> selectedList = BrowseForPeople(
                                                                      true,
                                                                      StandardQueries.MailEnabled,
                                                                      LocalDirectoryEntryPresentation.RequiredProperties,
                                                                      ref searchRoot);
            
            if (selectedList != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (LocalDirectoryEntry localEntry in selectedList)
                {
                    //Semi colon length one and two spaces
                    if (sb.Length + localEntry.Mail.Length + 2 > maxLength)
                    {
                        // The loop stops at the first address that does not fit, so later
                        // addresses are dropped even if they are shorter.
                        break;
                    }

                    sb.Append(string.Format("{0}; ", localEntry.Mail));
                }
                multipleActiveProperties = sb.ToString();
            }
            return multipleActiveProperties;
        }

        /// <summary>
        /// Core browser for people, creates a DirectoryEntryPickerForm etc.
        /// </summary>
        /// <param name="ldapFilter">LDAP filter.</param>
        /// <param name="requiredProperties">Properties needed.</param>
        /// <param name="searchRoot">The search root of the drop down.</param>
        /// <returns></returns>
        static IList<LocalDirectoryEntry> BrowseForPeople(bool multiSelect, 
                                                          string ldapFilter, 
                                                          StringCollection requiredProperties,
                                                          ref LocalDirectoryEntry searchRoot)
        {
            // Stays empty when the user cancels.
            List<LocalDirectoryEntry> list = new List<LocalDirectoryEntry>();
            DirectoryEntryPickerForm dlg = new DirectoryEntryPickerForm();
            // The dialog is disposed only after its results have been copied out, so the selection
            // is read while it is still valid.
            using (dlg)
            {
                dlg.PickerPanel.DirectoryEntryPicker.MultiSelect = multiSelect;
                dlg.PickerPanel.DirectoryEntryPicker.Filter = ldapFilter;
                dlg.PickerPanel.DirectoryEntryPicker.RequiredProperties = requiredProperties;
                // All settings must be in place before ShowDialog, because the form's Load sets
                // the caption from SearchRoot and the panel's Load may fill the list straight
                // away.
                dlg.PickerPanel.DirectoryEntryPicker.SearchRoot = searchRoot;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The user may have changed the scope through Modify Scope; the new root
                    // reaches the caller only on OK.
                    searchRoot = dlg.PickerPanel.DirectoryEntryPicker.SearchRoot;
                    foreach (LocalDirectoryEntry selected in dlg.SelectedItems)
                    {
                        list.Add(selected);
                    }
                }
            }
            return list;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel is anchored on all four sides, so it resizes with the form, within the form's
        /// minimum size.
        /// </summary>
        private void InitializeComponent()
        {
            this.directoryEntryPickerPanel = new DirectoryEntryPickerPanel();
            this.SuspendLayout();
            // 
            // directoryEntryPickerPanel
            // 
            this.directoryEntryPickerPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.directoryEntryPickerPanel.FindMode = true;
            this.directoryEntryPickerPanel.FindText = null;
            this.directoryEntryPickerPanel.Location = new Point(0, -1);
            this.directoryEntryPickerPanel.Margin = new Padding(0);
            this.directoryEntryPickerPanel.Name = "directoryEntryPickerPanel";
            this.directoryEntryPickerPanel.Size = new Size(628, 490);
            this.directoryEntryPickerPanel.TabIndex = 0;
            this.directoryEntryPickerPanel.Load += new EventHandler(this.directoryEntryPickerPanel_Load);
            // 
            // DirectoryEntryPickerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(625, 487);
            this.Controls.Add(this.directoryEntryPickerPanel);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(641, 525);
            this.Name = "DirectoryEntryPickerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Choose Item(s)";
            this.Load += new EventHandler(this.DirectoryEntryPickerForm_Load);
            this.FormClosed += new FormClosedEventHandler(this.DirectoryEntryPickerForm_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
