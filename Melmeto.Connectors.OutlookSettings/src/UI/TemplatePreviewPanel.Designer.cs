namespace Melmeto.Connectors.OutlookSettings.UI
{
	partial class TemplatePreviewPanel
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Owner = null;
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.commandBar = new Melmeto.Common.UI.DotNetBar.Bar();
			this.templateNameLabel = new Melmeto.Common.UI.DotNetBar.LabelItem();
			this.buttonEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonGallery = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.previewControl = new Melmeto.Common.Gallery.Feature.UI.PreviewControl();
			((System.ComponentModel.ISupportInitialize)(this.commandBar)).BeginInit();
			this.SuspendLayout();
			// 
			// commandBar
			// 
			this.commandBar.AccessibleDescription = "bar1 (bar1)";
			this.commandBar.AccessibleName = "bar1";
			this.commandBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
			this.commandBar.AutoCreateCaptionMenu = false;
			this.commandBar.AutoSyncBarCaption = true;
			this.commandBar.CanAutoHide = false;
			this.commandBar.CanCustomize = false;
			this.commandBar.CanDockLeft = false;
			this.commandBar.CanDockRight = false;
			this.commandBar.CanDockTab = false;
			this.commandBar.CanDockTop = false;
			this.commandBar.CanReorderTabs = false;
			this.commandBar.CanUndock = false;
			this.commandBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.commandBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
				this.templateNameLabel,
				this.buttonEdit,
				this.buttonGallery});
			this.commandBar.Location = new System.Drawing.Point(0, 437);
			this.commandBar.Name = "commandBar";
			this.commandBar.RoundCorners = false;
			this.commandBar.Size = new System.Drawing.Size(668, 25);
			this.commandBar.Stretch = true;
			this.commandBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.commandBar.TabIndex = 0;
			this.commandBar.TabStop = false;
			// 
			// templateNameLabel
			// 
			this.templateNameLabel.Name = "templateNameLabel";
			this.templateNameLabel.Stretch = true;
			// 
			// buttonEdit
			// 
			this.buttonEdit.BeginGroup = true;
			this.buttonEdit.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
			this.buttonEdit.ImagePaddingHorizontal = 8;
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Text = "Edit...";
			this.buttonEdit.Visible = false;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonGallery
			// 
			this.buttonGallery.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
			this.buttonGallery.ImagePaddingHorizontal = 8;
			this.buttonGallery.Name = "buttonGallery";
			this.buttonGallery.Text = "Gallery...";
			this.buttonGallery.Visible = false;
			this.buttonGallery.Click += new System.EventHandler(this.buttonGallery_Click);
			// 
			// previewControl
			// 
			this.previewControl.BackColor = System.Drawing.SystemColors.Window;
			this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewControl.DoubleClickEditEnabled = true;
			this.previewControl.Location = new System.Drawing.Point(0, 0);
			this.previewControl.Name = "previewControl";
			this.previewControl.Size = new System.Drawing.Size(668, 437);
			this.previewControl.TabIndex = 0;
			this.previewControl.Click += new System.EventHandler(this.previewControl_Click);
			// 
			// TemplatePreviewPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.previewControl);
			this.Controls.Add(this.commandBar);
			this.Name = "TemplatePreviewPanel";
			this.Size = new System.Drawing.Size(668, 462);
			((System.ComponentModel.ISupportInitialize)(this.commandBar)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private Melmeto.Common.UI.DotNetBar.Bar commandBar;
		private Melmeto.Common.UI.DotNetBar.LabelItem templateNameLabel;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonEdit;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonGallery;
		private Melmeto.Common.Gallery.Feature.UI.PreviewControl previewControl;
	}
}
