using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
    internal partial class LogoColorPicker
    {
        private System.ComponentModel.IContainer components;

        private DotNetBarManager dotNetBarManager;
        private DockSite dockSite4;
        private DockSite dockSite1;
        private DockSite dockSite2;
        private DockSite dockSite3;
        private DockSite dockSite5;
        private DockSite dockSite6;
        private DockSite dockSite7;
        private Bar bar1;
        private ButtonItem eyeDropper;
        private ButtonItem toolZoom;
        private TextBoxItem editor;
        private DockSite dockSite8;
        private ButtonItem zoomToFit;
        private ButtonItem zoom100Percent;
        private ButtonItem zoom200Percent;
        private ButtonItem zoom400Percent;
        private ButtonItem zoom800Percent;
        private TableLayoutPanel layoutPanel;
        private OpenFileDialog openFile;
        private ScalablePictureBox pictureImage;
        private RowColorPicker colorsBest;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutPanel = new TableLayoutPanel();
            this.pictureImage = new ScalablePictureBox();
            this.colorsBest = new RowColorPicker();
            this.openFile = new OpenFileDialog();
            this.dotNetBarManager = new DotNetBarManager(this.components);
            this.dockSite4 = new DockSite();
            this.dockSite1 = new DockSite();
            this.dockSite2 = new DockSite();
            this.dockSite8 = new DockSite();
            this.dockSite5 = new DockSite();
            this.dockSite6 = new DockSite();
            this.dockSite7 = new DockSite();
            this.bar1 = new Bar();
            this.eyeDropper = new ButtonItem();
            this.toolZoom = new ButtonItem();
            this.zoomToFit = new ButtonItem();
            this.zoom100Percent = new ButtonItem();
            this.zoom200Percent = new ButtonItem();
            this.zoom400Percent = new ButtonItem();
            this.zoom800Percent = new ButtonItem();
            this.editor = new TextBoxItem();
            this.dockSite3 = new DockSite();
            this.layoutPanel.SuspendLayout();
            this.dockSite7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.ColumnCount = 1;
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.layoutPanel.Controls.Add(this.pictureImage, 0, 1);
            this.layoutPanel.Controls.Add(this.colorsBest, 0, 2);
            this.layoutPanel.Dock = DockStyle.Fill;
            this.layoutPanel.Location = new Point(0, 26);
            this.layoutPanel.Margin = new Padding(3, 0, 3, 3);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 3;
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.layoutPanel.Size = new Size(300, 317);
            this.layoutPanel.TabIndex = 0;
            // 
            // pictureImage
            // 
            this.pictureImage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureImage.BackColor = Color.Transparent;
            this.pictureImage.Cursor = Cursors.Default;
            this.pictureImage.InColorPickerMode = false;
            this.pictureImage.Location = new Point(0, 0);
            this.pictureImage.Margin = new Padding(0);
            this.pictureImage.Name = "pictureImage";
            this.pictureImage.Padding = new Padding(1);
            this.pictureImage.Picture = null;
            this.pictureImage.Size = new Size(300, 292);
            this.pictureImage.TabIndex = 4;
            this.pictureImage.ZoomRateChanged += new ScalablePictureBoxImp.ZoomRateChangedEventHandler(this.pictureImage_ZoomRateChanged);
            this.pictureImage.ColorPicked += new SelectedColorChangedEvent(this.pictureImage_ColorPicked);
            // 
            // colorsBest
            // 
            this.colorsBest.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.colorsBest.AutoSize = true;
            this.colorsBest.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.colorsBest.BackColor = Color.Transparent;
            this.colorsBest.DisplayColorName = false;
            this.colorsBest.Location = new Point(0, 295);
            this.colorsBest.Margin = new Padding(0, 3, 0, 3);
            this.colorsBest.Name = "colorsBest";
            this.colorsBest.PickerSize = new Size(14, 14);
            this.colorsBest.SelectedColor = null;
            this.colorsBest.Size = new Size(300, 19);
            this.colorsBest.TabIndex = 5;
            this.colorsBest.UseDefaultColors = false;
            this.colorsBest.SelectedColorChanged += new SelectedColorChangedEvent(this.colorsBest_SelectedColorChanged);
            // 
            // openFile
            // 
            this.openFile.DefaultExt = "jpg";
            this.openFile.Filter = "Image Files|*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.tif;*.tiff;*.bmp;*.png;*.ico;*.dib|All files (*.*)|*.*";
            this.openFile.RestoreDirectory = true;
            this.openFile.SupportMultiDottedExtensions = true;
            this.openFile.Title = "Browse for image";
            // 
            // dotNetBarManager
            // 
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.F1);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlC);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlA);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlV);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlX);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlZ);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.CtrlY);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.Del);
            this.dotNetBarManager.AutoDispatchShortcuts.Add(eShortcut.Ins);
            this.dotNetBarManager.BottomDockSite = this.dockSite4;
            this.dotNetBarManager.EnableFullSizeDock = false;
            this.dotNetBarManager.LeftDockSite = this.dockSite1;
            this.dotNetBarManager.ParentForm = null;
            this.dotNetBarManager.ParentUserControl = this;
            this.dotNetBarManager.RightDockSite = this.dockSite2;
            this.dotNetBarManager.ShowCustomizeContextMenu = false;
            this.dotNetBarManager.Style = eDotNetBarStyle.Office2007;
            this.dotNetBarManager.ToolbarBottomDockSite = this.dockSite8;
            this.dotNetBarManager.ToolbarLeftDockSite = this.dockSite5;
            this.dotNetBarManager.ToolbarRightDockSite = this.dockSite6;
            this.dotNetBarManager.ToolbarTopDockSite = this.dockSite7;
            this.dotNetBarManager.TopDockSite = this.dockSite3;
            // 
            // dockSite4
            // 
            this.dockSite4.AccessibleRole = AccessibleRole.Window;
            this.dockSite4.Dock = DockStyle.Bottom;
            this.dockSite4.DocumentDockContainer = new DocumentDockContainer();
            this.dockSite4.Location = new Point(0, 343);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new Size(300, 0);
            this.dockSite4.TabIndex = 4;
            this.dockSite4.TabStop = false;
            // 
            // dockSite1
            // 
            this.dockSite1.AccessibleRole = AccessibleRole.Window;
            this.dockSite1.Dock = DockStyle.Left;
            this.dockSite1.DocumentDockContainer = new DocumentDockContainer();
            this.dockSite1.Location = new Point(0, 26);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new Size(0, 317);
            this.dockSite1.TabIndex = 1;
            this.dockSite1.TabStop = false;
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = AccessibleRole.Window;
            this.dockSite2.Dock = DockStyle.Right;
            this.dockSite2.DocumentDockContainer = new DocumentDockContainer();
            this.dockSite2.Location = new Point(300, 26);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new Size(0, 317);
            this.dockSite2.TabIndex = 2;
            this.dockSite2.TabStop = false;
            // 
            // dockSite8
            // 
            this.dockSite8.AccessibleRole = AccessibleRole.Window;
            this.dockSite8.Dock = DockStyle.Bottom;
            this.dockSite8.Location = new Point(0, 343);
            this.dockSite8.Name = "dockSite8";
            this.dockSite8.Size = new Size(300, 0);
            this.dockSite8.TabIndex = 8;
            this.dockSite8.TabStop = false;
            // 
            // dockSite5
            // 
            this.dockSite5.AccessibleRole = AccessibleRole.Window;
            this.dockSite5.Dock = DockStyle.Left;
            this.dockSite5.Location = new Point(0, 26);
            this.dockSite5.Name = "dockSite5";
            this.dockSite5.Size = new Size(0, 317);
            this.dockSite5.TabIndex = 5;
            this.dockSite5.TabStop = false;
            // 
            // dockSite6
            // 
            this.dockSite6.AccessibleRole = AccessibleRole.Window;
            this.dockSite6.Dock = DockStyle.Right;
            this.dockSite6.Location = new Point(300, 26);
            this.dockSite6.Name = "dockSite6";
            this.dockSite6.Size = new Size(0, 317);
            this.dockSite6.TabIndex = 6;
            this.dockSite6.TabStop = false;
            // 
            // dockSite7
            // 
            this.dockSite7.AccessibleRole = AccessibleRole.Window;
            this.dockSite7.Controls.Add(this.bar1);
            this.dockSite7.Dock = DockStyle.Top;
            this.dockSite7.Location = new Point(0, 0);
            this.dockSite7.Name = "dockSite7";
            this.dockSite7.Size = new Size(300, 26);
            this.dockSite7.TabIndex = 7;
            this.dockSite7.TabStop = false;
            // 
            // bar1
            // 
            this.bar1.AccessibleDescription = "bar1 (bar1)";
            this.bar1.AccessibleName = "bar1";
            this.bar1.AccessibleRole = AccessibleRole.ToolBar;
            this.bar1.DockSide = eDockSide.Top;
            this.bar1.Items.AddRange(new BaseItem[] {
            this.eyeDropper,
            this.toolZoom,
            this.editor});
            this.bar1.Location = new Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.RoundCorners = false;
            this.bar1.Size = new Size(300, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = eDotNetBarStyle.Office2007;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // eyeDropper
            // 
            this.eyeDropper.ImagePaddingHorizontal = 8;
            this.eyeDropper.Name = "eyeDropper";
            this.eyeDropper.Text = "Eye Dropper";
            this.eyeDropper.Click += new System.EventHandler(this.toolEyeDropper_Click);
            // 
            // toolZoom
            // 
            this.toolZoom.AutoExpandOnClick = true;
            this.toolZoom.ImagePaddingHorizontal = 8;
            this.toolZoom.Name = "toolZoom";
            this.toolZoom.SubItems.AddRange(new BaseItem[] {
            this.zoomToFit,
            this.zoom100Percent,
            this.zoom200Percent,
            this.zoom400Percent,
            this.zoom800Percent});
            this.toolZoom.Text = "Zoom Rate";
            // 
            // zoomToFit
            // 
            this.zoomToFit.ImagePaddingHorizontal = 8;
            this.zoomToFit.Name = "zoomToFit";
            this.zoomToFit.Tag = "0";
            this.zoomToFit.Text = "To &Fit";
            this.zoomToFit.Click += new System.EventHandler(this.toolZoom_Click);
            // 
            // zoom100Percent
            // 
            this.zoom100Percent.ImagePaddingHorizontal = 8;
            this.zoom100Percent.Name = "zoom100Percent";
            this.zoom100Percent.Tag = "100";
            this.zoom100Percent.Text = "100%";
            this.zoom100Percent.Click += new System.EventHandler(this.toolZoom_Click);
            // 
            // zoom200Percent
            // 
            this.zoom200Percent.ImagePaddingHorizontal = 8;
            this.zoom200Percent.Name = "zoom200Percent";
            this.zoom200Percent.Tag = "200";
            this.zoom200Percent.Text = "200%";
            this.zoom200Percent.Click += new System.EventHandler(this.toolZoom_Click);
            // 
            // zoom400Percent
            // 
            this.zoom400Percent.ImagePaddingHorizontal = 8;
            this.zoom400Percent.Name = "zoom400Percent";
            this.zoom400Percent.Tag = "400";
            this.zoom400Percent.Text = "400%";
            this.zoom400Percent.Click += new System.EventHandler(this.toolZoom_Click);
            // 
            // zoom800Percent
            // 
            this.zoom800Percent.ImagePaddingHorizontal = 8;
            this.zoom800Percent.Name = "zoom800Percent";
            this.zoom800Percent.Tag = "800";
            this.zoom800Percent.Text = "800%";
            this.zoom800Percent.Click += new System.EventHandler(this.toolZoom_Click);
            // 
            // editor
            // 
            this.editor.AlwaysShowCaption = true;
            this.editor.BeginGroup = true;
            this.editor.ButtonCustom.Visible = true;
            this.editor.CanCustomize = false;
            this.editor.Caption = "File Name:";
            this.editor.Name = "editor";
            this.editor.Stretch = true;
            this.editor.WatermarkColor = SystemColors.GrayText;
            this.editor.ButtonCustomClick += new System.EventHandler(this.fileNameEditor_ButtonClick);
            // 
            // dockSite3
            // 
            this.dockSite3.AccessibleRole = AccessibleRole.Window;
            this.dockSite3.Dock = DockStyle.Top;
            this.dockSite3.DocumentDockContainer = new DocumentDockContainer();
            this.dockSite3.Location = new Point(0, 26);
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new Size(300, 0);
            this.dockSite3.TabIndex = 3;
            this.dockSite3.TabStop = false;
            // 
            // LogoColorPicker
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.layoutPanel);
            this.Controls.Add(this.dockSite3);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite5);
            this.Controls.Add(this.dockSite6);
            this.Controls.Add(this.dockSite7);
            this.Controls.Add(this.dockSite8);
            this.Name = "LogoColorPicker";
            this.Size = new Size(300, 343);
            this.Resize += new System.EventHandler(this.LogoColorPicker_Resize);
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            this.dockSite7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
