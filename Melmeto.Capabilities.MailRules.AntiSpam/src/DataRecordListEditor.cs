/*
 * Shows a collection of records as a sorted list with a toolbar to add, edit and delete them.
 * Assigning Collection rebuilds the list, and each list item keeps its record in Tag, so the view
 * and Collection stay paired by reference. Add and edit open a modal dialog on a new or cloned
 * record and raise NewItemAdding, where a subscriber can cancel and send the user back to the
 * dialog. Each then either selects a matching existing entry or writes the change into both
 * Collection and the view. Delete removes the selected items from both after a confirmation, and
 * the Enter, F2, Delete, Add and Insert keys run the same button handlers.
 */
using Melmeto.Common.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features
{
    public class DataRecordListEditor<T> : UserControl where T : DataRecord, new()
    {
        #region Member Variables
        /// <summary>
        /// While true, assigning Collection skips LoadUI, so a reassignment during an add, edit or
        /// delete does not rebuild the list in the middle of the change.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Holds the same record instances that the list items carry in Tag, which is how the
        /// handlers find the record to remove.
        /// </summary>
        private PPEObjectCollection<T> collection;
        #endregion

        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private Bar toolbarActions;
        private ButtonItem biAdd;
        private ButtonItem biEdit;
        private ButtonItem biDelete;
        private VistaListView lvItems;
        #endregion

        #region Constructor
        public DataRecordListEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Each assignment clears the list and refills it from the new collection. The list sorts
        /// ascending by text, so the order on screen follows Record and not the order in the
        /// collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PPEObjectCollection<T> Collection
        {
            get { return collection; }
            set
            {
                collection = value;
                if (!isUpdating)
                    LoadUI();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ValueEditorLabel { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AddNewCaption { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EditCaption { get; set; }

        /// <summary>
        /// biEdit_Click checks this too, so hiding Edit also turns off double-click editing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditVisible
        {
            get { return biEdit.Visible; }
            set { biEdit.Visible = value; }
        }

        /// <summary>
        /// When true, an edit replaces the original record in Collection with the edited clone.
        /// When false, the clone's properties are copied into the original instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditViaAddRemove { get; set; }
        #endregion

        #region UI, Protected And Private Methods
        /// <summary>
        /// A foreach over a null Collection throws, so Collection must be set before it is read
        /// here.
        /// </summary>
        private void LoadUI()
        {
            lvItems.Clear();

            foreach (T item in Collection)
                AddItem(item);

            UpdateUI();
        }

        /// <summary>
        /// Edit needs exactly one selected item and Delete needs one or more. For example, with two
        /// selected Edit is disabled and Delete is enabled.
        /// </summary>
        private void UpdateUI()
        {
            biEdit.Enabled = lvItems.SelectedIndices.Count == 1;
            biDelete.Enabled = lvItems.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// The visible text is the record's Record value, and Tag keeps the record so a list item
        /// can be mapped back to its collection entry.
        /// </summary>
        private ListViewItem AddItem(T address)
        {
            ListViewItem li = lvItems.Items.Add(address.Record);
            li.Tag = address;
            return li;
        }

        /// <summary>
        /// The edit path uses this to put the replacement record at the index of the item it
        /// removed.
        /// </summary>
        private ListViewItem InsertItem(int index, T address)
        {
            ListViewItem li = lvItems.Items.Insert(index, address.Record);
            li.Tag = address;
            return li;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised for both new and edited records after the dialog returns OK. Setting Cancel shows
        /// the dialog again on the same record object.
        /// </summary>
        public event EventHandler<ItemsAddingEventArgs<T>> NewItemAdding;

        protected virtual void OnNewItemAdding(ItemsAddingEventArgs<T> e)
        {
            if (NewItemAdding != null)
                NewItemAdding(this, e);
        }
        #endregion

        #region Events Handlers
        private void lbItems_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateUI();
        }

        private void AddressListEditor_Load(object sender, EventArgs e)
        {
            biAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            biEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
            biDelete.Image = IconLibrary.ToSmallBitmap(Icons.Delete);
        }

        /// <summary>
        /// Also run by the Add and Insert keys. The limit reads collection.Count, so 799 records
        /// still allow one more and 800 block the dialog.
        /// </summary>
        private void biAdd_Click(object sender, EventArgs e)
        {
            if (this.collection.Count >= 800)
            {
                MessageBox.Show("Maximum number of records (800) has been reached. Remove some addresses in order to add a new one.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            T newAddress = new T();
            using (new WaitCursor())
            using (MelmetoConsoleForm<T> editor = new MelmetoConsoleForm<T>())
            {
                editor.Owner = newAddress;
                editor.PagePanel = new DataRecordEditorControl<T>() { LabelText = ValueEditorLabel };
                editor.PagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                editor.Text = AddNewCaption;
                editor.Width = 350;
                editor.Height = 120;
                editor.FormBorderStyle = FormBorderStyle.FixedDialog;
                editor.MaximizeBox = editor.MinimizeBox = editor.ShowInTaskbar = false;
                // Closing the dialog without OK returns before Collection is touched. A cancelled
                // NewItemAdding loops back to ShowDialog.
                while (true)
                {
                    if (editor.ShowDialog(FindForm()) != DialogResult.OK)
                        return;

                    ItemsAddingEventArgs<T> args = new ItemsAddingEventArgs<T>(newAddress);
                    this.OnNewItemAdding(args);
                    if (!args.Cancel)
                        break;
                }


                isUpdating = true;
                bool isItemAdded = true;

                // Duplicates are found by an exact match between list text and Record. If one
                // exists, the new record is dropped and the existing entry is selected.
                foreach (ListViewItem item in lvItems.Items)
                {
                    if (item.Text.Equals(newAddress.Record))
                    {

                        lvItems.SelectedItems.Clear();
                        lvItems.SelectedIndices.Add(lvItems.Items.IndexOf(item));
                        isItemAdded = false;
                        break;
                    }
                }

                if (isItemAdded)
                {
                    // The record goes into Collection before it gets a list item. Selecting that
                    // item raises ItemSelectionChanged, which refreshes the button states.
                    Collection.Add(newAddress);
                    lvItems.SelectedItems.Clear();
                    lvItems.SelectedIndices.Add(lvItems.Items.IndexOf(AddItem(newAddress)));
                }

                isUpdating = false;
            }
        }

        /// <summary>
        /// Also wired to the list's DoubleClick, and run by Enter or F2 when Edit is enabled.
        /// </summary>
        private void biEdit_Click(object sender, EventArgs e)
        {
            if (!EditVisible)
                return;

            if (lvItems.SelectedItems.Count == 1)
            {
                ListViewItem item = lvItems.SelectedItems[0];
                T address = (T)item.Tag;
                // The dialog works on a clone, so leaving without OK keeps the original record and
                // its list text unchanged.
                T editedAddress = address.Clone() as T;

                using (new WaitCursor())
                using (MelmetoConsoleForm<T> editor = new MelmetoConsoleForm<T>())
                {
                    editor.Owner = editedAddress;
                    editor.PagePanel = new DataRecordEditorControl<T>() { LabelText = ValueEditorLabel };
                    editor.PagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    editor.Text = EditCaption;
                    editor.Width = 350;
                    editor.Height = 120;
                    editor.FormBorderStyle = FormBorderStyle.FixedDialog;
                    editor.MaximizeBox = editor.MinimizeBox = editor.ShowInTaskbar = false;
                    while (true)
                    {
                        if (editor.ShowDialog(FindForm()) != DialogResult.OK)
                            return;

                        ItemsAddingEventArgs<T> args = new ItemsAddingEventArgs<T>(editedAddress);
                        this.OnNewItemAdding(args);
                        if (!args.Cancel)
                            break;
                    }

                    isUpdating = true;
                    bool isItemAdded = true;

                    foreach (ListViewItem existingItem in lvItems.Items)
                    {
                        // The reference check skips the item being edited, so saving "a@x"
                        // unchanged as "a@x" does not count as a duplicate of itself.
                        if (existingItem.Text.Equals(editedAddress.Record) && existingItem.Tag != address)
                        {
                            lvItems.SelectedItems.Clear();
                            lvItems.SelectedIndices.Add(lvItems.Items.IndexOf(existingItem));
                            // When the edit makes the record equal to another entry, the two
                            // merge. The edited original is removed from both Collection and the
                            // view, and the other entry stays selected.
                            Collection.Remove(address);
                            lvItems.Items.Remove(item);
                            isItemAdded = false;
                            break;
                        }
                    }

                    if (isItemAdded)
                    {
                        if (!EditViaAddRemove)
                        {
                            editedAddress.CopyPropsTo(address);
                            item.Text = editedAddress.Record;
                        }
                        else
                        {
                            // The index is taken before the item is removed, so the replacement
                            // can be inserted at the same position.
                            int index = lvItems.Items.IndexOf(item);
                            Collection.Remove(address);
                            lvItems.Items.Remove(item);
                            Collection.Add(editedAddress);
                            lvItems.SelectedItems.Clear();
                            lvItems.SelectedIndices.Add(lvItems.Items.IndexOf(InsertItem(index, editedAddress)));
                        }
                    }

                    isUpdating = false;
                }
            }
        }

        private void biDelete_Click(object sender, EventArgs e)
        {
            // No confirmation is shown when nothing is selected.
            if (lvItems.SelectedItems.Count > 0 &&
                MessageBox.Show(Strings.DeleteConfirmationPrompt, Strings.DeleteConfirmationCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {

                isUpdating = true;

                // Each removal shrinks SelectedItems, so the loop runs from last to first to keep
                // the remaining indices valid. With three items selected, i takes the values 2, 1
                // and 0.
                for (int i = lvItems.SelectedIndices.Count - 1; i >= 0; --i)
                {
                    ListViewItem item = lvItems.SelectedItems[i];
                    Collection.Remove(item.Tag as T);
                    lvItems.Items.Remove(item);
                }

                isUpdating = false;
            }
        }

        /// <summary>
        /// Each key runs a button's click only while that button is enabled, so the keys follow the
        /// same selection rules as the toolbar.
        /// </summary>
        private void lvItems_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.F2:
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
                case Keys.Add:
                case Keys.Insert:
                    if (biAdd.Enabled)
                    {
                        e.Handled = true;
                        biAdd.RaiseClick();
                    }
                    break;
            }
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolbarActions = new Bar();
            this.biAdd = new ButtonItem();
            this.biEdit = new ButtonItem();
            this.biDelete = new ButtonItem();
            this.lvItems = new VistaListView();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarActions
            // 
            this.toolbarActions.AccessibleDescription = "bar1 (toolbarActions)";
            this.toolbarActions.AccessibleName = "bar1";
            this.toolbarActions.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.toolbarActions.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarActions.Items.AddRange(new BaseItem[] {
            this.biAdd,
            this.biEdit,
            this.biDelete});
            this.toolbarActions.Location = new System.Drawing.Point(0, 0);
            this.toolbarActions.Name = "toolbarActions";
            this.toolbarActions.RoundCorners = false;
            this.toolbarActions.Size = new System.Drawing.Size(534, 25);
            this.toolbarActions.Stretch = true;
            this.toolbarActions.Style = eDotNetBarStyle.Office2007;
            this.toolbarActions.TabIndex = 0;
            this.toolbarActions.TabStop = false;
            // 
            // biAdd
            // 
            this.biAdd.ButtonStyle = eButtonStyle.ImageAndText;
            this.biAdd.ImagePaddingHorizontal = 8;
            this.biAdd.Name = "biAdd";
            this.biAdd.Text = "Add";
            this.biAdd.Click += new System.EventHandler(this.biAdd_Click);
            // 
            // biEdit
            // 
            this.biEdit.ButtonStyle = eButtonStyle.ImageAndText;
            this.biEdit.ImagePaddingHorizontal = 8;
            this.biEdit.Name = "biEdit";
            this.biEdit.Text = "Edit";
            this.biEdit.Click += new System.EventHandler(this.biEdit_Click);
            // 
            // biDelete
            // 
            this.biDelete.ButtonStyle = eButtonStyle.ImageAndText;
            this.biDelete.ImagePaddingHorizontal = 8;
            this.biDelete.Name = "biDelete";
            this.biDelete.Text = "Delete";
            this.biDelete.Click += new System.EventHandler(this.biDelete_Click);
            // 
            // lvItems
            // 
            this.lvItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvItems.Location = new System.Drawing.Point(0, 25);
            this.lvItems.Name = "lvItems";
            this.lvItems.Size = new System.Drawing.Size(534, 178);
            this.lvItems.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvItems.TabIndex = 1;
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.View = System.Windows.Forms.View.List;
            this.lvItems.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lbItems_ItemSelectionChanged);
            this.lvItems.DoubleClick += new System.EventHandler(this.biEdit_Click);
            this.lvItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvItems_KeyDown);
            // 
            // AddressListEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.toolbarActions);
            this.Name = "AddressListEditor";
            this.Size = new System.Drawing.Size(534, 203);
            this.Load += new System.EventHandler(this.AddressListEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarActions)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region ItemsAddingEventArgs Class
        /// <summary>
        /// Cancel starts false. NewItem is the record from the dialog, which on edit is the clone
        /// and not the record still held in Collection.
        /// </summary>
        public class ItemsAddingEventArgs<T1> : System.ComponentModel.CancelEventArgs
        {
            public T1 NewItem { get; set; }

            public ItemsAddingEventArgs(T1 newItem)
                : base(false)
            {
                NewItem = newItem;
            }
        }
        #endregion
    }
}
