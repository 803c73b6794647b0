using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList.UI
{
	partial class SenderWhiteListPanel
	{
		private void InitializeComponent()
		{
			this.lblMissionCritical = new Melmeto.Common.UI.IconLabel();
			this.lblMissionCriticalAction = new Melmeto.Common.UI.IconLabel();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.editorPanel = new System.Windows.Forms.Panel();
			this.gcAccounts = new DevExpress.XtraGrid.GridControl();
			this.gvList = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colEmailAddress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colAddressType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colContentFilter = new DevExpress.XtraGrid.Columns.GridColumn();
			this.enabledItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.colSenderId = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colCommtouch = new DevExpress.XtraGrid.Columns.GridColumn();
			this.actionBar = new Melmeto.Common.UI.DotNetBar.Bar();
			this.biAdd = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.biDelete = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.infoLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel.SuspendLayout();
			this.editorPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gvList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.enabledItemCheckEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.actionBar)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMissionCritical
			// 
			this.lblMissionCritical.AutoSize = true;
			this.lblMissionCritical.Location = new System.Drawing.Point(3, 3);
			this.lblMissionCritical.Name = "lblMissionCritical";
			this.lblMissionCritical.Size = new System.Drawing.Size(92, 15);
			this.lblMissionCritical.TabIndex = 1;
			this.lblMissionCritical.Text = "Sender White List:";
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
            this.enabledItemCheckEdit});
			this.gcAccounts.Size = new System.Drawing.Size(508, 510);
			this.gcAccounts.TabIndex = 1;
			this.gcAccounts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvList});
			// 
			// gvList
			// 
			this.gvList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEmailAddress,
            this.colAddressType,
            this.colContentFilter,
            this.colSenderId,
            this.colCommtouch});
			this.gvList.GridControl = this.gcAccounts;
			this.gvList.Name = "gvList";
			this.gvList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
			this.gvList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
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
			this.gvList.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gvList_CustomRowCellEdit);
			this.gvList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gvList_ShowingEditor);
            this.gvList.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gvList_FocusedRowChanged);	
			// 
			// colEmailAddress
			// 
			this.colEmailAddress.Caption = "Address";
			this.colEmailAddress.FieldName = "Address";
			this.colEmailAddress.Name = "colEmailAddress";
			this.colEmailAddress.OptionsColumn.AllowEdit = false;
			this.colEmailAddress.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colEmailAddress.Visible = true;
			this.colEmailAddress.VisibleIndex = 0;
			this.colEmailAddress.Width = 99;
			// 
			// colAddressType
			// 
			this.colAddressType.Caption = "Address Type";
			this.colAddressType.FieldName = "AddressTypeDisplayName";
			this.colAddressType.Name = "colAddressType";
			this.colAddressType.OptionsColumn.AllowEdit = false;
			this.colAddressType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colAddressType.Visible = true;
			this.colAddressType.VisibleIndex = 1;
			this.colAddressType.Width = 50;
			// 
			// colContentFilter
			// 
			this.colContentFilter.Caption = "Bypass Content Filter";
			this.colContentFilter.ColumnEdit = this.enabledItemCheckEdit;
			this.colContentFilter.FieldName = "SyncContentFilter";
			this.colContentFilter.Name = "colContentFilter";
			this.colContentFilter.Visible = true;
			this.colContentFilter.VisibleIndex = 2;
			this.colContentFilter.Width = 50;
			// 
			// enabledItemCheckEdit
			// 
			this.enabledItemCheckEdit.AutoHeight = false;
			this.enabledItemCheckEdit.Name = "enabledItemCheckEdit";
			// 
			// colSenderId
			// 
			this.colSenderId.Caption = "Bypass Sender ID";
			this.colSenderId.ColumnEdit = this.enabledItemCheckEdit;
			this.colSenderId.FieldName = "SyncSenderId";
			this.colSenderId.Name = "colSenderId";
			this.colSenderId.Visible = true;
			this.colSenderId.VisibleIndex = 3;
			this.colSenderId.Width = 50;
			// 
			// colCommtouch
			// 
			this.colCommtouch.Caption = "Bypass Commtouch";
			this.colCommtouch.ColumnEdit = this.enabledItemCheckEdit;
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
			this.actionBar.DockSide = Melmeto.Common.UI.DotNetBar.eDockSide.Top;
			this.actionBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biAdd,
            this.biDelete});
			this.actionBar.Location = new System.Drawing.Point(0, 0);
			this.actionBar.Name = "actionBar";
			this.actionBar.RoundCorners = false;
			this.actionBar.Size = new System.Drawing.Size(508, 25);
			this.actionBar.Stretch = true;
			this.actionBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.actionBar.TabIndex = 0;
			this.actionBar.TabStop = false;
			this.actionBar.Text = "bar1";
			// 
			// biAdd
			// 
			this.biAdd.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
			this.biAdd.ImagePaddingHorizontal = 8;
			this.biAdd.Name = "biAdd";
			this.biAdd.Text = "Add";
			this.biAdd.Click += new System.EventHandler(this.biAdd_Click);
			// 
			// biDelete
			// 
			this.biDelete.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
			this.biDelete.ImagePaddingHorizontal = 8;
			this.biDelete.Name = "biDelete";
			this.biDelete.Text = "Delete";
			this.biDelete.Click += new System.EventHandler(this.biDelete_Click);
			// 
			// infoLabel
			// 
			this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.infoLabel.AutoSize = true;
			this.infoLabel.Location = new System.Drawing.Point(20, 583);
			this.infoLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(525, 13);
			this.infoLabel.TabIndex = 8;
			this.infoLabel.Text = "Messages from Senders in the list above will bypass the selected tests.";
			// 
			// SenderWhiteListPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "SenderWhiteListPanel";
			this.Size = new System.Drawing.Size(548, 616);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.editorPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gvList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.enabledItemCheckEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.actionBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Controls

		private IconLabel lblMissionCritical;
		private IconLabel lblMissionCriticalAction;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Panel editorPanel;
		private Bar actionBar;
		private ButtonItem biAdd;
		private ButtonItem biDelete;
		private DevExpress.XtraGrid.GridControl gcAccounts;
		private DevExpress.XtraGrid.Views.Grid.GridView gvList;
		private DevExpress.XtraGrid.Columns.GridColumn colAddressType;
		private DevExpress.XtraGrid.Columns.GridColumn colContentFilter;
		private DevExpress.XtraGrid.Columns.GridColumn colSenderId;
		private DevExpress.XtraGrid.Columns.GridColumn colCommtouch;
		private System.Windows.Forms.Label infoLabel;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit enabledItemCheckEdit;

		#endregion

        private DevExpress.XtraGrid.Columns.GridColumn colEmailAddress;


	}
}
