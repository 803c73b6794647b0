namespace Melmeto.Connectors.OutlookSettings
{
    partial class GalleryBrowserPanelBase
    {
        private Melmeto.Common.Gallery.UI.GalleryBrowser galleryBrowser;
        private System.Windows.Forms.Label dummyLabel;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private Melmeto.Common.UI.DotNetBar.ButtonItem listViewContextMenu;
        private Melmeto.Common.UI.DotNetBar.ButtonItem newContextItem;
        private Melmeto.Common.UI.DotNetBar.ButtonItem cloneContextItem;
        private Melmeto.Common.UI.DotNetBar.ButtonItem editContextItem;
        private Melmeto.Common.UI.DotNetBar.ButtonItem deleteContextItem;
        private Melmeto.Common.UI.DotNetBar.ButtonItem propertiesContextItem;
        private Melmeto.Common.UI.DotNetBar.ContextMenuBar contextMenuBar;
        private Melmeto.Common.UI.DotNetBar.Bar actionsBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem newButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem cloneButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem editButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem propertiesButton;
        private System.Windows.Forms.Panel validatorPlaceHolder;
        private Melmeto.Common.UI.DotNetBar.ButtonItem importButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem exportButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem deleteButton;
        private Melmeto.Common.UI.DotNetBar.ControlContainerItem validatorContainer;
        private Melmeto.Common.UI.DotNetBar.ButtonItem toolsButton;
        private Melmeto.Common.UI.DotNetBar.ButtonItem previewContextItem;
        private Melmeto.Common.UI.DotNetBar.ButtonItem previewItem;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.dummyLabel = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuBar = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
            this.listViewContextMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.newContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.cloneContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.editContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.propertiesContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.previewContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.deleteContextItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.galleryBrowser = new Melmeto.Common.Gallery.UI.GalleryBrowser();
            this.actionsBar = new Melmeto.Common.UI.DotNetBar.Bar();
            this.validatorPlaceHolder = new System.Windows.Forms.Panel();
            this.newButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.cloneButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.editButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.propertiesButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.toolsButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.previewItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.importButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.exportButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.deleteButton = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.validatorContainer = new Melmeto.Common.UI.DotNetBar.ControlContainerItem();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionsBar)).BeginInit();
            this.actionsBar.SuspendLayout();
            this.validatorPlaceHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // dummyLabel
            // 
            this.dummyLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dummyLabel.Location = new System.Drawing.Point(0, 3);
            this.dummyLabel.Name = "dummyLabel";
            this.dummyLabel.Size = new System.Drawing.Size(0, 15);
            this.dummyLabel.TabIndex = 3;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "zip";
            this.openFileDialog.Filter = "Signature Manager Templates (*.zip)|*.zip|All Files (*.*)|*.*";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "zip";
            this.saveFileDialog.Filter = "Signature Manager Templates (*.zip)|*.zip|All Files (*.*)|*.*";
            // 
            // contextMenuBar
            // 
            this.contextMenuBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.listViewContextMenu});
            this.contextMenuBar.Location = new System.Drawing.Point(247, 212);
            this.contextMenuBar.Name = "contextMenuBar";
            this.contextMenuBar.Size = new System.Drawing.Size(138, 25);
            this.contextMenuBar.Stretch = true;
            this.contextMenuBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.contextMenuBar.TabIndex = 4;
            this.contextMenuBar.TabStop = false;
            // 
            // listViewContextMenu
            // 
            this.listViewContextMenu.AutoExpandOnClick = true;
            this.listViewContextMenu.ImagePaddingHorizontal = 8;
            this.listViewContextMenu.Name = "listViewContextMenu";
            this.listViewContextMenu.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.newContextItem,
            this.cloneContextItem,
            this.editContextItem,
            this.propertiesContextItem,
            this.previewContextItem,
            this.deleteContextItem});
            this.listViewContextMenu.Text = "ItemContextMenu";
            // 
            // newContextItem
            // 
            this.newContextItem.ImagePaddingHorizontal = 8;
            this.newContextItem.Name = "newContextItem";
            this.newContextItem.Text = "&New...";
            this.newContextItem.Click += new System.EventHandler(this.newBlankButton_Click);
            // 
            // cloneContextItem
            // 
            this.cloneContextItem.ImagePaddingHorizontal = 8;
            this.cloneContextItem.Name = "cloneContextItem";
            this.cloneContextItem.Text = "&Clone...";
            this.cloneContextItem.Click += new System.EventHandler(this.cloneButton_Click);
            // 
            // editContextItem
            // 
            this.editContextItem.ImagePaddingHorizontal = 8;
            this.editContextItem.Name = "editContextItem";
            this.editContextItem.Text = "&Edit...";
            this.editContextItem.Click += new System.EventHandler(this.editButton_Click);
            // 
            // propertiesContextItem
            // 
            this.propertiesContextItem.AlternateShortCutText = " ";
            this.propertiesContextItem.ImagePaddingHorizontal = 8;
            this.propertiesContextItem.Name = "propertiesContextItem";
            this.propertiesContextItem.Shortcuts.Add(Melmeto.Common.UI.DotNetBar.eShortcut.F2);
            this.propertiesContextItem.Text = "&Rename...";
            this.propertiesContextItem.Click += new System.EventHandler(this.propertiesButton_Click);
            // 
            // previewContextItem
            // 
            this.previewContextItem.ImagePaddingHorizontal = 8;
            this.previewContextItem.Name = "previewContextItem";
            this.previewContextItem.Text = "&Preview...";
            this.previewContextItem.Click += new System.EventHandler(this.previewItem_Click);
            // 
            // deleteContextItem
            // 
            this.deleteContextItem.BeginGroup = true;
            this.deleteContextItem.ImagePaddingHorizontal = 8;
            this.deleteContextItem.Name = "deleteContextItem";
            this.deleteContextItem.Text = "&Delete";
            this.deleteContextItem.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // galleryBrowser
            // 
            this.galleryBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.galleryBrowser.BackColor = System.Drawing.Color.Transparent;
            this.galleryBrowser.Location = new System.Drawing.Point(0, 26);
            this.galleryBrowser.Name = "galleryBrowser";
            this.galleryBrowser.Size = new System.Drawing.Size(470, 390);
            this.galleryBrowser.TabIndex = 0;
            this.galleryBrowser.ContextMenuPopup += new System.EventHandler<Melmeto.Common.Gallery.UI.ItemSelectedEventArgs>(this.galleryBrowser_ContextMenuPopup);
            this.galleryBrowser.ItemDoubleClicked += new System.EventHandler<Melmeto.Common.Gallery.UI.ItemSelectedEventArgs>(this.galleryBrowser_ItemDoubleClicked);
            this.galleryBrowser.SelectedItemChanged += new System.EventHandler<Melmeto.Common.Gallery.UI.ItemSelectedEventArgs>(this.galleryBrowser_SelectedItemChanged);
            // 
            // actionsBar
            // 
            this.actionsBar.AccessibleDescription = "DotNetBar Bar (actionsBar)";
            this.actionsBar.AccessibleName = "DotNetBar Bar";
            this.actionsBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.actionsBar.CanCustomize = false;
            this.actionsBar.Controls.Add(this.validatorPlaceHolder);
            this.actionsBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.actionsBar.FadeEffect = true;
            this.actionsBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.newButton,
            this.cloneButton,
            this.editButton,
            this.propertiesButton,
            this.toolsButton,
            this.validatorContainer});
            this.actionsBar.ItemSpacing = 3;
            this.actionsBar.Location = new System.Drawing.Point(0, 0);
            this.actionsBar.Name = "actionsBar";
            this.actionsBar.RoundCorners = false;
            this.actionsBar.Size = new System.Drawing.Size(470, 27);
            this.actionsBar.Stretch = true;
            this.actionsBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.actionsBar.TabIndex = 5;
            this.actionsBar.TabStop = false;
            // 
            // validatorPlaceHolder
            // 
            this.validatorPlaceHolder.BackColor = System.Drawing.Color.Transparent;
            this.validatorPlaceHolder.Controls.Add(this.dummyLabel);
            this.validatorPlaceHolder.Location = new System.Drawing.Point(445, 2);
            this.validatorPlaceHolder.Name = "validatorPlaceHolder";
            this.validatorPlaceHolder.Size = new System.Drawing.Size(22, 22);
            this.validatorPlaceHolder.TabIndex = 6;
            // 
            // newButton
            // 
            this.newButton.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.newButton.ImagePaddingHorizontal = 8;
            this.newButton.Name = "newButton";
            this.newButton.Text = "&New...";
            this.newButton.Click += new System.EventHandler(this.newBlankButton_Click);
            // 
            // cloneButton
            // 
            this.cloneButton.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.cloneButton.ImagePaddingHorizontal = 8;
            this.cloneButton.Name = "cloneButton";
            this.cloneButton.Text = "&Clone...";
            this.cloneButton.Click += new System.EventHandler(this.cloneButton_Click);
            // 
            // editButton
            // 
            this.editButton.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.editButton.ImagePaddingHorizontal = 8;
            this.editButton.Name = "editButton";
            this.editButton.Text = "&Edit...";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // propertiesButton
            // 
            this.propertiesButton.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.propertiesButton.ImagePaddingHorizontal = 8;
            this.propertiesButton.Name = "propertiesButton";
            this.propertiesButton.Text = "&Rename...";
            this.propertiesButton.Click += new System.EventHandler(this.propertiesButton_Click);
            // 
            // toolsButton
            // 
            this.toolsButton.AutoExpandOnClick = true;
            this.toolsButton.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.toolsButton.ImagePaddingHorizontal = 8;
            this.toolsButton.Name = "toolsButton";
            this.toolsButton.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.previewItem,
            this.importButton,
            this.exportButton,
            this.deleteButton});
            this.toolsButton.Text = "Tools";
            // 
            // previewItem
            // 
            this.previewItem.ImagePaddingHorizontal = 8;
            this.previewItem.Name = "previewItem";
            this.previewItem.Text = "&Preview...";
            this.previewItem.Click += new System.EventHandler(this.previewItem_Click);
            // 
            // importButton
            // 
            this.importButton.BeginGroup = true;
            this.importButton.GlobalItem = false;
            this.importButton.ImagePaddingHorizontal = 8;
            this.importButton.Name = "importButton";
            this.importButton.Text = "&Import...";
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.GlobalItem = false;
            this.exportButton.ImagePaddingHorizontal = 8;
            this.exportButton.Name = "exportButton";
            this.exportButton.Text = "E&xport...";
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.BeginGroup = true;
            this.deleteButton.GlobalItem = false;
            this.deleteButton.ImagePaddingHorizontal = 8;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "&Delete";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // validatorContainer
            // 
            this.validatorContainer.AllowItemResize = false;
            this.validatorContainer.CanCustomize = false;
            this.validatorContainer.Control = this.validatorPlaceHolder;
            this.validatorContainer.GlobalItem = false;
            this.validatorContainer.ItemAlignment = Melmeto.Common.UI.DotNetBar.eItemAlignment.Far;
            this.validatorContainer.MenuVisibility = Melmeto.Common.UI.DotNetBar.eMenuVisibility.VisibleAlways;
            this.validatorContainer.Name = "validatorContainer";
            // 
            // GalleryBrowserPanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.actionsBar);
            this.Controls.Add(this.contextMenuBar);
            this.Controls.Add(this.galleryBrowser);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "GalleryBrowserPanelBase";
            this.Size = new System.Drawing.Size(470, 417);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionsBar)).EndInit();
            this.actionsBar.ResumeLayout(false);
            this.validatorPlaceHolder.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
