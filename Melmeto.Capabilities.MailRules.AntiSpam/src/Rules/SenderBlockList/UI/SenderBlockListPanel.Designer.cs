namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.UI
{
    partial class SenderBlockListPanel
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMissionCritical = new Melmeto.Common.UI.IconLabel();
            this.lblMissionCriticalAction = new Melmeto.Common.UI.IconLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.nextRulePanel = new System.Windows.Forms.Panel();
            this.cbProcessNoMoreRules = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbMoveToNextRule = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblNextRuleAction = new Melmeto.Common.UI.IconLabel();
            this.editorPanel = new System.Windows.Forms.Panel();
            this.gcAccounts = new DevExpress.XtraGrid.GridControl();
            this.gvList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colEmailAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAddressType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.actionBar = new Melmeto.Common.UI.DotNetBar.Bar();
            this.biAdd = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDelete = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.actionPicker = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI.ActionPickerUserControl();
            this.tableLayoutPanel.SuspendLayout();
            this.nextRulePanel.SuspendLayout();
            this.editorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionBar)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMissionCritical
            // 
            this.lblMissionCritical.AutoSize = true;
            this.lblMissionCritical.Location = new System.Drawing.Point(3, 3);
            this.lblMissionCritical.Name = "lblMissionCritical";
            this.lblMissionCritical.Size = new System.Drawing.Size(91, 15);
            this.lblMissionCritical.TabIndex = 1;
            this.lblMissionCritical.Text = "Sender Block List:";
            // 
            // lblMissionCriticalAction
            // 
            this.lblMissionCriticalAction.AutoSize = true;
            this.lblMissionCriticalAction.Location = new System.Drawing.Point(3, 308);
            this.lblMissionCriticalAction.Name = "lblMissionCriticalAction";
            this.lblMissionCriticalAction.Size = new System.Drawing.Size(211, 15);
            this.lblMissionCriticalAction.TabIndex = 1;
            this.lblMissionCriticalAction.Text = "Action to apply to senders in the list above:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.nextRulePanel, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.lblNextRuleAction, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.lblMissionCritical, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblMissionCriticalAction, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.editorPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.actionPicker, 0, 4);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 7;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(548, 504);
            this.tableLayoutPanel.TabIndex = 5;
            // 
            // nextRulePanel
            // 
            this.nextRulePanel.Controls.Add(this.cbProcessNoMoreRules);
            this.nextRulePanel.Controls.Add(this.cbMoveToNextRule);
            this.nextRulePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nextRulePanel.Location = new System.Drawing.Point(20, 436);
            this.nextRulePanel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.nextRulePanel.Name = "nextRulePanel";
            this.nextRulePanel.Size = new System.Drawing.Size(525, 65);
            this.nextRulePanel.TabIndex = 10;
            // 
            // cbProcessNoMoreRules
            // 
            this.cbProcessNoMoreRules.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbProcessNoMoreRules.Location = new System.Drawing.Point(3, 32);
            this.cbProcessNoMoreRules.Name = "cbProcessNoMoreRules";
            this.cbProcessNoMoreRules.RadioGroup = null;
            this.cbProcessNoMoreRules.Size = new System.Drawing.Size(153, 19);
            this.cbProcessNoMoreRules.TabIndex = 0;
            this.cbProcessNoMoreRules.TabStop = false;
            this.cbProcessNoMoreRules.Text = "Process no more rules";
            this.cbProcessNoMoreRules.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbProcessNoMoreRules.CheckedChanged += new System.EventHandler(this.cbProcessNoMoreRules_CheckedChanged);
            // 
            // cbMoveToNextRule
            // 
            this.cbMoveToNextRule.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbMoveToNextRule.Checked = true;
            this.cbMoveToNextRule.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMoveToNextRule.CheckValue = "Y";
            this.cbMoveToNextRule.Location = new System.Drawing.Point(3, 3);
            this.cbMoveToNextRule.Name = "cbMoveToNextRule";
            this.cbMoveToNextRule.RadioGroup = null;
            this.cbMoveToNextRule.Size = new System.Drawing.Size(153, 19);
            this.cbMoveToNextRule.TabIndex = 0;
            this.cbMoveToNextRule.Text = "Move to the next rule";
            this.cbMoveToNextRule.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbMoveToNextRule.CheckedChanged += new System.EventHandler(this.cbMoveToNextRule_CheckedChanged);
            // 
            // lblNextRuleAction
            // 
            this.lblNextRuleAction.AutoSize = true;
            this.lblNextRuleAction.Location = new System.Drawing.Point(3, 415);
            this.lblNextRuleAction.Name = "lblNextRuleAction";
            this.lblNextRuleAction.Size = new System.Drawing.Size(100, 15);
            this.lblNextRuleAction.TabIndex = 9;
            this.lblNextRuleAction.Text = "After action applied:";
            // 
            // editorPanel
            // 
            this.editorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editorPanel.Controls.Add(this.gcAccounts);
            this.editorPanel.Controls.Add(this.actionBar);
            this.editorPanel.Location = new System.Drawing.Point(20, 24);
            this.editorPanel.Margin = new System.Windows.Forms.Padding(20, 3, 20, 3);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(508, 278);
            this.editorPanel.TabIndex = 7;
            // 
            // gcAccounts
            // 
            this.gcAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcAccounts.Location = new System.Drawing.Point(0, 25);
            this.gcAccounts.MainView = this.gvList;
            this.gcAccounts.Name = "gcAccounts";
            this.gcAccounts.Size = new System.Drawing.Size(508, 253);
            this.gcAccounts.TabIndex = 1;
            this.gcAccounts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvList});
            // 
            // gvList
            // 
            this.gvList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEmailAddress,
            this.colAddressType});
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
            this.gvList.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvList_FocusedRowChanged);
            // 
            // colEmailAddress
            // 
            this.colEmailAddress.Caption = "Address";
            this.colEmailAddress.FieldName = "Address";
            this.colEmailAddress.Name = "colEmailAddress";
            this.colEmailAddress.OptionsColumn.AllowEdit = false;
            this.colEmailAddress.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colEmailAddress.Visible = true;
            this.colEmailAddress.VisibleIndex = 0;
            this.colEmailAddress.Width = 149;
            // 
            // colAddressType
            // 
            this.colAddressType.Caption = "Address Type";
            this.colAddressType.FieldName = "AddressTypeDisplayName";
            this.colAddressType.Name = "colAddressType";
            this.colAddressType.OptionsColumn.AllowEdit = false;
            this.colAddressType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colAddressType.Visible = true;
            this.colAddressType.VisibleIndex = 1;
            this.colAddressType.Width = 50;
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
            this.actionBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biAdd,
            this.biDelete});
            this.actionBar.Location = new System.Drawing.Point(0, 0);
            this.actionBar.Name = "actionBar";
            this.actionBar.RoundCorners = false;
            this.actionBar.Size = new System.Drawing.Size(508, 25);
            this.actionBar.Stretch = true;
            this.actionBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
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
            // actionPicker
            // 
            this.actionPicker.AutoScroll = true;
            this.actionPicker.Location = new System.Drawing.Point(20, 329);
            this.actionPicker.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.actionPicker.Name = "actionPicker";
            this.actionPicker.Size = new System.Drawing.Size(519, 80);
            this.actionPicker.TabIndex = 8;
            // 
            // SenderBlockListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "SenderBlockListPanel";
            this.Size = new System.Drawing.Size(548, 530);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.nextRulePanel.ResumeLayout(false);
            this.editorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcAccounts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion

        private Melmeto.Common.UI.IconLabel lblMissionCritical;
        private Melmeto.Common.UI.IconLabel lblMissionCriticalAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel editorPanel;
        private Melmeto.Common.UI.DotNetBar.Bar actionBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biAdd;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDelete;
        private DevExpress.XtraGrid.GridControl gcAccounts;
        private DevExpress.XtraGrid.Views.Grid.GridView gvList;
        private DevExpress.XtraGrid.Columns.GridColumn colAddressType;
        private Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI.ActionPickerUserControl actionPicker;
        private Melmeto.Common.UI.IconLabel lblNextRuleAction;
        private System.Windows.Forms.Panel nextRulePanel;
        private Common.UI.MelmetoCheckBoxX cbProcessNoMoreRules;
        private Common.UI.MelmetoCheckBoxX cbMoveToNextRule;
        private DevExpress.XtraGrid.Columns.GridColumn colEmailAddress;


    }
}
