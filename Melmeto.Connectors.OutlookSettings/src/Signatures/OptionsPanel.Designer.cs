namespace Melmeto.Connectors.OutlookSettings.Signatures
{
	partial class OptionsPanel
	{
		private System.ComponentModel.IContainer components;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsPanel));
			this.outlookOptionsLabel = new Melmeto.Common.UI.IconLabel();
			this.cbMakeSignatureReadOnly = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.dockTaskList = new Melmeto.Common.UI.DotNetBar.DockContainerItem();
			this.dockSearchResults = new Melmeto.Common.UI.DotNetBar.DockContainerItem();
			this.explorerBarGroupItem1 = new Melmeto.Common.UI.DotNetBar.ExplorerBarGroupItem();
			this.buttonItem32 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonItem31 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonItem26 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.explorerBarGroupItem2 = new Melmeto.Common.UI.DotNetBar.ExplorerBarGroupItem();
			this.buttonItem27 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonItem28 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonItem29 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.buttonItem30 = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.dockContainerItem1 = new Melmeto.Common.UI.DotNetBar.DockContainerItem();
			this.deploymentLabel = new Melmeto.Common.UI.IconLabel();
			this.cbMakeDefaultNewMessages = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.pictureLabel = new Melmeto.Common.UI.IconLabel();
			this.imagesReferencedByUrl = new Melmeto.Common.UI.IconLabel();
			this.imagesReferencedByFilnename = new Melmeto.Common.UI.IconLabel();
			this.rbDoNotChangeUrls = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.rbAttachUrls = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.rbDoNotChangeFilenames = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.rbAttachFilenames = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.label1 = new System.Windows.Forms.Label();
			this.cbiDeployToOWA = new Melmeto.Common.UI.Editors.ComboItem();
			this.cbiDeployToOutlook = new Melmeto.Common.UI.Editors.ComboItem();
			this.deploymentModeComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.defaultSignatureLabel = new Melmeto.Common.UI.IconLabel();
			this.cbMakeDefaultOWA = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbMakeDefaultReplies = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbAddCampaigns = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbAddDisclaimers = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.lblOtherFeatures = new Melmeto.Common.UI.IconLabel();
			this.txtName = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.lblName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// outlookOptionsLabel
			// 
			this.outlookOptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.outlookOptionsLabel.Location = new System.Drawing.Point(3, 0);
			this.outlookOptionsLabel.Name = "outlookOptionsLabel";
			this.outlookOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.outlookOptionsLabel.Size = new System.Drawing.Size(421, 18);
			this.outlookOptionsLabel.TabIndex = 0;
			this.outlookOptionsLabel.Text = "Signature Options";
			// 
			// cbMakeSignatureReadOnly
			// 
			this.cbMakeSignatureReadOnly.AntiAlias = false;
			this.cbMakeSignatureReadOnly.AutoSize = true;
			this.cbMakeSignatureReadOnly.Location = new System.Drawing.Point(42, 72);
			this.cbMakeSignatureReadOnly.Name = "cbMakeSignatureReadOnly";
			this.cbMakeSignatureReadOnly.Size = new System.Drawing.Size(146, 15);
			this.cbMakeSignatureReadOnly.TabIndex = 4;
			this.cbMakeSignatureReadOnly.Text = "Make signature read only";
			this.cbMakeSignatureReadOnly.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbMakeSignatureReadOnly.CheckedChanged += new System.EventHandler(this.cbMakeSignatureReadOnly_CheckedChanged);
			// 
			// dockTaskList
			// 
			this.dockTaskList.DefaultFloatingSize = new System.Drawing.Size(256, 196);
			this.dockTaskList.GlobalItem = true;
			this.dockTaskList.GlobalName = "dockTaskList";
			this.dockTaskList.Image = ((System.Drawing.Image)(resources.GetObject("dockTaskList.Image")));
			this.dockTaskList.Name = "dockTaskList";
			this.dockTaskList.Text = "Task ListView";
			// 
			// dockSearchResults
			// 
			this.dockSearchResults.DefaultFloatingSize = new System.Drawing.Size(256, 196);
			this.dockSearchResults.GlobalItem = true;
			this.dockSearchResults.GlobalName = "dockSearchResults";
			this.dockSearchResults.Image = ((System.Drawing.Image)(resources.GetObject("dockSearchResults.Image")));
			this.dockSearchResults.Name = "dockSearchResults";
			this.dockSearchResults.Text = "Search Results";
			// 
			// explorerBarGroupItem1
			// 
			this.explorerBarGroupItem1.BackStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.None;
			this.explorerBarGroupItem1.BackStyle.BorderBottom = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem1.BackStyle.BorderColor = System.Drawing.Color.White;
			this.explorerBarGroupItem1.BackStyle.BorderLeft = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem1.BackStyle.BorderRight = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem1.BackStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem1.Cursor = System.Windows.Forms.Cursors.Default;
			this.explorerBarGroupItem1.ExpandBorderColor = System.Drawing.Color.FromArgb(174, 182, 216);
			this.explorerBarGroupItem1.ExpandButtonVisible = false;
			this.explorerBarGroupItem1.Expanded = true;
			this.explorerBarGroupItem1.ExpandForeColor = System.Drawing.Color.FromArgb(0, 60, 165);
			this.explorerBarGroupItem1.ExpandHotBorderColor = System.Drawing.Color.FromArgb(174, 182, 216);
			this.explorerBarGroupItem1.ExpandHotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.explorerBarGroupItem1.HeaderExpands = false;
			this.explorerBarGroupItem1.Name = "explorerBarGroupItem1";
			this.explorerBarGroupItem1.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
			this.buttonItem32,
			this.buttonItem31,
			this.buttonItem26});
			this.explorerBarGroupItem1.Text = "Assistance";
			this.explorerBarGroupItem1.TitleHotStyle.BackColor = System.Drawing.Color.White;
			this.explorerBarGroupItem1.TitleHotStyle.BackColor2 = System.Drawing.Color.FromArgb(199, 211, 247);
			this.explorerBarGroupItem1.TitleHotStyle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.explorerBarGroupItem1.TitleHotStyle.TextColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.explorerBarGroupItem1.TitleStyle.BackColor = System.Drawing.Color.White;
			this.explorerBarGroupItem1.TitleStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
			this.explorerBarGroupItem1.TitleStyle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.explorerBarGroupItem1.TitleStyle.TextColor = System.Drawing.Color.FromArgb(33, 93, 198);
			// 
			// buttonItem32
			// 
			this.buttonItem32.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem32.HotFontUnderline = true;
			this.buttonItem32.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem32.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem32.ImagePaddingHorizontal = 8;
			this.buttonItem32.Name = "buttonItem32";
			this.buttonItem32.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem32.Text = " Connect to DevComponents Online";
			// 
			// buttonItem31
			// 
			this.buttonItem31.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem31.HotFontUnderline = true;
			this.buttonItem31.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem31.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem31.ImagePaddingHorizontal = 8;
			this.buttonItem31.Name = "buttonItem31";
			this.buttonItem31.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem31.Text = " Get latest news about using this product";
			// 
			// buttonItem26
			// 
			this.buttonItem26.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem26.HotFontUnderline = true;
			this.buttonItem26.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem26.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem26.ImagePaddingHorizontal = 8;
			this.buttonItem26.Name = "buttonItem26";
			this.buttonItem26.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem26.Text = " Automatically update this list from web";
			// 
			// explorerBarGroupItem2
			// 
			this.explorerBarGroupItem2.BackStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.None;
			this.explorerBarGroupItem2.BackStyle.BorderBottom = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem2.BackStyle.BorderColor = System.Drawing.Color.White;
			this.explorerBarGroupItem2.BackStyle.BorderLeft = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem2.BackStyle.BorderRight = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem2.BackStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.explorerBarGroupItem2.ExpandBorderColor = System.Drawing.Color.FromArgb(174, 182, 216);
			this.explorerBarGroupItem2.ExpandButtonVisible = false;
			this.explorerBarGroupItem2.Expanded = true;
			this.explorerBarGroupItem2.ExpandForeColor = System.Drawing.Color.FromArgb(0, 60, 165);
			this.explorerBarGroupItem2.ExpandHotBorderColor = System.Drawing.Color.FromArgb(174, 182, 216);
			this.explorerBarGroupItem2.ExpandHotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.explorerBarGroupItem2.HeaderExpands = false;
			this.explorerBarGroupItem2.Name = "explorerBarGroupItem2";
			this.explorerBarGroupItem2.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
			this.buttonItem27,
			this.buttonItem28,
			this.buttonItem29,
			this.buttonItem30});
			this.explorerBarGroupItem2.Text = "Open";
			this.explorerBarGroupItem2.TitleHotStyle.BackColor = System.Drawing.Color.White;
			this.explorerBarGroupItem2.TitleHotStyle.BackColor2 = System.Drawing.Color.FromArgb(199, 211, 247);
			this.explorerBarGroupItem2.TitleHotStyle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.explorerBarGroupItem2.TitleHotStyle.TextColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.explorerBarGroupItem2.TitleStyle.BackColor = System.Drawing.Color.White;
			this.explorerBarGroupItem2.TitleStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
			this.explorerBarGroupItem2.TitleStyle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.explorerBarGroupItem2.TitleStyle.TextColor = System.Drawing.Color.FromArgb(33, 93, 198);
			// 
			// buttonItem27
			// 
			this.buttonItem27.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem27.HotFontUnderline = true;
			this.buttonItem27.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem27.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem27.ImagePaddingHorizontal = 8;
			this.buttonItem27.Name = "buttonItem27";
			this.buttonItem27.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem27.Text = "Document1.doc";
			// 
			// buttonItem28
			// 
			this.buttonItem28.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem28.HotFontUnderline = true;
			this.buttonItem28.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem28.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem28.ImagePaddingHorizontal = 8;
			this.buttonItem28.Name = "buttonItem28";
			this.buttonItem28.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem28.Text = "My Document 2.doc";
			// 
			// buttonItem29
			// 
			this.buttonItem29.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem29.HotFontUnderline = true;
			this.buttonItem29.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem29.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem29.ImagePaddingHorizontal = 8;
			this.buttonItem29.Name = "buttonItem29";
			this.buttonItem29.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem29.Text = "Report.doc";
			// 
			// buttonItem30
			// 
			this.buttonItem30.ForeColor = System.Drawing.Color.FromArgb(33, 93, 198);
			this.buttonItem30.HotFontUnderline = true;
			this.buttonItem30.HotForeColor = System.Drawing.Color.FromArgb(66, 142, 255);
			this.buttonItem30.HotTrackingStyle = Melmeto.Common.UI.DotNetBar.eHotTrackingStyle.None;
			this.buttonItem30.ImagePaddingHorizontal = 8;
			this.buttonItem30.Name = "buttonItem30";
			this.buttonItem30.PopupSide = Melmeto.Common.UI.DotNetBar.ePopupSide.Left;
			this.buttonItem30.Text = "End of year account.doc";
			// 
			// dockContainerItem1
			// 
			this.dockContainerItem1.Name = "dockContainerItem1";
			this.dockContainerItem1.Text = "dockContainerItem1";
			// 
			// deploymentLabel
			// 
			this.deploymentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.deploymentLabel.Location = new System.Drawing.Point(20, 18);
			this.deploymentLabel.Name = "deploymentLabel";
			this.deploymentLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.deploymentLabel.Size = new System.Drawing.Size(404, 21);
			this.deploymentLabel.TabIndex = 1;
			this.deploymentLabel.Text = "Deployment Options";
			// 
			// cbMakeDefaultNewMessages
			// 
			this.cbMakeDefaultNewMessages.AntiAlias = false;
			this.cbMakeDefaultNewMessages.AutoSize = true;
			this.cbMakeDefaultNewMessages.Location = new System.Drawing.Point(42, 141);
			this.cbMakeDefaultNewMessages.Name = "cbMakeDefaultNewMessages";
			this.cbMakeDefaultNewMessages.Size = new System.Drawing.Size(330, 15);
			this.cbMakeDefaultNewMessages.TabIndex = 8;
			this.cbMakeDefaultNewMessages.Text = "Set signature as default for new messages in Microsoft Outlook";
			this.cbMakeDefaultNewMessages.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbMakeDefaultNewMessages.CheckedChanged += new System.EventHandler(this.cbMakeDefaultNewMessages_CheckedChanged);
			// 
			// pictureLabel
			// 
			this.pictureLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureLabel.Location = new System.Drawing.Point(18, 208);
			this.pictureLabel.Name = "pictureLabel";
			this.pictureLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.pictureLabel.Size = new System.Drawing.Size(404, 21);
			this.pictureLabel.TabIndex = 11;
			this.pictureLabel.Text = "Image Options";
			// 
			// imagesReferencedByUrl
			// 
			this.imagesReferencedByUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.imagesReferencedByUrl.Location = new System.Drawing.Point(35, 229);
			this.imagesReferencedByUrl.Name = "imagesReferencedByUrl";
			this.imagesReferencedByUrl.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.imagesReferencedByUrl.Size = new System.Drawing.Size(179, 21);
			this.imagesReferencedByUrl.TabIndex = 12;
			this.imagesReferencedByUrl.Text = "Images Referenced by URLs:";
			// 
			// imagesReferencedByFilnename
			// 
			this.imagesReferencedByFilnename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.imagesReferencedByFilnename.Location = new System.Drawing.Point(220, 229);
			this.imagesReferencedByFilnename.Name = "imagesReferencedByFilnename";
			this.imagesReferencedByFilnename.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.imagesReferencedByFilnename.Size = new System.Drawing.Size(179, 21);
			this.imagesReferencedByFilnename.TabIndex = 15;
			this.imagesReferencedByFilnename.Text = "Images Referenced by Filenames:";
			// 
			// rbDoNotChangeUrls
			// 
			this.rbDoNotChangeUrls.AntiAlias = false;
			this.rbDoNotChangeUrls.AutoSize = true;
			this.rbDoNotChangeUrls.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbDoNotChangeUrls.Location = new System.Drawing.Point(57, 275);
			this.rbDoNotChangeUrls.Name = "rbDoNotChangeUrls";
			this.rbDoNotChangeUrls.RadioGroup = "URLs";
			this.rbDoNotChangeUrls.Size = new System.Drawing.Size(94, 15);
			this.rbDoNotChangeUrls.TabIndex = 14;
			this.rbDoNotChangeUrls.TabStop = false;
			this.rbDoNotChangeUrls.Text = "Do not change";
			this.rbDoNotChangeUrls.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbDoNotChangeUrls.CheckedChanged += new System.EventHandler(this.rbAttachUrls_Click);
			// 
			// rbAttachUrls
			// 
			this.rbAttachUrls.AntiAlias = false;
			this.rbAttachUrls.AutoSize = true;
			this.rbAttachUrls.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbAttachUrls.Location = new System.Drawing.Point(57, 252);
			this.rbAttachUrls.Name = "rbAttachUrls";
			this.rbAttachUrls.RadioGroup = "URLs";
			this.rbAttachUrls.Size = new System.Drawing.Size(146, 15);
			this.rbAttachUrls.TabIndex = 13;
			this.rbAttachUrls.TabStop = false;
			this.rbAttachUrls.Text = "Include with the message";
			this.rbAttachUrls.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbAttachUrls.Click += new System.EventHandler(this.rbAttachUrls_Click);
			this.rbAttachUrls.CheckedChanged += new System.EventHandler(this.rbAttachUrls_Click);
			// 
			// rbDoNotChangeFilenames
			// 
			this.rbDoNotChangeFilenames.AntiAlias = false;
			this.rbDoNotChangeFilenames.AutoSize = true;
			this.rbDoNotChangeFilenames.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbDoNotChangeFilenames.Location = new System.Drawing.Point(242, 275);
			this.rbDoNotChangeFilenames.Name = "rbDoNotChangeFilenames";
			this.rbDoNotChangeFilenames.RadioGroup = "Filenames";
			this.rbDoNotChangeFilenames.Size = new System.Drawing.Size(94, 15);
			this.rbDoNotChangeFilenames.TabIndex = 17;
			this.rbDoNotChangeFilenames.TabStop = false;
			this.rbDoNotChangeFilenames.Text = "Do not change";
			this.rbDoNotChangeFilenames.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbDoNotChangeFilenames.Click += new System.EventHandler(this.rbAttachFilenames_Click);
			this.rbDoNotChangeFilenames.CheckedChanged += new System.EventHandler(this.rbAttachFilenames_Click);
			// 
			// rbAttachFilenames
			// 
			this.rbAttachFilenames.AntiAlias = false;
			this.rbAttachFilenames.AutoSize = true;
			this.rbAttachFilenames.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbAttachFilenames.Location = new System.Drawing.Point(242, 252);
			this.rbAttachFilenames.Name = "rbAttachFilenames";
			this.rbAttachFilenames.RadioGroup = "Filenames";
			this.rbAttachFilenames.Size = new System.Drawing.Size(146, 15);
			this.rbAttachFilenames.TabIndex = 16;
			this.rbAttachFilenames.TabStop = false;
			this.rbAttachFilenames.Text = "Include with the message";
			this.rbAttachFilenames.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbAttachFilenames.CheckedChanged += new System.EventHandler(this.rbAttachFilenames_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(39, 97);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Deploy signature to: ";
			// 
			// cbiDeployToOWA
			// 
			this.cbiDeployToOWA.Text = "Outlook Web Access";
			// 
			// cbiDeployToOutlook
			// 
			this.cbiDeployToOutlook.Text = "Microsoft Outlook";
			// 
			// deploymentModeComboBox
			// 
			this.deploymentModeComboBox.DisplayMember = "Text";
			this.deploymentModeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.deploymentModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deploymentModeComboBox.FormattingEnabled = true;
			this.deploymentModeComboBox.ItemHeight = 14;
			this.deploymentModeComboBox.Items.AddRange(new object[] {
			this.cbiDeployToOutlook,
			this.cbiDeployToOWA});
			this.deploymentModeComboBox.Location = new System.Drawing.Point(149, 95);
			this.deploymentModeComboBox.Name = "deploymentModeComboBox";
			this.deploymentModeComboBox.Size = new System.Drawing.Size(243, 20);
			this.deploymentModeComboBox.TabIndex = 6;
			this.deploymentModeComboBox.SelectedIndexChanged += new System.EventHandler(this.deploymentModeComboBox_SelectedIndexChanged);
			// 
			// defaultSignatureLabel
			// 
			this.defaultSignatureLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.defaultSignatureLabel.Location = new System.Drawing.Point(18, 117);
			this.defaultSignatureLabel.Name = "defaultSignatureLabel";
			this.defaultSignatureLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.defaultSignatureLabel.Size = new System.Drawing.Size(404, 21);
			this.defaultSignatureLabel.TabIndex = 7;
			this.defaultSignatureLabel.Text = "Default Signature Options";
			// 
			// cbMakeDefaultOWA
			// 
			this.cbMakeDefaultOWA.AntiAlias = false;
			this.cbMakeDefaultOWA.AutoSize = true;
			this.cbMakeDefaultOWA.EnableMarkup = false;
			this.cbMakeDefaultOWA.Location = new System.Drawing.Point(42, 187);
			this.cbMakeDefaultOWA.Name = "cbMakeDefaultOWA";
			this.cbMakeDefaultOWA.Size = new System.Drawing.Size(254, 15);
			this.cbMakeDefaultOWA.TabIndex = 10;
			this.cbMakeDefaultOWA.Text = "Set signature as default in Outlook Web Access";
			this.cbMakeDefaultOWA.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbMakeDefaultOWA.CheckedChanged += new System.EventHandler(this.cbMakeDefaultOWA_CheckedChanged);
			// 
			// cbMakeDefaultReplies
			// 
			this.cbMakeDefaultReplies.AntiAlias = false;
			this.cbMakeDefaultReplies.AutoSize = true;
			this.cbMakeDefaultReplies.Location = new System.Drawing.Point(42, 164);
			this.cbMakeDefaultReplies.Name = "cbMakeDefaultReplies";
			this.cbMakeDefaultReplies.Size = new System.Drawing.Size(355, 15);
			this.cbMakeDefaultReplies.TabIndex = 9;
			this.cbMakeDefaultReplies.Text = "Set signature as default for replies and forwards in Microsoft Outlook";
			this.cbMakeDefaultReplies.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbMakeDefaultReplies.CheckedChanged += new System.EventHandler(this.cbMakeDefaultReplies_Click);
			// 
			// cbAddCampaigns
			// 
			this.cbAddCampaigns.AntiAlias = false;
			this.cbAddCampaigns.AutoSize = true;
			this.cbAddCampaigns.Location = new System.Drawing.Point(42, 326);
			this.cbAddCampaigns.Name = "cbAddCampaigns";
			this.cbAddCampaigns.Size = new System.Drawing.Size(179, 15);
			this.cbAddCampaigns.TabIndex = 19;
			this.cbAddCampaigns.Text = "Add campaigns to this signature";
			this.cbAddCampaigns.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAddCampaigns.CheckedChanged += new System.EventHandler(this.cbAddCampaigns_CheckedChanged);
			// 
			// cbAddDisclaimers
			// 
			this.cbAddDisclaimers.AntiAlias = false;
			this.cbAddDisclaimers.AutoSize = true;
			this.cbAddDisclaimers.EnableMarkup = false;
			this.cbAddDisclaimers.Location = new System.Drawing.Point(42, 347);
			this.cbAddDisclaimers.Name = "cbAddDisclaimers";
			this.cbAddDisclaimers.Size = new System.Drawing.Size(181, 15);
			this.cbAddDisclaimers.TabIndex = 20;
			this.cbAddDisclaimers.Text = "Add disclaimers to this signature";
			this.cbAddDisclaimers.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAddDisclaimers.CheckedChanged += new System.EventHandler(this.cbAddDisclaimers_CheckedChanged);
			// 
			// lblOtherFeatures
			// 
			this.lblOtherFeatures.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblOtherFeatures.Location = new System.Drawing.Point(18, 299);
			this.lblOtherFeatures.Name = "lblOtherFeatures";
			this.lblOtherFeatures.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.lblOtherFeatures.Size = new System.Drawing.Size(404, 21);
			this.lblOtherFeatures.TabIndex = 18;
			this.lblOtherFeatures.Text = "Campaign and Disclaimer Options";
			// 
			// txtName
			// 
			this.txtName.Border.Class = "TextBoxBorder";
			this.txtName.Location = new System.Drawing.Point(86, 43);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(306, 20);
			this.txtName.TabIndex = 3;
			this.txtName.WordWrap = false;
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(42, 46);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(38, 13);
			this.lblName.TabIndex = 2;
			this.lblName.Text = "Name:";
			// 
			// OptionsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.rbDoNotChangeFilenames);
			this.Controls.Add(this.rbAttachFilenames);
			this.Controls.Add(this.rbDoNotChangeUrls);
			this.Controls.Add(this.rbAttachUrls);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.deploymentModeComboBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.imagesReferencedByFilnename);
			this.Controls.Add(this.imagesReferencedByUrl);
			this.Controls.Add(this.defaultSignatureLabel);
			this.Controls.Add(this.deploymentLabel);
			this.Controls.Add(this.lblOtherFeatures);
			this.Controls.Add(this.pictureLabel);
			this.Controls.Add(this.outlookOptionsLabel);
			this.Controls.Add(this.cbAddCampaigns);
			this.Controls.Add(this.cbMakeDefaultReplies);
			this.Controls.Add(this.cbMakeDefaultNewMessages);
			this.Controls.Add(this.cbAddDisclaimers);
			this.Controls.Add(this.cbMakeDefaultOWA);
			this.Controls.Add(this.cbMakeSignatureReadOnly);
			this.Name = "OptionsPanel";
			this.Size = new System.Drawing.Size(424, 374);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private Melmeto.Common.UI.IconLabel outlookOptionsLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbMakeSignatureReadOnly;
		private Melmeto.Common.UI.DotNetBar.DockContainerItem dockTaskList;
		private Melmeto.Common.UI.DotNetBar.DockContainerItem dockSearchResults;
		private Melmeto.Common.UI.DotNetBar.ExplorerBarGroupItem explorerBarGroupItem1;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem32;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem31;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem26;
		private Melmeto.Common.UI.DotNetBar.ExplorerBarGroupItem explorerBarGroupItem2;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem27;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem28;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem29;
		private Melmeto.Common.UI.DotNetBar.ButtonItem buttonItem30;
		private Melmeto.Common.UI.DotNetBar.DockContainerItem dockContainerItem1;
		private Melmeto.Common.UI.IconLabel deploymentLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbMakeDefaultNewMessages;
		private Melmeto.Common.UI.IconLabel pictureLabel;
		private Melmeto.Common.UI.IconLabel imagesReferencedByUrl;
		private Melmeto.Common.UI.IconLabel imagesReferencedByFilnename;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbDoNotChangeUrls;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbAttachUrls;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbDoNotChangeFilenames;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbAttachFilenames;
		private System.Windows.Forms.Label label1;
		private Melmeto.Common.UI.Editors.ComboItem cbiDeployToOWA;
		private Melmeto.Common.UI.Editors.ComboItem cbiDeployToOutlook;
		private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx deploymentModeComboBox;
		private Melmeto.Common.UI.IconLabel defaultSignatureLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbMakeDefaultOWA;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbMakeDefaultReplies;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbAddCampaigns;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbAddDisclaimers;
		private Melmeto.Common.UI.IconLabel lblOtherFeatures;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtName;
		private System.Windows.Forms.Label lblName;
	}
}
