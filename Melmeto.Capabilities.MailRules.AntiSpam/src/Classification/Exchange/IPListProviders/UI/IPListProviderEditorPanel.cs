/*
 * Presents a filter's provider records as rows of a details list view sorted by priority, and lets
 * the toolbar, double-click and keys add, edit, delete, toggle and reorder them. Every action
 * writes straight into the owner's record collection and refreshes the affected row, so the
 * collection and the rows stay in step without a separate save step. Each row's Tag holds the
 * record it shows. Writes are wrapped in BeginUpdate and EndUpdate on the owner's
 * CapabilitySettings. The isUpdating flag mutes selection-driven refreshes and reloads while rows
 * are being removed or added. Subclasses supply the new record and set up the add and edit
 * dialogs.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using System.Collections.Generic;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    /// <summary>
    /// Abstract so that the record type and the dialog contents come from a subclass, while this
    /// base keeps the list, the toolbar and the ordering logic.
    /// </summary>
    public abstract class IPListProviderEditorPanel : PagePanel<ClassificationProvider>
    {
        #region Fields

        /// <summary>
        /// True while rows are being removed or added in bulk. While it is set,
        /// ipListEditor_ItemSelectionChanged skips UpdateUI and LoadData returns without
        /// rebuilding, so the handler that set it refreshes once when done.
        /// </summary>
        private bool isUpdating;

        #endregion

        /// <summary>
        /// The owner's live record collection; the cast throws InvalidCastException if Owner is not
        /// an IPListProviderFilter. Adds, removes and edits go straight into it.
        /// </summary>
        private PPEPSObjectCollection<IPListProviderRecord> List
        {
            get { return ((IPListProviderFilter)this.Owner).List; }
        }

        #region Implementation

        public override void Initialize()
        {
            base.Initialize();
            // Runs after the base and creates the designer controls, which must exist before the
            // map entry and button images below refer to them.
            this.InitializeComponent();

            // Registers listInfoLabel under this property path in the base class's map.
            this.PropertyControlMap.Add(
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.List", 
                this.listInfoLabel);

            // Toolbar icons are set here rather than in the designer code; Enable and Disable get
            // no image.
            this.biAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            this.biEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
            this.biDelete.Image = IconLibrary.ToSmallBitmap(Icons.Delete);
            this.biUp.Image = IconLibrary.ToSmallBitmap(Icons.Up);
            this.biDown.Image = IconLibrary.ToSmallBitmap(Icons.Down);
        }

        /// <summary>
        /// Exposes the record collection, not the filter itself, as this panel's owner object.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get { return this.List; }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Rows are rebuilt first so that UpdateUI judges selection and position against the
            // reloaded list.
            LoadData();
            UpdateUI();
        }

        /// <summary>
        /// Nothing to copy back, because every handler has already written its change into List or
        /// into the record itself.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
        }

        /// <summary>
        /// Opens a fixed-size modal dialog on a fresh record. Only when the dialog closes with OK
        /// is the record appended to List and its row selected.
        /// </summary>
        private void biAdd_Click(object sender, EventArgs e)
        {
            IPListProviderRecord record = CreateIPListProviderRecord();

            using (new WaitCursor())
            using (MelmetoConsoleForm<IPListProviderRecord> popup = new MelmetoConsoleForm<IPListProviderRecord>())
            {
                popup.Width = 500;
                popup.Height = 540;

                popup.FormBorderStyle = FormBorderStyle.FixedDialog;
                popup.MaximizeBox = popup.MinimizeBox = popup.ShowInTaskbar = false;

                // The dialog edits this record object directly, so accepting it needs no copy
                // step.
                popup.Owner = record;

                this.ConfigureNewForm(popup);
                popup.PagePanel.Dock = DockStyle.Fill;

                // Modal, and owned by the form that hosts this panel.
                if (popup.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    this.AddNewItem(record);
                }
            }

            // Runs whether or not the dialog was accepted, so the buttons match the current
            // selection.
            UpdateUI();
        }

        /// <summary>
        /// Also wired to the list's DoubleClick. It acts only when exactly one row is selected and
        /// edits a clone, so Cancel leaves the stored record untouched.
        /// </summary>
        private void biEdit_Click(object sender, EventArgs e)
        {
            if (this.ipListEditor.SelectedItems.Count == 1)
            {
                ListViewItem listViewItem = this.ipListEditor.SelectedItems[0];

                IPListProviderRecord item = (IPListProviderRecord)listViewItem.Tag;
                IPListProviderRecord record = (IPListProviderRecord)item.Clone();

                using (new WaitCursor())
                using (MelmetoConsoleForm<IPListProviderRecord> popup = new MelmetoConsoleForm<IPListProviderRecord>())
                {
                    popup.Width = 500;
                    popup.Height = 540;

                    popup.FormBorderStyle = FormBorderStyle.FixedDialog;
                    popup.MaximizeBox = popup.MinimizeBox = popup.ShowInTaskbar = false;

                    popup.Owner = record;

                    this.ConfigureEditForm(popup);
                    popup.PagePanel.Dock = DockStyle.Fill;

                    if (popup.ShowDialog(this.FindForm()) == DialogResult.OK)
                    {
                        try
                        {
                            this.Owner.CapabilitySettings.BeginUpdate();
                            // On OK the clone's values are copied onto the stored record, which
                            // keeps its identity in List and in the row's Tag; the row text is
                            // then redrawn.
                            record.CopyPropsTo(item);

                            this.UpdateItem(listViewItem, item);
                        }
                        finally
                        {
                            this.Owner.CapabilitySettings.EndUpdate();
                        }
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Asks for confirmation only when something is selected. BeginUpdate is already open while
        /// the message box is shown.
        /// </summary>
        private void biDelete_Click(object sender, EventArgs e)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                if (this.ipListEditor.SelectedItems.Count > 0 &&
                    MessageBox.Show(
                    Strings.DeleteConfirmationPrompt,
                    Strings.DeleteConfirmationCaption,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Mutes selection-change refreshes while rows disappear; UpdateUI runs once
                    // afterwards.
                    isUpdating = true;

                    // Walks the selection from last to first so that each removal leaves the
                    // entries still to be visited in place. For example, with two rows selected, i
                    // runs 1 then 0, and removing the second selected row leaves the first at
                    // selection index 0.
                    for (int i = (this.ipListEditor.SelectedIndices.Count - 1); i >= 0; i--)
                    {
                        ListViewItem item = this.ipListEditor.SelectedItems[i];

                        // remove item from  the list
                        this.List.Remove(item.Tag as IPListProviderRecord);

                        // remove it from editor
                        this.ipListEditor.Items.Remove(item);
                    }

                    isUpdating = false;
                }

                UpdateUI();
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Sets the selected record's Enabled flag and rewrites its Status column. With zero or
        /// several rows selected, only the buttons are refreshed.
        /// </summary>
        private void biEnable_Click(object sender, EventArgs e)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                if (this.ipListEditor.SelectedIndices.Count == 1)
                {
                    ListViewItem listViewItem = this.ipListEditor.SelectedItems[0];
                    IPListProviderRecord item = listViewItem.Tag as IPListProviderRecord;

                    item.Enabled = true;
                    this.UpdateItem(listViewItem, item);
                }

                UpdateUI();
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Mirror of biEnable_Click, with Enabled set to false.
        /// </summary>
        private void biDisable_Click(object sender, EventArgs e)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                if (this.ipListEditor.SelectedIndices.Count == 1)
                {
                    ListViewItem listViewItem = this.ipListEditor.SelectedItems[0];
                    IPListProviderRecord item = listViewItem.Tag as IPListProviderRecord;

                    item.Enabled = false;
                    this.UpdateItem(listViewItem, item);
                }

                UpdateUI();
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Moves the single selected row one place up by removing and reinserting it, then
        /// renumbers every record's Priority from the new row order. UpdateUI disables Up on the
        /// first row, which keeps index - 1 at zero or more.
        /// </summary>
        private void biUp_Click(object sender, EventArgs e)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                if (this.ipListEditor.SelectedIndices.Count == 1)
                {
                    ListViewItem listViewItem = this.ipListEditor.SelectedItems[0];

                    int index = listViewItem.Index;
                    listViewItem.Remove();

                    // For example, with rows A, B, C and C selected, index is 2 and C is
                    // reinserted at 1. That gives A, C, B with priorities 1, 2, 3 in that order.
                    this.ipListEditor.Items.Insert(index - 1, listViewItem);

                    this.UpdatePriorities();
                }

                UpdateUI();
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Same as biUp_Click but one place down. Down is disabled on the last row, so index + 1
        /// never passes the row count left after the removal.
        /// </summary>
        private void biDown_Click(object sender, EventArgs e)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                if (this.ipListEditor.SelectedIndices.Count == 1)
                {
                    ListViewItem listViewItem = this.ipListEditor.SelectedItems[0];

                    int index = listViewItem.Index;
                    listViewItem.Remove();

                    this.ipListEditor.Items.Insert(index + 1, listViewItem);

                    this.UpdatePriorities();
                }

                UpdateUI();
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Skipped during bulk removal or insertion, so the buttons are not recomputed once per
        /// row.
        /// </summary>
        private void ipListEditor_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (!this.isUpdating)
            {
                this.UpdateUI();
            }
        }

        /// <summary>
        /// F2 or Enter edits, numeric-keypad plus or Insert adds, and Delete deletes. Each fires
        /// only when its button is enabled, so keys follow the same selection rules, and Handled
        /// stops further processing of the key.
        /// </summary>
        private void ipListEditor_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                case Keys.Return:
                    if (this.biEdit.Enabled)
                    {
                        e.Handled = true;
                        this.biEdit.RaiseClick();
                    }
                    break;

                case Keys.Add:
                case Keys.Insert:
                    if (this.biAdd.Enabled)
                    {
                        e.Handled = true;
                        this.biAdd.RaiseClick();
                    }
                    break;

                case Keys.Delete:
                    if (this.biDelete.Enabled)
                    {
                        e.Handled = true;
                        this.biDelete.RaiseClick();
                    }
                    break;
            }

        }

        /// <summary>
        /// Rebuilds every row from List in ascending Priority and does nothing while isUpdating is
        /// set. The sort runs on a copy, so the collection's own order is unchanged.
        /// List&lt;T&gt;.Sort is not stable, so records with equal priorities may come out in
        /// either order.
        /// </summary>
        private void LoadData()
        {
            if (this.isUpdating)
            {
                return;
            }

            this.ipListEditor.Items.Clear();

            List<IPListProviderRecord> tmplst = new List<IPListProviderRecord>(this.List);

            tmplst.Sort(delegate(IPListProviderRecord first, IPListProviderRecord second)
            {
                return first.Priority.CompareTo(second.Priority);
            }
            );

            foreach (IPListProviderRecord record in tmplst)
            {
                this.AddItem(record);
            }
        }

        /// <summary>
        /// Edit needs exactly one selected row, and Delete needs at least one. With one row
        /// selected, only the toggle that changes its state is on, Up is off on the first row and
        /// Down is off on the last. For example, with three rows and the third selected, index 2
        /// turns Up on and Down off, since 2 is not below 2.
        /// </summary>
        private void UpdateUI()
        {
            this.biEdit.Enabled = this.ipListEditor.SelectedIndices.Count == 1;
            this.biDelete.Enabled = this.ipListEditor.SelectedIndices.Count > 0;

            if (this.ipListEditor.SelectedIndices.Count == 1)
            {
                IPListProviderRecord selectedItem = this.ipListEditor.SelectedItems[0].Tag as IPListProviderRecord;

                this.biEnable.Enabled = !selectedItem.Enabled;
                this.biDisable.Enabled = selectedItem.Enabled;

                this.biUp.Enabled = this.ipListEditor.Items.IndexOf(this.ipListEditor.SelectedItems[0]) > 0;
                this.biDown.Enabled = this.ipListEditor.Items.IndexOf(this.ipListEditor.SelectedItems[0]) < this.ipListEditor.Items.Count - 1;
            }
            else
            {
                // With zero or several rows selected, toggling and moving are all off.
                this.biEnable.Enabled = this.biDisable.Enabled = this.biUp.Enabled = this.biDown.Enabled = false;
            }
        }

        /// <summary>
        /// Appends a row at the end of the list view, fills its columns and returns the row; it
        /// does not touch List.
        /// </summary>
        private ListViewItem AddItem(IPListProviderRecord record)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                ListViewItem listViewItem = this.ipListEditor.Items.Add(record.Name);
                this.UpdateItem(listViewItem, record);

                return listViewItem;
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Rewrites the row as name, lookup domain and Enabled/Disabled status, and stores the
        /// record in Tag, which every handler reads back to find the record.
        /// </summary>
        private void UpdateItem(ListViewItem lvItem, IPListProviderRecord record)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();

                // Clearing first keeps a repeated refresh from appending extra columns to the row.
                lvItem.SubItems.Clear();
                lvItem.Text = record.Name;

                lvItem.SubItems.Add(record.LookupDomain);
                lvItem.SubItems.Add(record.Enabled ? "Enabled" : "Disabled");
                lvItem.Tag = record;
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Adds the record to List, appends its row and makes that row the only selection.
        /// isUpdating mutes the selection-change refresh here, and biAdd_Click calls UpdateUI
        /// afterwards.
        /// </summary>
        private void AddNewItem(IPListProviderRecord newAddress)
        {
            try
            {
                this.Owner.CapabilitySettings.BeginUpdate();
                this.isUpdating = true;

                this.List.Add(newAddress);

                this.ipListEditor.SelectedItems.Clear();
                this.ipListEditor.SelectedIndices.Add(this.ipListEditor.Items.IndexOf(this.AddItem(newAddress)));
                
                // Priorities are renumbered from the row order after the append, which places the
                // record last; for example, with three rows already shown, the new record gets 4.
                this.UpdatePriorities();

                this.isUpdating = false;
            }
            finally
            {
                this.Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Renumbers Priority from 1 in the list view's current row order, so the order a user sees
        /// is the order stored, and LoadData sorts by these numbers on the next reload.
        /// </summary>
        private void UpdatePriorities()
        {
            int priority = 1;

            foreach (ListViewItem lv in this.ipListEditor.Items)
            {
                IPListProviderRecord record = lv.Tag as IPListProviderRecord;
                record.Priority = priority++;
            }
        }

        /// <summary>
        /// Supplies the record that the add dialog edits.
        /// </summary>
        protected abstract IPListProviderRecord CreateIPListProviderRecord();

        /// <summary>
        /// Puts the editor panel and caption into the add dialog; called before the dialog's panel
        /// is docked.
        /// </summary>
        protected abstract void ConfigureNewForm(MelmetoConsoleForm<IPListProviderRecord> form);

        /// <summary>
        /// Puts the editor panel and caption into the edit dialog; called before the dialog's panel
        /// is docked.
        /// </summary>
        protected abstract void ConfigureEditForm(MelmetoConsoleForm<IPListProviderRecord> form);

        #endregion
        #region Auto generated code
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the designer-held components when disposing, then lets the base release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listInfoLabel = new System.Windows.Forms.Label();
            this.headerLabel = new Melmeto.Common.UI.IconLabel();
            this.ipListEditor = new Melmeto.Common.UI.VistaListView();
            this.colProviderName = new System.Windows.Forms.ColumnHeader();
            this.colDnsSuffix = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.toolbarActions = new Melmeto.Common.UI.DotNetBar.Bar();
            this.biAdd = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDelete = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biEnable = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDisable = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biUp = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDown = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listInfoLabel
            // 
            this.listInfoLabel.Location = new System.Drawing.Point(26, 25);
            this.listInfoLabel.Name = "listInfoLabel";
            this.listInfoLabel.Size = new System.Drawing.Size(410, 13);
            this.listInfoLabel.TabIndex = 1;
            this.listInfoLabel.Text = "Allow messages from senders listed at the following IP Allow List Provider servi" +
                "ces:";
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.headerLabel.Location = new System.Drawing.Point(0, 3);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.headerLabel.Size = new System.Drawing.Size(547, 18);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "IP List Providers";
            // 
            // ipListEditor
            // 
            this.ipListEditor.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[] 
                    {
                        this.colProviderName,
                        this.colDnsSuffix,
                        this.colStatus
                    });
            this.ipListEditor.Dock = DockStyle.Fill;
            this.ipListEditor.FullRowSelect = true;
            this.ipListEditor.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.ipListEditor.Location = new System.Drawing.Point(0, 25);
            this.ipListEditor.Name = "ipListEditor";
            this.ipListEditor.Size = new System.Drawing.Size(494, 346);
            this.ipListEditor.TabIndex = 0;
            this.ipListEditor.UseCompatibleStateImageBehavior = false;
            this.ipListEditor.View = View.Details;
            this.ipListEditor.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.ipListEditor_ItemSelectionChanged);
            this.ipListEditor.DoubleClick += new System.EventHandler(this.biEdit_Click);
            this.ipListEditor.KeyDown += new KeyEventHandler(this.ipListEditor_KeyDown);
            // 
            // colProviderName
            // 
            this.colProviderName.Text = "Provider Name";
            this.colProviderName.Width = 190;
            // 
            // colDnsSuffix
            // 
            this.colDnsSuffix.Text = "DNS suffix";
            this.colDnsSuffix.Width = 180;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Status";
            this.colStatus.Width = 100;
            // 
            // toolbarActions
            // 
            this.toolbarActions.AccessibleDescription = "bar1 (toolbarActions)";
            this.toolbarActions.AccessibleName = "bar1";
            this.toolbarActions.AccessibleRole = AccessibleRole.ToolBar;
            this.toolbarActions.Dock = DockStyle.Top;
            this.toolbarActions.Items.AddRange(
                new Melmeto.Common.UI.DotNetBar.BaseItem[]
                    {
                        this.biAdd,
                        this.biEdit,
                        this.biDelete,
                        this.biEnable,
                        this.biDisable,
                        this.biUp,
                        this.biDown
                    });
            this.toolbarActions.Location = new System.Drawing.Point(0, 0);
            this.toolbarActions.Name = "toolbarActions";
            this.toolbarActions.RoundCorners = false;
            this.toolbarActions.Size = new System.Drawing.Size(494, 25);
            this.toolbarActions.Stretch = true;
            this.toolbarActions.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.toolbarActions.TabIndex = 13;
            this.toolbarActions.TabStop = false;
            // 
            // biAdd
            // 
            this.biAdd.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biAdd.ImagePaddingHorizontal = 8;
            this.biAdd.Name = "biAdd";
            this.biAdd.Text = "Add";
            
            this.biAdd.Click += new System.EventHandler(this.biAdd_Click);
            // 
            // biEdit
            // 
            this.biEdit.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biEdit.ImagePaddingHorizontal = 8;
            this.biEdit.Name = "biEdit";
            this.biEdit.Text = "Edit";
            this.biEdit.Click += new System.EventHandler(this.biEdit_Click);
            // 
            // biDelete
            // 
            this.biDelete.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biDelete.ImagePaddingHorizontal = 8;
            this.biDelete.Name = "biDelete";
            this.biDelete.Text = "Delete";
            this.biDelete.Click += new System.EventHandler(this.biDelete_Click);
            // 
            // biEnable
            // 
            this.biEnable.BeginGroup = true;
            this.biEnable.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biEnable.ImagePaddingHorizontal = 8;
            this.biEnable.Name = "biEnable";
            this.biEnable.Text = "E&nable";
            
            this.biEnable.Click += new System.EventHandler(this.biEnable_Click);
            // 
            // biDisable
            // 
            this.biDisable.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biDisable.ImagePaddingHorizontal = 8;
            this.biDisable.Name = "biDisable";
            this.biDisable.Text = "D&isable";
            this.biDisable.Click += new System.EventHandler(this.biDisable_Click);
            // 
            // biUp
            // 
            this.biUp.BeginGroup = true;
            this.biUp.ImagePaddingHorizontal = 8;
            this.biUp.Name = "biUp";
            this.biUp.Text = "Up";
            this.biUp.Click += new System.EventHandler(this.biUp_Click);
            // 
            // biDown
            // 
            this.biDown.ImagePaddingHorizontal = 8;
            this.biDown.Name = "biDown";
            this.biDown.Text = "Down";
            this.biDown.Click += new System.EventHandler(this.biDown_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.panel1.Controls.Add(this.ipListEditor);
            this.panel1.Controls.Add(this.toolbarActions);
            this.panel1.Location = new System.Drawing.Point(29, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 371);
            this.panel1.TabIndex = 2;
            // 
            // IPListProviderEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listInfoLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "IPListProviderEditorPanel";
            this.Size = new System.Drawing.Size(552, 436);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The header and info labels are protected so that a subclass can change their text and
        /// image after Initialize; the other controls are private to this panel.
        /// </summary>
        protected IconLabel headerLabel;
        private VistaListView ipListEditor;
        protected Label listInfoLabel;
        private ColumnHeader colProviderName;
        private ColumnHeader colDnsSuffix;
        private ColumnHeader colStatus;
        private Melmeto.Common.UI.DotNetBar.Bar toolbarActions;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biAdd;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biEdit;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDelete;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biEnable;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDisable;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biUp;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDown;
        private Panel panel1;

        #endregion
    }
}
