namespace Melmeto.Connectors.OutlookSettings.Templates.UI
{
    partial class Editor
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ribbonControl = new Melmeto.Common.UI.DotNetBar.RibbonControl();
            this.htmlRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.codeBehindPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.plainTextRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.richTextRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.htmlTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.rtfTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.plainTextTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.codeBehindTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.editorHostPanel = new System.Windows.Forms.Panel();
            this.saveActionContrainer = new Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer();
            this.saveActionRibbonBar = new Melmeto.Common.UI.DotNetBar.RibbonBar();
            this.biSaveClose = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.previewUsersContainer = new Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer();
            this.previewRibbonBar = new Melmeto.Common.UI.DotNetBar.RibbonBar();
            this.drFromUser = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.labelItem2 = new Melmeto.Common.UI.DotNetBar.LabelItem();
            this.fromContainer = new Melmeto.Common.UI.DotNetBar.ControlContainerItem();
            this.biApply = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.ribbonControl.SuspendLayout();
            this.editorHostPanel.SuspendLayout();
            this.saveActionContrainer.SuspendLayout();
            this.previewUsersContainer.SuspendLayout();
            this.previewRibbonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonControl
            // 
            this.ribbonControl.AutoExpand = false;
            this.ribbonControl.CanCustomize = false;
            this.ribbonControl.Controls.Add(this.htmlRibbonPanel);
            this.ribbonControl.Controls.Add(this.codeBehindPanel);
            this.ribbonControl.Controls.Add(this.plainTextRibbonPanel);
            this.ribbonControl.Controls.Add(this.richTextRibbonPanel);
            this.ribbonControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonControl.EnableQatPlacement = false;
            this.ribbonControl.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.htmlTab,
            this.rtfTab,
            this.plainTextTab,
            this.codeBehindTab});
            this.ribbonControl.KeyTipsFont = new System.Drawing.Font("Tahoma", 7F);
            this.ribbonControl.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl.Margin = new System.Windows.Forms.Padding(0);
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.ribbonControl.Size = new System.Drawing.Size(819, 118);
            this.ribbonControl.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.ribbonControl.TabGroupHeight = 14;
            this.ribbonControl.TabIndex = 4;
            this.ribbonControl.Text = "ribbonControl";
            this.ribbonControl.UseCustomizeDialog = false;
            this.ribbonControl.SelectedRibbonTabChanged += new System.EventHandler(this.ribbonControl_SelectedRibbonTabChanged);
            // 
            // htmlRibbonPanel
            // 
            this.htmlRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.htmlRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.htmlRibbonPanel.Name = "htmlRibbonPanel";
            this.htmlRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.htmlRibbonPanel.Size = new System.Drawing.Size(844, 91);
            this.htmlRibbonPanel.TabIndex = 1;
            // 
            // codeBehindPanel
            // 
            this.codeBehindPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.codeBehindPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeBehindPanel.Location = new System.Drawing.Point(0, 25);
            this.codeBehindPanel.Name = "codeBehindPanel";
            this.codeBehindPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.codeBehindPanel.Size = new System.Drawing.Size(844, 91);
            this.codeBehindPanel.TabIndex = 4;
            this.codeBehindPanel.Visible = false;
            // 
            // plainTextRibbonPanel
            // 
            this.plainTextRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.plainTextRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plainTextRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.plainTextRibbonPanel.Name = "plainTextRibbonPanel";
            this.plainTextRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.plainTextRibbonPanel.Size = new System.Drawing.Size(844, 91);
            this.plainTextRibbonPanel.TabIndex = 3;
            this.plainTextRibbonPanel.Visible = false;
            // 
            // richTextRibbonPanel
            // 
            this.richTextRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.richTextRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.richTextRibbonPanel.Name = "richTextRibbonPanel";
            this.richTextRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.richTextRibbonPanel.Size = new System.Drawing.Size(844, 91);
            this.richTextRibbonPanel.TabIndex = 2;
            this.richTextRibbonPanel.Visible = false;
            // 
            // htmlTab
            // 
            this.htmlTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.htmlTab.ImagePaddingHorizontal = 8;
            this.htmlTab.KeyTips = "H";
            this.htmlTab.Name = "htmlTab";
            this.htmlTab.Panel = this.htmlRibbonPanel;
            this.htmlTab.Tag = "0";
            this.htmlTab.Text = "HTML";
            // 
            // rtfTab
            // 
            this.rtfTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.rtfTab.ImagePaddingHorizontal = 8;
            this.rtfTab.KeyTips = "R";
            this.rtfTab.Name = "rtfTab";
            this.rtfTab.Panel = this.richTextRibbonPanel;
            this.rtfTab.Tag = "1";
            this.rtfTab.Text = "Rich Text";
            // 
            // plainTextTab
            // 
            this.plainTextTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.plainTextTab.ImagePaddingHorizontal = 8;
            this.plainTextTab.KeyTips = "P";
            this.plainTextTab.Name = "plainTextTab";
            this.plainTextTab.Panel = this.plainTextRibbonPanel;
            this.plainTextTab.Tag = "2";
            this.plainTextTab.Text = "Plain Text";
            // 
            // codeBehindTab
            // 
            this.codeBehindTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.codeBehindTab.ImagePaddingHorizontal = 8;
            this.codeBehindTab.KeyTips = "C";
            this.codeBehindTab.Name = "codeBehindTab";
            this.codeBehindTab.Panel = this.codeBehindPanel;
            this.codeBehindTab.Text = "Code Behind";
            // 
            // editorHostPanel
            // 
            this.editorHostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editorHostPanel.BackColor = System.Drawing.Color.Transparent;
            this.editorHostPanel.Controls.Add(this.saveActionContrainer);
            this.editorHostPanel.Controls.Add(this.previewUsersContainer);
            this.editorHostPanel.Location = new System.Drawing.Point(0, 119);
            this.editorHostPanel.Margin = new System.Windows.Forms.Padding(0);
            this.editorHostPanel.Name = "editorHostPanel";
            this.editorHostPanel.Size = new System.Drawing.Size(819, 454);
            this.editorHostPanel.TabIndex = 5;
            // 
            // saveActionContrainer
            // 
            this.saveActionContrainer.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.saveActionContrainer.Controls.Add(this.saveActionRibbonBar);
            this.saveActionContrainer.Location = new System.Drawing.Point(163, 269);
            this.saveActionContrainer.MergeRibbonTabItemIndex = -10;
            this.saveActionContrainer.Name = "saveActionContrainer";
            this.saveActionContrainer.Size = new System.Drawing.Size(200, 100);
            this.saveActionContrainer.TabIndex = 1;
            this.saveActionContrainer.Visible = false;
            // 
            // saveActionRibbonBar
            // 
            this.saveActionRibbonBar.AutoOverflowEnabled = false;
            this.saveActionRibbonBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biSaveClose});
            this.saveActionRibbonBar.Location = new System.Drawing.Point(0, 0);
            this.saveActionRibbonBar.Name = "saveActionRibbonBar";
            this.saveActionRibbonBar.Size = new System.Drawing.Size(131, 100);
            this.saveActionRibbonBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.saveActionRibbonBar.TabIndex = 0;
            this.saveActionRibbonBar.Text = "Actions";
            // 
            // biSaveClose
            // 
            this.biSaveClose.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biSaveClose.ImagePaddingHorizontal = 8;
            this.biSaveClose.ImagePosition = Melmeto.Common.UI.DotNetBar.eImagePosition.Top;
            this.biSaveClose.KeyTips = "S";
            this.biSaveClose.Name = "biSaveClose";
            this.biSaveClose.SubItemsExpandWidth = 14;
            this.biSaveClose.Text = "Save &&<br/> Close";
            this.biSaveClose.Click += new System.EventHandler(this.biSaveClose_Click);
            // 
            // previewUsersContainer
            // 
            this.previewUsersContainer.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.previewUsersContainer.Controls.Add(this.previewRibbonBar);
            this.previewUsersContainer.Location = new System.Drawing.Point(163, 162);
            this.previewUsersContainer.MergeRibbonTabItemIndex = 10;
            this.previewUsersContainer.Name = "previewUsersContainer";
            this.previewUsersContainer.Size = new System.Drawing.Size(417, 100);
            this.previewUsersContainer.TabIndex = 0;
            this.previewUsersContainer.Visible = false;
            // 
            // previewRibbonBar
            // 
            this.previewRibbonBar.AutoOverflowEnabled = true;
            this.previewRibbonBar.Controls.Add(this.drFromUser);
            this.previewRibbonBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.labelItem2,
            this.fromContainer,
            this.biApply});
            this.previewRibbonBar.Location = new System.Drawing.Point(0, 0);
            this.previewRibbonBar.Name = "previewRibbonBar";
            this.previewRibbonBar.Size = new System.Drawing.Size(330, 100);
            this.previewRibbonBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.previewRibbonBar.TabIndex = 0;
            this.previewRibbonBar.Text = "Preview Message";
            this.previewRibbonBar.VerticalItemAlignment = Melmeto.Common.UI.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // drFromUser
            // 
            this.drFromUser.Border.Class = "TextBoxBorder";
            this.drFromUser.ButtonCustom.Visible = true;
            this.drFromUser.Location = new System.Drawing.Point(44, 32);
            this.drFromUser.Name = "drFromUser";
            this.drFromUser.Size = new System.Drawing.Size(244, 20);
            this.drFromUser.TabIndex = 27;
            // 
            // labelItem2
            // 
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.Text = "From: ";
            // 
            // fromContainer
            // 
            this.fromContainer.AllowItemResize = false;
            this.fromContainer.Control = this.drFromUser;
            this.fromContainer.KeyTips = "F";
            this.fromContainer.MenuVisibility = Melmeto.Common.UI.DotNetBar.eMenuVisibility.VisibleAlways;
            this.fromContainer.Name = "fromContainer";
            // 
            // biApply
            // 
            this.biApply.ImagePaddingHorizontal = 8;
            this.biApply.KeyTips = "A";
            this.biApply.Name = "biApply";
            this.biApply.Text = "Apply";
            this.biApply.Click += new System.EventHandler(this.biApply_Click);
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(819, 573);
            this.Controls.Add(this.editorHostPanel);
            this.Controls.Add(this.ribbonControl);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "Editor";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Template Editor";
            this.Load += new System.EventHandler(this.SignatureEditor_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SignatureEditor_FormClosing);
            this.ribbonControl.ResumeLayout(false);
            this.ribbonControl.PerformLayout();
            this.editorHostPanel.ResumeLayout(false);
            this.saveActionContrainer.ResumeLayout(false);
            this.previewUsersContainer.ResumeLayout(false);
            this.previewRibbonBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Melmeto.Common.UI.DotNetBar.RibbonControl ribbonControl;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel htmlRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel richTextRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem htmlTab;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem rtfTab;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel plainTextRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel codeBehindPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem plainTextTab;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem codeBehindTab;
        private System.Windows.Forms.Panel editorHostPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer previewUsersContainer;
        private Melmeto.Common.UI.DotNetBar.RibbonBar previewRibbonBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biApply;
        private Melmeto.Common.UI.DotNetBar.LabelItem labelItem2;
        private Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer saveActionContrainer;
        private Melmeto.Common.UI.DotNetBar.RibbonBar saveActionRibbonBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biSaveClose;
        private Melmeto.DirectoryServices.UI.DirectoryEntryResolver drFromUser;
        private Melmeto.Common.UI.DotNetBar.ControlContainerItem fromContainer;
    }
}
