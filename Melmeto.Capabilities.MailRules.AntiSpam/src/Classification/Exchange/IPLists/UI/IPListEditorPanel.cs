/*
 * Shows one spam-filter IP list as a four-column list view, and lets the administrator add, edit
 * and delete entries through modal editor dialogs. UIFromConfiguration fills the rows from the
 * owner's list. Each toolbar or key action then changes that list directly and mirrors the change
 * in the rows, so ConfigurationFromUI has nothing extra to write back. Every change is bracketed
 * by BeginUpdate and EndUpdate on the capability settings. The isUpdating flag keeps selection
 * events and reloads from acting while rows are being changed. Subclasses supply the wording
 * through ListType and their own Initialize.
 */
using System.Windows.Forms;

using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    using System;

    using Common.UI;
    using Common.UI.DotNetBar;
    using Console;
    using Console.Elements;
    using PolicyProcessingEngine;

    /// <summary>
    /// Abstract base for the allow-list and block-list pages; a subclass must supply ListType and
    /// may retitle the labels after calling base Initialize.
    /// </summary>
    public abstract class IPListEditorPanel : PagePanel<ClassificationProvider>
    {
        #region Fields

        /// <summary>
        /// True while AddNewItem or a delete is changing rows; selection-change events then skip
        /// UpdateUI, and LoadData returns without clearing, so a half-finished change is neither
        /// redrawn nor reloaded.
        /// </summary>
        private bool isUpdating;

        #endregion

        #region Private Properties

        /// <summary>
        /// Owner must be an IPListFilter, or the cast throws; every read and write in this panel
        /// goes to this list.
        /// </summary>
        private IPList List
        {
            get { return ((IPListFilter)Owner).List; }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Word inserted into dialog titles; for "Allowed" the CIDR add dialog is titled "Add
        /// Allowed IP Address - CIDR".
        /// </summary>
        protected abstract string ListType { get; }

        #endregion

        #region Constructors

        protected IPListEditorPanel()
        {
        }

        #endregion

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();

            // The controls are created here rather than in the constructor, so they exist only
            // once Initialize has run; the icon assignments below depend on that order.
            InitializeComponent();

            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.List", listInfoLabel);

            biAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            biEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
            biDelete.Image = IconLibrary.ToSmallBitmap(Icons.Delete);
        }

        /// <summary>
        /// The page's object is the IP list itself, not the filter that holds it.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get { return List; }
        }

        /// <summary>
        /// Rebuilds every row from the list; clearing the rows also clears the selection, so
        /// UpdateUI then leaves Edit and Delete disabled.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            LoadData();
            UpdateUI();
        }

        /// <summary>
        /// Nothing further is saved here, because add, edit and delete already write to List as
        /// they happen.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates an empty CIDR record from the list and lets the user fill it in a modal dialog;
        /// AddNewItem is called only when the dialog returns OK.
        /// </summary>
        private void biIPAddress_Click(object sender, EventArgs e)
        {
            IPAddressRecord newRecord = List.CreateIPAddressRecord();
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<IPRecord> references = new MelmetoConsoleForm<IPRecord>())
                {
                    references.Owner = newRecord;
                    references.PagePanel = new IPAddressRecordEditorControl();
                    references.PagePanel.Dock = DockStyle.Fill;
                    references.Text = string.Format("Add {0} IP Address - CIDR", ListType);
                    references.Width = 480;
                    references.Height = 380;
                    references.FormBorderStyle = FormBorderStyle.FixedDialog;
                    references.MaximizeBox = references.MinimizeBox = references.ShowInTaskbar = false;
                    if (references.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        AddNewItem(newRecord);
                    }
                }
            }

            // Called after the dialog either way, because AddNewItem holds isUpdating while it
            // changes the selection, which suppresses the selection-driven refresh.
            UpdateUI();
        }



        /// <summary>
        /// Same flow as the CIDR add, but for an address-with-mask record in a taller dialog.
        /// </summary>
        private void biIPandMask_Click(object sender, EventArgs e)
        {
            IPMaskRangeRecord newRecord = List.CreateIPMaskRangeRecord();
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<IPRecord> references = new MelmetoConsoleForm<IPRecord>())
                {
                    references.Owner = newRecord;
                    references.PagePanel = new IPMaskRangeRecordEditorControl();
                    references.PagePanel.Dock = DockStyle.Fill;
                    references.Text = string.Format("Add {0} IP Address - IP and Mask", ListType);
                    references.Width = 480;
                    references.Height = 450;
                    references.FormBorderStyle = FormBorderStyle.FixedDialog;
                    references.MaximizeBox = references.MinimizeBox = references.ShowInTaskbar = false;
                    if (references.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        AddNewItem(newRecord);
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Same flow as the CIDR add, but for a start-to-end range record.
        /// </summary>
        private void biIPRange_Click(object sender, EventArgs e)
        {
            IPRangeRecord newRecord = List.CreateIPRangeRecord();
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<IPRecord> references = new MelmetoConsoleForm<IPRecord>())
                {
                    references.Owner = newRecord;
                    references.PagePanel = new IPRangeRecordEditorControl();
                    references.PagePanel.Dock = DockStyle.Fill;
                    references.Text = string.Format("Add {0} IP Address - IP Range", ListType);
                    references.Width = 480;
                    references.Height = 450;
                    references.FormBorderStyle = FormBorderStyle.FixedDialog;
                    references.MaximizeBox = references.MinimizeBox = references.ShowInTaskbar = false;
                    if (references.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        AddNewItem(newRecord);
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Edits exactly one selected row; the dialog works on a clone, so Cancel leaves the stored
        /// record and its row untouched.
        /// </summary>
        private void biEdit_Click(object sender, EventArgs e)
        {
            if (ipListEditor.SelectedItems.Count == 1)
            {
                ListViewItem lvi = ipListEditor.SelectedItems[0];
                IPRecord address = (IPRecord)lvi.Tag;
                IPRecord record = address.Clone() as IPRecord;
                using (new WaitCursor())
                {
                    using (MelmetoConsoleForm<IPRecord> form = new MelmetoConsoleForm<IPRecord>())
                    {
                        form.Owner = record;
                        form.Width = 480;
                        // Chooses the editor control, title and height from the record's runtime
                        // type.
                        if (address is IPAddressRecord)
                        {
                            form.PagePanel = new IPAddressRecordEditorControl();
                            form.Text = string.Format("Edit {0} IP Address - CIDR", ListType);
                            form.Height = 380;
                        }
                        else if (address is IPRangeRecord)
                        {
                            form.PagePanel = new IPRangeRecordEditorControl();
                            form.Text = string.Format("Edit {0} IP Address - IP Range", ListType);
                            form.Height = 450;
                        }
                        else if (address is IPMaskRangeRecord)
                        {
                            form.PagePanel = new IPMaskRangeRecordEditorControl();
                            form.Text = string.Format("Edit {0} IP Address - IP and Mask", ListType);
                            form.Height = 450;
                        }

                        form.PagePanel.Dock = DockStyle.Fill;
                        form.FormBorderStyle = FormBorderStyle.FixedDialog;
                        form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;

                        int index;
                        // On OK, the original is removed from the list and from the view. The
                        // edited clone is then added at the old row index, so the row keeps its
                        // position, and AddNewItem's duplicate check compares it only against the
                        // remaining rows. The outer BeginUpdate spans both the removal and the
                        // add.
                        if (form.ShowDialog(FindForm()) == DialogResult.OK)
                        {
                            try
                            {
                                Owner.CapabilitySettings.BeginUpdate();
                                List.Remove(address);
                                index = ipListEditor.Items.IndexOf(lvi);
                                ipListEditor.Items.Remove(lvi);
                                AddNewItem(index, record);
                                if (ipListEditor.SelectedItems.Count == 0 || !ReferenceEquals(ipListEditor.SelectedItems[0].Tag, record))
                                {
                                    List.Add(address);
                                    AddItem(index, address);
                                }
                            }
                            finally
                            {
                                Owner.CapabilitySettings.EndUpdate();
                            }
                        }
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Deletes every selected row after a Yes/No confirmation.
        /// </summary>
        private void biDelete_Click(object sender, EventArgs e)
        {
            if (ipListEditor.SelectedItems.Count > 0)
            {
                if (MessageBox.Show(
                            Strings.DeleteConfirmationPrompt,
                            Strings.DeleteConfirmationCaption,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        Owner.CapabilitySettings.BeginUpdate();
                        // Stops each removal's selection-change event from calling UpdateUI
                        // mid-loop; UpdateUI runs once at the end instead.
                        isUpdating = true;
                        // Walks the selection from its last entry down to the first, so removing a
                        // row never shifts positions still to be visited; with three rows selected
                        // it removes entries 2, 1, then 0.
                        for (int i = ipListEditor.SelectedIndices.Count - 1; i >= 0; i--)
                        {
                            ListViewItem lvi = ipListEditor.SelectedItems[i];
                            List.Remove(lvi.Tag as IPRecord);
                            ipListEditor.Items.Remove(lvi);
                        }

                        isUpdating = false;
                    }
                    finally
                    {
                        Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Keeps Edit and Delete enablement in step with the selection, except while a batch change
        /// is under way.
        /// </summary>
        private void ipListEditor_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (!isUpdating)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// Keys act through the toolbar buttons, so a disabled button also disables its key: F2 or
        /// Enter edits, Delete deletes, and Insert or the keypad plus key acts as Add. Handled is
        /// set only when the action runs.
        /// </summary>
        private void ipListEditor_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                case Keys.Return:
                    if (biEdit.Enabled)
                    {
                        e.Handled = true;
                        biEdit.RaiseClick();
                    }

                    break;

                case Keys.Delete:
                    if (biDelete.Enabled)
                    {
                        e.Handled = true;
                        biDelete.RaiseClick();
                    }

                    break;

                case Keys.Insert:
                case Keys.Add:
                    if (biAdd.Enabled)
                    {
                        e.Handled = true;
                        biAdd.RaiseClick();
                    }

                    break;
            }
        }

        /// <summary>
        /// Replaces all rows with one row per record in List, appended in list order.
        /// </summary>
        private void LoadData()
        {
            if (isUpdating)
            {
                return;
            }

            ipListEditor.Items.Clear();
            foreach (IPRecord record in List)
            {
                AddItem(-1, record);
            }
        }

        /// <summary>
        /// Edit needs exactly one selected row; Delete needs at least one.
        /// </summary>
        private void UpdateUI()
        {
            biEdit.Enabled = ipListEditor.SelectedIndices.Count == 1;
            biDelete.Enabled = ipListEditor.SelectedIndices.Count > 0;
        }

        #endregion

        #region ListView items rendering

        /// <summary>
        /// Inserts the row at index when index is zero or more, and otherwise appends it, as with
        /// the -1 passed by LoadData; the row text is the record's IPRange.
        /// </summary>
        private ListViewItem AddItem(int index, IPRecord record)
        {
            try
            {
                Owner.CapabilitySettings.BeginUpdate();
                ListViewItem item;
                if (index >= 0)
                {
                    item = ipListEditor.Items.Insert(index, record.IPRange);
                }
                else
                {
                    item = ipListEditor.Items.Add(record.IPRange);
                }

                UpdateItem(item, record);
                return item;
            }
            finally
            {
                Owner.CapabilitySettings.EndUpdate();
            }
        }

        /// <summary>
        /// Rewrites a row from its record. The first column is IPRange, and the three sub-items are
        /// added in column order (expiration, status, comment), so a new column needs its Add at
        /// the matching position. Tag links the row back to the record that edit and delete remove
        /// from List and that AddNewItem compares against.
        /// </summary>
        private void UpdateItem(ListViewItem lvItem, IPRecord record)
        {
            try
            {
                Owner.CapabilitySettings.BeginUpdate();

                lvItem.SubItems.Clear();
                lvItem.Text = record.IPRange;
                lvItem.SubItems.Add(record.ExpirationInfo);
                lvItem.SubItems.Add(record.Status);
                lvItem.SubItems.Add(record.Comment);
            }
            finally
            {
                Owner.CapabilitySettings.EndUpdate();
            }

            lvItem.Tag = record;
        }

        #endregion

        #region Item manipulation

        private void AddNewItem(IPRecord record)
        {
            AddNewItem(-1, record);
        }

        private void AddNewItem(int index, IPRecord newAddress)
        {
            try
            {
                Owner.CapabilitySettings.BeginUpdate();
                isUpdating = true;
                bool add = true;
                foreach (ListViewItem lvItem in ipListEditor.Items)
                {
                    IPRecord record = lvItem.Tag as IPRecord;
                    if (string.Equals(record.IPRange, newAddress.IPRange, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ipListEditor.SelectedItems.Clear();
                        ipListEditor.SelectedIndices.Add(ipListEditor.Items.IndexOf(lvItem));
                        add = false;
                        break;
                    }
                }

                if (add)
                {
                    List.Add(newAddress);
                    ipListEditor.SelectedItems.Clear();
                    ipListEditor.SelectedIndices.Add(ipListEditor.Items.IndexOf(AddItem(index, newAddress)));
                }

                isUpdating = false;
            }
            finally
            {
                Owner.CapabilitySettings.EndUpdate();
            }
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        protected Label listInfoLabel;
        protected IconLabel headerLabel;
        /// <summary>
        /// Each row's Tag holds the IPRecord it displays.
        /// </summary>
        private VistaListView ipListEditor;
        private Bar toolbarActions;
        /// <summary>
        /// Only opens its dropdown; the three sub-items carry the add handlers.
        /// </summary>
        private ButtonItem biAdd;
        private ButtonItem biDelete;
        private Panel panel1;
        private ButtonItem biEdit;
        private ButtonItem biIPAddress;
        private ButtonItem biIPandMask;
        private ButtonItem biIPRange;
        private ColumnHeader colIPAddress;
        private ColumnHeader colExpiration;
        private ColumnHeader colStatus;
        private ColumnHeader colComment;

        /// <summary>
        /// Disposes the designer's component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the toolbar and the list sit in panel1 under the two labels, and
        /// double-clicking a row runs biEdit_Click. The label texts set here are replaced by each
        /// subclass's Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.listInfoLabel = new Label();
            this.headerLabel = new IconLabel();
            this.ipListEditor = new VistaListView();
            this.colIPAddress = new ColumnHeader();
            this.colExpiration = new ColumnHeader();
            this.colStatus = new ColumnHeader();
            this.colComment = new ColumnHeader();
            this.toolbarActions = new Bar();
            this.biAdd = new ButtonItem();
            this.biIPAddress = new ButtonItem();
            this.biIPandMask = new ButtonItem();
            this.biIPRange = new ButtonItem();
            this.biEdit = new ButtonItem();
            this.biDelete = new ButtonItem();
            this.panel1 = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listInfoLabel
            // 
            this.listInfoLabel.Location = new System.Drawing.Point(26, 25);
            this.listInfoLabel.Name = "listInfoLabel";
            this.listInfoLabel.Size = new System.Drawing.Size(315, 13);
            this.listInfoLabel.TabIndex = 1;
            this.listInfoLabel.Text = "Always accept messages sent from the following IP Addresses:";
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.headerLabel.Location = new System.Drawing.Point(0, 3);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new Padding(20, 0, 0, 0);
            this.headerLabel.Size = new System.Drawing.Size(547, 18);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Allowed Addresses";
            // 
            // ipListEditor
            // 
            this.ipListEditor.Columns.AddRange(new ColumnHeader[] {
                this.colIPAddress,
                this.colExpiration,
                this.colStatus,
                this.colComment});
            this.ipListEditor.Dock = DockStyle.Fill;
            this.ipListEditor.FullRowSelect = true;
            this.ipListEditor.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.ipListEditor.Location = new System.Drawing.Point(0, 25);
            this.ipListEditor.Name = "ipListEditor";
            this.ipListEditor.Size = new System.Drawing.Size(494, 346);
            this.ipListEditor.TabIndex = 0;
            this.ipListEditor.UseCompatibleStateImageBehavior = false;
            this.ipListEditor.View = View.Details;
            this.ipListEditor.DoubleClick += new EventHandler(this.biEdit_Click);
            this.ipListEditor.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.ipListEditor_ItemSelectionChanged);
            this.ipListEditor.KeyDown += new KeyEventHandler(this.ipListEditor_KeyDown);
            // 
            // colIPAddress
            // 
            this.colIPAddress.Text = "Remote IP addres(es)";
            this.colIPAddress.Width = 190;
            // 
            // colExpiration
            // 
            this.colExpiration.Text = "Expiration";
            this.colExpiration.Width = 180;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Status";
            this.colStatus.Width = 100;
            // 
            // colComment
            // 
            this.colComment.Text = "Comment";
            this.colComment.Width = 200;
            // 
            // toolbarActions
            // 
            this.toolbarActions.AccessibleDescription = "bar1 (toolbarActions)";
            this.toolbarActions.AccessibleName = "bar1";
            this.toolbarActions.AccessibleRole = AccessibleRole.ToolBar;
            this.toolbarActions.Dock = DockStyle.Top;
            this.toolbarActions.Items.AddRange(new BaseItem[] {
                this.biAdd,
                this.biEdit,
                this.biDelete});
            this.toolbarActions.Location = new System.Drawing.Point(0, 0);
            this.toolbarActions.Name = "toolbarActions";
            this.toolbarActions.RoundCorners = false;
            this.toolbarActions.Size = new System.Drawing.Size(494, 25);
            this.toolbarActions.Stretch = true;
            this.toolbarActions.Style = eDotNetBarStyle.Office2007;
            this.toolbarActions.TabIndex = 13;
            this.toolbarActions.TabStop = false;
            // 
            // biAdd
            // 
            this.biAdd.AutoExpandOnClick = true;
            this.biAdd.ButtonStyle = eButtonStyle.ImageAndText;
            this.biAdd.ImagePaddingHorizontal = 8;
            this.biAdd.Name = "biAdd";
            this.biAdd.SubItems.AddRange(new BaseItem[] {
                this.biIPAddress,
                this.biIPandMask,
                this.biIPRange});
            this.biAdd.Text = "Add";
            // 
            // biIPAddress
            // 
            this.biIPAddress.ImagePaddingHorizontal = 8;
            this.biIPAddress.Name = "biIPAddress";
            this.biIPAddress.Text = "IP Address...";
            this.biIPAddress.Click += new EventHandler(this.biIPAddress_Click);
            // 
            // biIPandMask
            // 
            this.biIPandMask.ImagePaddingHorizontal = 8;
            this.biIPandMask.Name = "biIPandMask";
            this.biIPandMask.Text = "IP and Mask...";
            this.biIPandMask.Click += new EventHandler(this.biIPandMask_Click);
            // 
            // biIPRange
            // 
            this.biIPRange.ImagePaddingHorizontal = 8;
            this.biIPRange.Name = "biIPRange";
            this.biIPRange.Text = "IP Range...";
            this.biIPRange.Click += new EventHandler(this.biIPRange_Click);
            // 
            // biEdit
            // 
            this.biEdit.ButtonStyle = eButtonStyle.ImageAndText;
            this.biEdit.ImagePaddingHorizontal = 8;
            this.biEdit.Name = "biEdit";
            this.biEdit.Text = "Edit";
            this.biEdit.Click += new EventHandler(this.biEdit_Click);
            // 
            // biDelete
            // 
            this.biDelete.ButtonStyle = eButtonStyle.ImageAndText;
            this.biDelete.ImagePaddingHorizontal = 8;
            this.biDelete.Name = "biDelete";
            this.biDelete.Text = "Delete";
            this.biDelete.Click += new EventHandler(this.biDelete_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Controls.Add(this.ipListEditor);
            this.panel1.Controls.Add(this.toolbarActions);
            this.panel1.Location = new System.Drawing.Point(29, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 371);
            this.panel1.TabIndex = 2;
            // 
            // IPListEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listInfoLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "IPListEditorPanel";
            this.Size = new System.Drawing.Size(552, 436);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
