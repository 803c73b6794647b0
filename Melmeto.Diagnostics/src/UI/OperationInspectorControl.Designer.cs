using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Diagnostics.UI
{

  partial class OperationInspectorControl
  {
    #region Objects

    private OperationListView listViewOperations;
    private DotNetBarManager dotNetBarManager;
    private DockSite dockSite3;
    private DockSite dockSite7;
    private Bar toolbar;
    private ComboBoxItem cbRange;
    private LabelItem lblHide;
    private ButtonItem chkShowCompleted;
    private ButtonItem chkShowWarnings;
    private ButtonItem chkShowErrors;
    private ButtonItem btnPause;

    #endregion

    #region Disposing and Initialization

    private IContainer components;
    
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.listViewOperations = new OperationListView();
      this.dotNetBarManager = new DotNetBarManager(this.components);
      this.dockSite7 = new DockSite();
      this.toolbar = new Bar();
      this.cbRange = new ComboBoxItem();
      this.lblHide = new LabelItem();
      this.chkShowCompleted = new ButtonItem();
      this.chkShowWarnings = new ButtonItem();
      this.chkShowErrors = new ButtonItem();
      this.btnPause = new ButtonItem();
      this.dockSite3 = new DockSite();
      this.dockSite7.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.toolbar)).BeginInit();
      this.SuspendLayout();
      // 
      // listViewOperations
      // 
      this.listViewOperations.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewOperations.FullRowSelect = true;
      this.listViewOperations.GridLines = true;
      this.listViewOperations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listViewOperations.Location = new System.Drawing.Point(0, 29);
      this.listViewOperations.Margin = new System.Windows.Forms.Padding(0);
      this.listViewOperations.MultiSelect = false;
      this.listViewOperations.Name = "listViewOperations";
      this.listViewOperations.Size = new System.Drawing.Size(528, 326);
      this.listViewOperations.Sorting = System.Windows.Forms.SortOrder.Descending;
      this.listViewOperations.TabIndex = 0;
      this.listViewOperations.UseCompatibleStateImageBehavior = false;
      this.listViewOperations.View = System.Windows.Forms.View.Details;
      this.listViewOperations.VirtualMode = true;
      this.listViewOperations.DoubleClick += new System.EventHandler(this.listViewOperations_DoubleClick);
      this.listViewOperations.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewOperations_KeyPress);
      this.listViewOperations.BorderStyle = System.Windows.Forms.BorderStyle.None;
      // 
      // dotNetBarManager
      // 
      this.dotNetBarManager.AllowUserBarCustomize = false;
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.F1);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlC);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlA);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlV);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlX);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlZ);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlY);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.Del);
      this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.Ins);
      this.dotNetBarManager.DefinitionName = "";
      this.dotNetBarManager.EnableFullSizeDock = false;
      this.dotNetBarManager.ParentForm = null;
      this.dotNetBarManager.ParentUserControl = this;
      this.dotNetBarManager.ShowCustomizeContextMenu = false;
      this.dotNetBarManager.Style = eDotNetBarStyle.VS2005;
      this.dotNetBarManager.ToolbarTopDockSite = this.dockSite7;
      this.dotNetBarManager.TopDockSite = this.dockSite3;
      this.dotNetBarManager.UseGlobalColorScheme = true;
      // 
      // dockSite7
      // 
      this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite7.Controls.Add(this.toolbar);
      this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
      this.dockSite7.Location = new System.Drawing.Point(0, 0);
      this.dockSite7.Name = "dockSite7";
      this.dockSite7.Size = new System.Drawing.Size(528, 29);
      this.dockSite7.TabIndex = 10;
      this.dockSite7.TabStop = false;
      // 
      // toolbar
      // 
      this.toolbar.AccessibleDescription = "DotNetBar Bar (bar1)";
      this.toolbar.AccessibleName = "DotNetBar Bar";
      this.toolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
      this.toolbar.AutoCreateCaptionMenu = false;
      this.toolbar.CanAutoHide = false;
      this.toolbar.CanCustomize = false;
      this.toolbar.CanDockBottom = false;
      this.toolbar.CanDockLeft = false;
      this.toolbar.CanDockRight = false;
      this.toolbar.CanDockTab = false;
      this.toolbar.CanReorderTabs = false;
      this.toolbar.CanUndock = false;
      this.toolbar.DockSide = eDockSide.Top;
      this.toolbar.Items.AddRange(new BaseItem[] {
            this.cbRange,
            this.lblHide,
            this.chkShowCompleted,
            this.chkShowWarnings,
            this.chkShowErrors,
            this.btnPause});
      this.toolbar.Location = new System.Drawing.Point(0, 0);
      this.toolbar.Name = "toolbar";
      this.toolbar.RoundCorners = false;
      this.toolbar.Size = new System.Drawing.Size(528, 28);
      this.toolbar.Stretch = true;
      this.toolbar.Style = eDotNetBarStyle.VS2005;
      this.toolbar.TabIndex = 0;
      this.toolbar.TabStop = false;
      // 
      // cbRange
      // 
      this.cbRange.AlwaysShowCaption = true;
      this.cbRange.Caption = "Filter";
      this.cbRange.ComboWidth = 120;
      this.cbRange.DropDownHeight = 106;
      this.cbRange.DropDownWidth = 120;
      this.cbRange.ItemHeight = 17;
      this.cbRange.Name = "cbRange";
      this.cbRange.SelectedIndexChanged += new System.EventHandler(this.cbRange_SelectedIndexChanged);
      // 
      // lblHide
      // 
      this.lblHide.BeginGroup = true;
      this.lblHide.Name = "lblHide";
      this.lblHide.PaddingLeft = 4;
      this.lblHide.PaddingRight = 4;
      this.lblHide.Text = "Hide";
      // 
      // chkShowCompleted
      // 
      this.chkShowCompleted.ButtonStyle = eButtonStyle.ImageAndText;
      this.chkShowCompleted.ImagePaddingHorizontal = 8;
      this.chkShowCompleted.Name = "chkShowCompleted";
      this.chkShowCompleted.Text = "Completed";
      this.chkShowCompleted.Tooltip = "Hide/Unhide completed operations";
      this.chkShowCompleted.Click += new System.EventHandler(this.chkShowCompleted_Click);
      // 
      // chkShowWarnings
      // 
      this.chkShowWarnings.ButtonStyle = eButtonStyle.ImageAndText;
      this.chkShowWarnings.ImagePaddingHorizontal = 8;
      this.chkShowWarnings.Name = "chkShowWarnings";
      this.chkShowWarnings.Text = "Warnings";
      this.chkShowWarnings.Tooltip = "Hide/Unhide operations that have caused warnings";
      this.chkShowWarnings.Click += new System.EventHandler(this.chkShowWarnings_Click);
      // 
      // chkShowErrors
      // 
      this.chkShowErrors.ButtonStyle = eButtonStyle.ImageAndText;
      this.chkShowErrors.ImagePaddingHorizontal = 8;
      this.chkShowErrors.Name = "chkShowErrors";
      this.chkShowErrors.Text = "Errors";
      this.chkShowErrors.Tooltip = "Hide/Unhide operations that have caused errors";
      this.chkShowErrors.Click += new System.EventHandler(this.chkShowErrors_Click);
      // 
      // btnPause
      // 
      this.btnPause.BeginGroup = true;
      this.btnPause.ButtonStyle = eButtonStyle.ImageAndText;
      this.btnPause.ImagePaddingHorizontal = 8;
      this.btnPause.Name = "btnPause";
      this.btnPause.Text = "Pause";
      this.btnPause.Tooltip = "Pause/Resume real-time update of the status list";
      this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
      // 
      // dockSite3
      // 
      this.dockSite3.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
      this.dockSite3.DocumentDockContainer = new DocumentDockContainer();
      this.dockSite3.Location = new System.Drawing.Point(0, 29);
      this.dockSite3.Name = "dockSite3";
      this.dockSite3.Size = new System.Drawing.Size(528, 0);
      this.dockSite3.TabIndex = 6;
      this.dockSite3.TabStop = false;
      // 
      // OperationInspectorControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.listViewOperations);
      this.Controls.Add(this.dockSite3);
      this.Controls.Add(this.dockSite7);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "OperationInspectorControl";
      this.Size = new System.Drawing.Size(528, 355);
      this.Load += new System.EventHandler(this.OperationInspectorControl_Load);
      this.dockSite7.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.toolbar)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
