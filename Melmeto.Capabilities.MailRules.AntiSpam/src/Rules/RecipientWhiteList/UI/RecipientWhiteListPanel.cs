/*
 * Implements a settings page where administrators list recipient addresses whose mail bypasses
 * chosen spam checks, with one grid row per address and four bypass flags per row. Initialize
 * builds the controls and subscribes to the four owner collections; any change to them, and every
 * UIFromConfiguration call, goes through RefreshAccounts, which reloads TypedOwner.AccountsList
 * into the grid. The Add and Delete buttons change the list through the owner and then refresh the
 * grid. Dispose removes the four subscriptions again, so the panel stops receiving collection
 * events once it is disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList.UI
{
    /// <summary>
    /// A PagePanel whose Owner is used as a RecipientWhiteListRulesProvider through TypedOwner; the
    /// grid displays TypedOwner.AccountsList as its data source.
    /// </summary>
    public class RecipientWhiteListPanel : PagePanel<RulesProvider>
    {
        private System.ComponentModel.IContainer components;
        private IconLabel lblMissionCritical;
        private IconLabel lblMissionCriticalAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel editorPanel;
        private Bar actionBar;
        private ButtonItem biAdd;
        private ButtonItem biDelete;
        /// <summary>
        /// Hosts gvList as its main view; RefreshAccounts clears and resets its DataSource on every
        /// reload.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gcAccounts;
        /// <summary>
        /// Bound to TypedOwner.AccountsList; each column's FieldName points at a property of
        /// RecipientWhiteListAccount, so ticking a cell writes straight to that account.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gvList;
        /// <summary>
        /// Shows Record read-only and is the view's ascending sort key, so grid order follows the
        /// address text rather than the list position.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn colEmailAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colContentFilter;
        private DevExpress.XtraGrid.Columns.GridColumn colIPBlockListProvider;
        private DevExpress.XtraGrid.Columns.GridColumn colSenderId;
        /// <summary>
        /// One check editor shared by all four bypass columns.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit itemCheckEdit;
        private DevExpress.XtraGrid.Columns.GridColumn colCommtouch;
        private System.Windows.Forms.Label infoLabel;

        /// <summary>
        /// Creates no controls; Initialize must be called before the panel is refreshed or shown.
        /// </summary>
        public RecipientWhiteListPanel()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The null check lets Dispose run when no components container was ever created.
            if (disposing && (components != null))
                components.Dispose();

            // Each handler is removed only if its provider exists, because Dispose can run on a
            // panel whose owner was never fully set up.
            if (TypedOwner != null)
            {
                if (TypedOwner.ContentFilterProvider != null)
                    TypedOwner.ContentFilterProvider.BypassSettings.BypassedRecipients.PPEObjectContentChanged -= OnCollectionChanged;
                if (TypedOwner.IPBlockListProviderFilterProvider != null)
                    TypedOwner.IPBlockListProviderFilterProvider.Exceptions.PPEObjectContentChanged -= OnCollectionChanged;
                if (TypedOwner.SenderIdFilterProvider != null)
                    TypedOwner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients.PPEObjectContentChanged -= OnCollectionChanged;
                if (TypedOwner.CommtouchFilterProvider != null)
                    TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList.PPEObjectContentChanged -= OnCollectionChanged;
            }
        
            // Base disposal runs after the handlers are detached, so the owner's collections no
            // longer hold delegates to this panel.
            base.Dispose(disposing);
        }

        private RecipientWhiteListRulesProvider TypedOwner
        {
            // Returns null when Owner is missing or of another type. Dispose checks for that, but
            // the other members use this without a check, so they need Owner to be a
            // RecipientWhiteListRulesProvider.
            get { return Owner as RecipientWhiteListRulesProvider; }
        }

        /// <summary>
        /// Walks the capabilities of the connector above the feature and returns the first one
        /// whose Settings is of type Settings, or null if none is. Delete uses it to group its
        /// change in one BeginUpdate/EndUpdate pair.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                // The feature's parent must be a Connector for this loop to run.
                foreach (Capability item in (Owner.Configuration.Feature.Parent as Connector).Capabilities)
                {
                    // The first matching capability wins and later ones are not examined. Each
                    // read repeats the walk, so Delete walks the capabilities once for BeginUpdate
                    // and again for EndUpdate.
                    if (item.Settings is Settings)
                        return item.Settings as Settings;
                }

                return null;
            }
        }

        public override string TabCaption
        {
            get { return "Recipient White List"; }
        }

        public override System.Drawing.Icon Icon
        {
            // A new IconHolder is built from the Settings entry of Resources.Icons on every read
            // of this property.
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Resources.Icons), "Settings"))); }
        }

        public override PPEObject PanelOwner
        {
            // Returns the same object as TypedOwner, but typed as PPEObject.
            get { return Owner; }
        }

        /// <summary>
        /// Must run before any other member that touches the controls, because InitializeComponent
        /// creates them here and not in the constructor.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();

            // Images are assigned only after InitializeComponent, because the labels and buttons
            // do not exist before it.
            lblMissionCritical.Image = (Resources.Icons.WhiteList).ToSmallBitmap();
            lblMissionCriticalAction.Image= (Resources.Icons.Action).ToSmallBitmap();

            biAdd.Image = (Resources.Icons.Add).ToSmallBitmap();
            biDelete.Image = (Resources.Icons.Delete).ToSmallBitmap();
            
            // Stays off until a row is focused; see gvList_FocusedRowChanged.
            biDelete.Enabled = false;

            // These subscriptions assume all four providers exist. Dispose must remove the same
            // four handlers in the same way.
            TypedOwner.ContentFilterProvider.BypassSettings.BypassedRecipients.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.IPBlockListProviderFilterProvider.Exceptions.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList.PPEObjectContentChanged += OnCollectionChanged;
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            // The hint is not used; every configuration update reloads the whole list.
            RefreshAccounts();
        }

        void OnCollectionChanged(object sender, EventArgs args)
        {
            // Runs for a change in any of the four collections; sender and args are ignored, since
            // one full reload covers all of them.
            RefreshAccounts();
        }

        private void gvList_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // The button follows the selection count; biDelete_Click still checks the focused
            // handle on its own before deleting.
            biDelete.Enabled = (gvList.SelectedRowsCount > 0);
        }

        private void biAdd_Click(object sender, EventArgs e)
        {
            // The check uses >=, so with 799 entries one more can be added, and at 800 the dialog
            // is refused.
            if (TypedOwner.AccountsList.Count >= 800)
            {
                MessageBox.Show("Maximum number of records (800) has been reached. Remove some addresses in order to add a new one.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            // A temporary account with an empty record serves only as the dialog's owner; the
            // editor fills in item.Record.
            RecipientWhiteListAccount item = new RecipientWhiteListAccount(string.Empty, TypedOwner);

            // The WaitCursor is disposed only after the dialog has closed and any addition is
            // done, so it spans both.
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<RecipientWhiteListAccount> form = new MelmetoConsoleForm<RecipientWhiteListAccount>())
                {
                    form.Owner = item;
                    form.PagePanel = new DataRecordEditorControl<RecipientWhiteListAccount> { LabelText = "Email address:" };
                    form.PagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    form.Text = "Add new recipient address";
                    form.Width = 350;
                    form.Height = 120;
                    form.FormBorderStyle = FormBorderStyle.FixedDialog;
                    form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;

                    // Any result other than OK discards the temporary account and leaves the list
                    // unchanged; on OK, item.Record holds the entered address.
                    if (form.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        bool proceedToAdd = true;
                        foreach (RecipientWhiteListAccount existingAccount in TypedOwner.AccountsList)
                        {
                            // The ordinal, case-insensitive comparison treats an address that
                            // differs from an existing one only in letter case as a duplicate. The
                            // first match is focused instead of being added, and the loop stops
                            // there.
                            if (existingAccount.Record.Equals(item.Record, StringComparison.OrdinalIgnoreCase))
                            {
                                // IndexOf gives the position in AccountsList, and GetRowHandle
                                // maps it to the grid's row handle, which can differ because the
                                // view sorts by address.
                                gvList.FocusedRowHandle = gvList.GetRowHandle(TypedOwner.AccountsList.IndexOf(existingAccount));
                                proceedToAdd = false;
                                break;
                            }
                        }
                        
                        if (proceedToAdd)
                        {
                            // A new account is built from the entered address against TypedOwner.
                            // New entries bypass the first three checks and leave the fourth off
                            // until an administrator ticks it.
                            RecipientWhiteListAccount account = new RecipientWhiteListAccount(item.Record, TypedOwner);

                            account.SyncContentFilter = true;
                            account.SyncIPBlockListProvider = true;
                            account.SyncSenderId = true;
                            account.SyncCommtouch = false;

                            // RefreshData re-reads the rows from the bound AccountsList; this
                            // handler makes no AccountsList or RefreshAccounts call of its own.
                            gvList.RefreshData();
                        }
                    }
                }
            }
        }

        private void biDelete_Click(object sender, EventArgs e)
        {
            // Deletion needs a focused data row (handle >= 0) and a Yes answer to the
            // confirmation.
            if ((gvList.FocusedRowHandle >= 0)
                && (MessageBox.Show(Strings.DeleteConfirmationPrompt,
                    Strings.DeleteConfirmationCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                try
                {
                    // BeginUpdate sits inside try, and EndUpdate is in finally, so EndUpdate still
                    // runs if RemoveRecord or the refresh throws.
                    CapabilitySettings.BeginUpdate();

                    // GetRow returns the bound object for the focused handle; the cast needs every
                    // item in the data source to be a RecipientWhiteListAccount.
                    RecipientWhiteListAccount account = (RecipientWhiteListAccount)gvList.GetRow(gvList.FocusedRowHandle);

                    // The entry is removed through the owner by its address string, not by
                    // deleting the grid row.
                    TypedOwner.RemoveRecord(account.Record);
                    // The reload runs inside the update pair, so the rebuilt list is bound before
                    // EndUpdate is called.
                    RefreshAccounts();
                }
                finally
                {
                    // EndUpdate goes to the Settings object found by a fresh walk of the
                    // capabilities.
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Keeps at least one bypass flag set per address. A ticked cell can be unticked only if
        /// another flag is still set. With only SyncSenderId true, clicking the Sender ID cell is
        /// cancelled. Unticked cells can always be edited.
        /// </summary>
        private void gvList_ShowingEditor(object sender, CancelEventArgs e)
        {
            // With no data row focused (a negative handle), no check runs and the edit is allowed.
            if (gvList.FocusedRowHandle >= 0)
            {
                RecipientWhiteListAccount account = (RecipientWhiteListAccount)gvList.GetRow(gvList.FocusedRowHandle);

                // Example: flags true, false, false, false with this column focused give Cancel =
                // !(false || false || false) = true, so clearing the only set flag is refused.
                if (gvList.FocusedColumn == colContentFilter)
                {
                    if (account.SyncContentFilter)
                        e.Cancel = !(account.SyncIPBlockListProvider || account.SyncSenderId || account.SyncCommtouch);
                }
            
                // The four tests are separate ifs, but only the branch for the focused column can
                // match. The email column matches none of them and is read-only in any case.
                if (gvList.FocusedColumn == colIPBlockListProvider)
                {
                    if (account.SyncIPBlockListProvider)
                    {
                        e.Cancel = !(account.SyncContentFilter || account.SyncSenderId || account.SyncCommtouch);
                    }
                }

                if (gvList.FocusedColumn == colSenderId)
                {
                    if (account.SyncSenderId)
                        e.Cancel = !(account.SyncContentFilter || account.SyncIPBlockListProvider || account.SyncCommtouch);
                }

                if (gvList.FocusedColumn == colCommtouch)
                {
                    if (account.SyncCommtouch)
                        e.Cancel = !(account.SyncContentFilter || account.SyncIPBlockListProvider || account.SyncSenderId);
                }
            }
        }

        /// <summary>
        /// Detaches the data source, has the owner rebuild AccountsList, then reattaches it,
        /// keeping the previous focused row where possible.
        /// </summary>
        private void RefreshAccounts()
        {
            gcAccounts.BeginUpdate();

            // The saved value is a row handle, which is a position and not an account. If rows
            // were added or removed before it, a different address can end up focused after the
            // reload.
            int focusedRowHandle = gvList.FocusedRowHandle;
            // Detaching first means the grid is not bound to the list while the owner rebuilds it.
            gcAccounts.DataSource = null;
            // The owner's own RefreshAccounts rebuilds the list that is then bound again below.
            TypedOwner.RefreshAccounts();
            gcAccounts.DataSource = TypedOwner.AccountsList;

            // RefreshDataSource makes the grid read the newly bound list before the saved focus is
            // restored.
            gcAccounts.RefreshDataSource();
            // The saved handle can be out of range, for example after the last row was deleted.
            // Any failure to restore it is ignored, so focus stays where the grid puts it.
            try
            {
                gvList.FocusedRowHandle = focusedRowHandle;
            }
            catch { }
            
            // BeginUpdate/EndUpdate suppress repaints during the rebuild; Refresh repaints once at
            // the end.
            gcAccounts.EndUpdate();
            gcAccounts.Refresh();
        }

        /// <summary>
        /// Builds a six-row layout: title, grid panel (the only row that stretches), action label,
        /// info text, then two fixed rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMissionCritical = new IconLabel();
            this.lblMissionCriticalAction = new IconLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.editorPanel = new System.Windows.Forms.Panel();
            this.gcAccounts = new DevExpress.XtraGrid.GridControl();
            this.gvList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colEmailAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colContentFilter = new DevExpress.XtraGrid.Columns.GridColumn();
            this.itemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colIPBlockListProvider = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSenderId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCommtouch = new DevExpress.XtraGrid.Columns.GridColumn();
            this.actionBar = new Bar();
            this.biAdd = new ButtonItem();
            this.biDelete = new ButtonItem();
            this.infoLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            this.editorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionBar)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMissionCritical
            // 
            this.lblMissionCritical.AutoSize = true;
            this.lblMissionCritical.Location = new System.Drawing.Point(3, 3);
            this.lblMissionCritical.Name = "lblMissionCritical";
            this.lblMissionCritical.Size = new System.Drawing.Size(103, 15);
            this.lblMissionCritical.TabIndex = 1;
            this.lblMissionCritical.Text = "Recipient White List:";
            // 
            // lblMissionCriticalAction
            // 
            this.lblMissionCriticalAction.AutoSize = true;
            this.lblMissionCriticalAction.Location = new System.Drawing.Point(3, 565);
            this.lblMissionCriticalAction.Name = "lblMissionCriticalAction";
            this.lblMissionCriticalAction.Size = new System.Drawing.Size(36, 15);
            this.lblMissionCriticalAction.TabIndex = 1;
            this.lblMissionCriticalAction.Text = "Action:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lblMissionCritical, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblMissionCriticalAction, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.editorPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.infoLabel, 0, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(548, 616);
            this.tableLayoutPanel.TabIndex = 5;
            // 
            // editorPanel
            // 
            this.editorPanel.Controls.Add(this.gcAccounts);
            this.editorPanel.Controls.Add(this.actionBar);
            this.editorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editorPanel.Location = new System.Drawing.Point(20, 24);
            this.editorPanel.Margin = new System.Windows.Forms.Padding(20, 3, 20, 3);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(508, 535);
            this.editorPanel.TabIndex = 7;
            // 
            // gcAccounts
            // 
            this.gcAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcAccounts.Location = new System.Drawing.Point(0, 25);
            this.gcAccounts.MainView = this.gvList;
            this.gcAccounts.Name = "gcAccounts";
            this.gcAccounts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.itemCheckEdit});
            this.gcAccounts.Size = new System.Drawing.Size(508, 510);
            this.gcAccounts.TabIndex = 1;
            this.gcAccounts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvList});
            // 
            // gvList
            // 
            this.gvList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEmailAddress,
            this.colContentFilter,
            this.colIPBlockListProvider,
            this.colSenderId,
            this.colCommtouch});
            this.gvList.GridControl = this.gcAccounts;
            this.gvList.Name = "gvList";
            this.gvList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvList.OptionsCustomization.AllowColumnMoving = false;
            this.gvList.OptionsCustomization.AllowFilter = false;
            this.gvList.OptionsCustomization.AllowGroup = false;
            this.gvList.OptionsCustomization.AllowQuickHideColumns = false;
            this.gvList.OptionsCustomization.AllowSort = false;
            this.gvList.OptionsMenu.EnableColumnMenu = false;
            this.gvList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gvList.OptionsView.ShowGroupPanel = false;
            this.gvList.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colEmailAddress, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gvList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gvList_ShowingEditor);
            this.gvList.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvList_FocusedRowChanged);
            // 
            // colEmailAddress
            // 
            this.colEmailAddress.Caption = "Email Address";
            this.colEmailAddress.FieldName = "Record";
            this.colEmailAddress.Name = "colEmailAddress";
            this.colEmailAddress.OptionsColumn.AllowEdit = false;
            this.colEmailAddress.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colEmailAddress.Visible = true;
            this.colEmailAddress.VisibleIndex = 0;
            this.colEmailAddress.Width = 149;
            // 
            // colContentFilter
            // 
            this.colContentFilter.Caption = "Bypass Content Filter";
            this.colContentFilter.ColumnEdit = this.itemCheckEdit;
            this.colContentFilter.FieldName = "SyncContentFilter";
            this.colContentFilter.Name = "colContentFilter";
            this.colContentFilter.Visible = true;
            this.colContentFilter.VisibleIndex = 1;
            this.colContentFilter.Width = 50;
            // 
            // itemCheckEdit
            // 
            this.itemCheckEdit.AutoHeight = false;
            this.itemCheckEdit.Name = "itemCheckEdit";
            // 
            // colIPBlockListProvider
            // 
            this.colIPBlockListProvider.Caption = "Bypass IP Block List Provider";
            this.colIPBlockListProvider.ColumnEdit = this.itemCheckEdit;
            this.colIPBlockListProvider.FieldName = "SyncIPBlockListProvider";
            this.colIPBlockListProvider.Name = "colIPBlockListProvider";
            this.colIPBlockListProvider.Visible = true;
            this.colIPBlockListProvider.VisibleIndex = 2;
            this.colIPBlockListProvider.Width = 50;
            // 
            // colSenderId
            // 
            this.colSenderId.Caption = "Bypass Sender ID";
            this.colSenderId.ColumnEdit = this.itemCheckEdit;
            this.colSenderId.FieldName = "SyncSenderId";
            this.colSenderId.Name = "colSenderId";
            this.colSenderId.Visible = true;
            this.colSenderId.VisibleIndex = 3;
            this.colSenderId.Width = 50;
            // 
            // colCommtouch
            // 
            this.colCommtouch.Caption = "Bypass Commtouch";
            this.colCommtouch.ColumnEdit = this.itemCheckEdit;
            this.colCommtouch.FieldName = "SyncCommtouch";
            this.colCommtouch.Name = "colCommtouch";
            this.colCommtouch.Visible = true;
            this.colCommtouch.VisibleIndex = 4;
            this.colCommtouch.Width = 50;
            // 
            // actionBar
            // 
            this.actionBar.CanAutoHide = false;
            this.actionBar.CanCustomize = false;
            this.actionBar.CanDockBottom = false;
            this.actionBar.CanDockLeft = false;
            this.actionBar.CanDockRight = false;
            this.actionBar.CanDockTab = false;
            this.actionBar.CanReorderTabs = false;
            this.actionBar.CanUndock = false;
            this.actionBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.actionBar.DockSide = eDockSide.Document;
            this.actionBar.Items.AddRange(new BaseItem[] {
            this.biAdd,
            this.biDelete});
            this.actionBar.Location = new System.Drawing.Point(0, 0);
            this.actionBar.Name = "actionBar";
            this.actionBar.RoundCorners = false;
            this.actionBar.Size = new System.Drawing.Size(508, 25);
            this.actionBar.Stretch = true;
            this.actionBar.Style = eDotNetBarStyle.Office2007;
            this.actionBar.TabIndex = 0;
            this.actionBar.TabStop = false;
            this.actionBar.Text = "bar1";
            // 
            // biAdd
            // 
            this.biAdd.ButtonStyle = eButtonStyle.ImageAndText;
            this.biAdd.ImagePaddingHorizontal = 8;
            this.biAdd.Name = "biAdd";
            this.biAdd.Text = "Add";
            this.biAdd.Click += new System.EventHandler(this.biAdd_Click);
            // 
            // biDelete
            // 
            this.biDelete.ButtonStyle = eButtonStyle.ImageAndText;
            this.biDelete.ImagePaddingHorizontal = 8;
            this.biDelete.Name = "biDelete";
            this.biDelete.Text = "Delete";
            this.biDelete.Click += new System.EventHandler(this.biDelete_Click);
            // 
            // infoLabel
            // 
            this.infoLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.infoLabel.AutoSize = true;
            this.infoLabel.Location = new System.Drawing.Point(20, 583);
            this.infoLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(525, 13);
            this.infoLabel.TabIndex = 8;
            this.infoLabel.Text = "Messages to Recipients in the list above will bypass the selected tests.";
            // 
            // RecipientWhiteListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "RecipientWhiteListPanel";
            this.Size = new System.Drawing.Size(548, 616);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.editorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
