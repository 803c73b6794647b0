/*
 * Declares the designer-built layout of the main photo window: a ribbon of photo, display,
 * processing, sizing and directory actions above a central user list, an empty-state panel with
 * shortcut buttons, a progress image, a top warning strip, a right-hand web banner and a status
 * strip. InitializeComponent creates every component, sets its defaults and wires ribbon clicks,
 * menu items, key presses, drag-and-drop and timers to handler methods declared elsewhere in the
 * class. It wraps setup in BeginInit/SuspendLayout and EndInit/ResumeLayout pairs so that
 * properties and layout are applied together once all settings are in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;

namespace Melmeto.Products.OutlookPictures.UI
{
    /// <summary>
    /// Main class for Outlook AD browser
    /// </summary>
    public partial class ADBrowser : RibbonForm
    {
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl1;
        /// <summary>
        /// Shared by both ribbons; turning off UseDefaultLookAndFeel makes its Blue skin apply
        /// instead of the application default, and link lighting is disabled.
        /// </summary>
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// The form's Ribbon; every bar item and editor repository lives here, and MaxItemId 119
        /// sits above the highest item Id (btnSearch, 118), so ids given to new items do not
        /// collide.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribMain;
        private DevExpress.XtraBars.BarButtonItem btnAddSingle;
        /// <summary>
        /// Starts disabled, so deletion is unavailable until something enables it.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        /// <summary>
        /// Drop-down button that opens popupMenuViews rather than acting directly.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem mnuViews;
        /// <summary>
        /// EditValue starts as the string "96", not a number, so readers must parse it; its editor
        /// delays EditValueChanged by 96 ms so typing does not fire on every keystroke.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem txtImageWidth;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarEditItem txtImageHeight;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
        private DevExpress.XtraBars.BarButtonItem btnScanAD;
        /// <summary>
        /// Starts disabled, like btnDelete.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem btnStop;
        private System.Windows.Forms.ImageList imageListGallery;
        /// <summary>
        /// Assigned to lvUsers as LargeImageList at 96x96 and 32-bit depth; imgListSmall supplies
        /// the 32x32 small images.
        /// </summary>
        private System.Windows.Forms.ImageList imgListLarge;
        private System.Windows.Forms.ImageList imgListSmall;
        /// <summary>
        /// The first filter entry groups jpg, jpeg, png, gif and bmp; GIF has no entry of its own.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog dlgBrowserFile;
        private System.Windows.Forms.FolderBrowserDialog dlgBrowserFolder;
        /// <summary>
        /// Fills the 160-pixel pnlBanner docked on the right; drops, context menu, shortcuts and
        /// scroll bars are off and script errors are suppressed, while tmShowBanner is enabled from
        /// the start.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBanner;

        /// <summary>
        /// Warning picture box displayed when no DC enumerated
        /// </summary>
        private System.Windows.Forms.PictureBox picWarning;

        /// <summary>
        /// Label on warning display when no DC enumerated
        /// </summary>
        private System.Windows.Forms.Label lblWarning;

        /// <summary>
        /// The main view panel.
        /// </summary>
        private System.Windows.Forms.Panel pnlView;

        /// <summary>
        /// Panel to contain the warning when there are no users to display
        /// </summary>
        private System.Windows.Forms.Panel pnlWarningNoUsers;

        /// <summary>
        /// Label on warning panel when no users to display
        /// </summary>
        private System.Windows.Forms.Label lblWarningNoUsers;
        private DevExpress.XtraBars.BarButtonItem btnOptions;
        /// <summary>
        /// A check editor hosted in a bar item with CanOpenEdit false; both EditValueChanged and
        /// ItemPress are wired, so a click can reach two handlers.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem chkGreyScale;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit5;
        /// <summary>
        /// Its editor uses a 1 ms change delay, so toggles report almost at once.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem chkKeepSize;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit7;
        private DevExpress.XtraBars.BarButtonItem btnAddMany;
        private DevExpress.XtraBars.BarButtonItem btnRefresh;
        private PictureBox picProgress;
        /// <summary>
        /// Holds the Fit/Fill pair for landscape photos; Fill is checked at start for both
        /// orientations.
        /// </summary>
        private DevExpress.XtraBars.BarSubItem mnuLandscapeOptions;
        private DevExpress.XtraBars.BarSubItem mnuPortraitOptions;
        /// <summary>
        /// The caption is padded with trailing spaces, which widens the submenu so the long
        /// Description has room.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem chkLandscapeFit;
        private DevExpress.XtraBars.BarCheckItem chkLandscapeFill;
        private DevExpress.XtraBars.BarCheckItem chkPortraitFit;
        private DevExpress.XtraBars.BarCheckItem chkPortraitFill;
        private DevExpress.XtraBars.BarButtonItem btnAbout;
        private DevExpress.XtraBars.BarButtonItem mnuUsers;
        private DevExpress.XtraBars.PopupMenu popupMenuViews;
        private DevExpress.XtraBars.BarCheckItem chkViewDetail;
        private DevExpress.XtraBars.BarCheckItem chkViewLargeIcons;
        /// <summary>
        /// Checked at start to match lvUsers.View, which is also set to Tile.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem chkViewTile;
        private DevExpress.XtraBars.PopupMenu popupMenuUsers;
        /// <summary>
        /// Checked at start; all three display checks share mnuUsers_CheckChanged, so that handler
        /// must tell them apart by the clicked item.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem chkDisplayWithPhoto;
        private DevExpress.XtraBars.BarCheckItem chkDisplayWithoutPhoto;
        private DevExpress.XtraBars.BarCheckItem chkDisplayBoth;
        /// <summary>
        /// Drops onto this panel, pnlView, pnlWarningNoUsers, lblWarningNoUsers or lvUsers all
        /// reach the same DragEnter/DragDrop handlers, so photos can be dropped anywhere in the
        /// main area, whichever panel is showing.
        /// </summary>
        private System.Windows.Forms.Panel pnlMainView;
        /// <summary>
        /// Checked at start; added to popupMenuViews with a group separator before it.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem btnGroupByOrganizationalUnit;
        private DevExpress.XtraBars.BarStaticItem staticBlankForSeparatorPurposes;
        /// <summary>
        /// Offers only PNG and JPG, and text editing is disabled, so no other value can be typed;
        /// no initial EditValue is set.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem cmbImageFormat;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox3;
        private DevExpress.XtraBars.BarEditItem chkDisableAllProcessing;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit9;
        /// <summary>
        /// prgProgress is a hidden marquee, lblStatusOU springs to take the free width, and
        /// lblStatusDC is hidden but shows its text as a tooltip.
        /// </summary>
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblStatusProgress;
        private ToolStripStatusLabel lblStatusOU;
        private ToolStripStatusLabel lblStatusDC;
        private ToolStripProgressBar prgProgress;
        /// <summary>
        /// Docked at the top of pnlMainView at 33 pixels high, with pnlView filling the space
        /// below; clicks on the panel and on lblWarning each have a handler.
        /// </summary>
        private Panel pnlWarning;
        private DevExpress.XtraBars.Ribbon.RibbonPage rpStandard;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgAddRemovePictures;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgViews;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgImageProcessing;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgSizing;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgFitAndFill;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgActiveDirectory;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit4;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit5;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit6;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit4;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit6;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit7;
        private DevExpress.XtraBars.BarButtonItem btnSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit txtSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit8;
        /// <summary>
        /// Attached to lvUsers with F5, Ctrl+X, Ctrl+C, Ctrl+V and Delete shortcuts; the form's own
        /// KeyDown also routes to lvUsers_KeyDown.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ADBrowser));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.ribbonControl1 = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.ribMain = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btnAddSingle = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.mnuViews = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuViews = new DevExpress.XtraBars.PopupMenu(this.components);
            this.chkViewDetail = new DevExpress.XtraBars.BarCheckItem();
            this.chkViewLargeIcons = new DevExpress.XtraBars.BarCheckItem();
            this.chkViewTile = new DevExpress.XtraBars.BarCheckItem();
            this.btnGroupByOrganizationalUnit = new DevExpress.XtraBars.BarCheckItem();
            this.txtImageWidth = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtImageHeight = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.btnScanAD = new DevExpress.XtraBars.BarButtonItem();
            this.btnStop = new DevExpress.XtraBars.BarButtonItem();
            this.btnOptions = new DevExpress.XtraBars.BarButtonItem();
            this.chkGreyScale = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.chkKeepSize = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckEdit7 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.btnAddMany = new DevExpress.XtraBars.BarButtonItem();
            this.btnRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.mnuLandscapeOptions = new DevExpress.XtraBars.BarSubItem();
            this.chkLandscapeFit = new DevExpress.XtraBars.BarCheckItem();
            this.chkLandscapeFill = new DevExpress.XtraBars.BarCheckItem();
            this.mnuPortraitOptions = new DevExpress.XtraBars.BarSubItem();
            this.chkPortraitFit = new DevExpress.XtraBars.BarCheckItem();
            this.chkPortraitFill = new DevExpress.XtraBars.BarCheckItem();
            this.btnAbout = new DevExpress.XtraBars.BarButtonItem();
            this.mnuUsers = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuUsers = new DevExpress.XtraBars.PopupMenu(this.components);
            this.chkDisplayWithPhoto = new DevExpress.XtraBars.BarCheckItem();
            this.chkDisplayWithoutPhoto = new DevExpress.XtraBars.BarCheckItem();
            this.chkDisplayBoth = new DevExpress.XtraBars.BarCheckItem();
            this.staticBlankForSeparatorPurposes = new DevExpress.XtraBars.BarStaticItem();
            this.cmbImageFormat = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.chkDisableAllProcessing = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckEdit9 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.btnSearch = new DevExpress.XtraBars.BarButtonItem();
            this.rpStandard = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgAddRemovePictures = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgViews = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgImageProcessing = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgFitAndFill = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgSizing = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgActiveDirectory = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.repositoryItemCheckEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemTextEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemPopupContainerEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this.repositoryItemTextEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTextEdit6 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemCheckEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckEdit6 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemTextEdit7 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtSearch = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemCheckEdit8 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.imageListGallery = new System.Windows.Forms.ImageList(this.components);
            this.imgListLarge = new System.Windows.Forms.ImageList(this.components);
            this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
            this.dlgBrowserFile = new System.Windows.Forms.OpenFileDialog();
            this.dlgBrowserFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.webBanner = new System.Windows.Forms.WebBrowser();
            this.picWarning = new System.Windows.Forms.PictureBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.pnlView = new System.Windows.Forms.Panel();
            this.pnlWarningNoUsers = new System.Windows.Forms.Panel();
            this.btnAddSingle2 = new DevComponents.DotNetBar.ButtonX();
            this.btnScanAD2 = new DevComponents.DotNetBar.ButtonX();
            this.btnAddMany2 = new DevComponents.DotNetBar.ButtonX();
            this.lblWarningNoUsers = new System.Windows.Forms.Label();
            this.picProgress = new System.Windows.Forms.PictureBox();
            this.lvUsers = new Melmeto.Common.UI.VistaListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colEmail = new System.Windows.Forms.ColumnHeader();
            this.colJobTitle = new System.Windows.Forms.ColumnHeader();
            this.colDepartment = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlWarning = new System.Windows.Forms.Panel();
            this.pnlBanner = new System.Windows.Forms.Panel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.prgProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.lblStatusProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatusOU = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatusDC = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlMainView = new System.Windows.Forms.Panel();
            this.tmCopyFiles = new System.Windows.Forms.Timer(this.components);
            this.tmShowBanner = new System.Windows.Forms.Timer(this.components);
            this.tmCloseForm = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuViews)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
            this.pnlView.SuspendLayout();
            this.pnlWarningNoUsers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProgress)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlWarning.SuspendLayout();
            this.pnlBanner.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.pnlMainView.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonControl1
            // 
            this.ribbonControl1.ApplicationButtonText = null;
            this.ribbonControl1.Controller = this.barAndDockingController1;
            // 
            // 
            // 
            this.ribbonControl1.ExpandCollapseItem.Id = 0;
            this.ribbonControl1.ExpandCollapseItem.Name = "";
            this.ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl1.ExpandCollapseItem});
            this.ribbonControl1.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl1.MaxItemId = 1;
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.ShowToolbarCustomizeItem = false;
            this.ribbonControl1.Size = new System.Drawing.Size(0, 50);
            this.ribbonControl1.Toolbar.ShowCustomizeItem = false;
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.LookAndFeel.SkinName = "Blue";
            this.barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // ribMain
            // 
            this.ribMain.ApplicationButtonText = null;
            this.ribMain.AutoSizeItems = true;
            this.ribMain.Controller = this.barAndDockingController1;
            // 
            // 
            // 
            this.ribMain.ExpandCollapseItem.Id = 0;
            this.ribMain.ExpandCollapseItem.Name = "";
            this.ribMain.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribMain.ExpandCollapseItem,
            this.btnAddSingle,
            this.btnDelete,
            this.mnuViews,
            this.txtImageWidth,
            this.txtImageHeight,
            this.btnScanAD,
            this.btnStop,
            this.btnOptions,
            this.chkGreyScale,
            this.chkKeepSize,
            this.btnAddMany,
            this.btnRefresh,
            this.mnuLandscapeOptions,
            this.mnuPortraitOptions,
            this.chkLandscapeFit,
            this.chkLandscapeFill,
            this.chkPortraitFit,
            this.chkPortraitFill,
            this.chkViewDetail,
            this.chkViewLargeIcons,
            this.chkViewTile,
            this.btnAbout,
            this.mnuUsers,
            this.chkDisplayWithPhoto,
            this.chkDisplayWithoutPhoto,
            this.chkDisplayBoth,
            this.staticBlankForSeparatorPurposes,
            this.btnGroupByOrganizationalUnit,
            this.cmbImageFormat,
            this.chkDisableAllProcessing,
            this.btnSearch});
            this.ribMain.Location = new System.Drawing.Point(0, 0);
            this.ribMain.MaxItemId = 119;
            this.ribMain.Name = "ribMain";
            this.ribMain.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.rpStandard});
            this.ribMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemCheckEdit1,
            this.repositoryItemCheckEdit2,
            this.repositoryItemCheckedComboBoxEdit1,
            this.repositoryItemTextEdit2,
            this.repositoryItemTextEdit3,
            this.repositoryItemCheckEdit3,
            this.repositoryItemTextEdit4,
            this.repositoryItemComboBox1,
            this.repositoryItemPopupContainerEdit1,
            this.repositoryItemTextEdit5,
            this.repositoryItemComboBox2,
            this.repositoryItemTextEdit6,
            this.repositoryItemCheckEdit4,
            this.repositoryItemCheckEdit5,
            this.repositoryItemCheckEdit6,
            this.repositoryItemCheckEdit7,
            this.repositoryItemTextEdit7,
            this.txtSearch,
            this.repositoryItemComboBox3,
            this.repositoryItemCheckEdit8,
            this.repositoryItemCheckEdit9});
            this.ribMain.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
            this.ribMain.SelectedPage = this.rpStandard;
            this.ribMain.ShowCategoryInCaption = false;
            this.ribMain.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribMain.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribMain.ShowToolbarCustomizeItem = false;
            this.ribMain.Size = new System.Drawing.Size(1249, 126);
            this.ribMain.Toolbar.ItemLinks.Add(this.btnScanAD);
            this.ribMain.Toolbar.ItemLinks.Add(this.btnRefresh);
            this.ribMain.Toolbar.ItemLinks.Add(this.btnStop);
            this.ribMain.Toolbar.ItemLinks.Add(this.btnAbout);
            this.ribMain.Toolbar.ShowCustomizeItem = false;
            this.ribMain.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Above;
            this.ribMain.TransparentEditors = true;
            this.ribMain.ShowCustomizationMenu += new DevExpress.XtraBars.Ribbon.RibbonCustomizationMenuEventHandler(this.ribMain_ShowCustomizationMenu);
            // 
            // btnAddSingle
            // 
            this.btnAddSingle.Caption = "Add One Photo";
            this.btnAddSingle.Hint = "Add one photo to a user.";
            this.btnAddSingle.Id = 17;
            this.btnAddSingle.Name = "btnAddSingle";
            this.btnAddSingle.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnAddSingle.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnAddSingle.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAddSingle_ItemClick);
            // 
            // btnDelete
            // 
            this.btnDelete.Caption = "Delete Selected";
            this.btnDelete.Enabled = false;
            this.btnDelete.Hint = "Delete selected photos from the Active Directory.";
            this.btnDelete.Id = 19;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnDelete.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDelete_ItemClick);
            // 
            // mnuViews
            // 
            this.mnuViews.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.mnuViews.Caption = "Views";
            this.mnuViews.DropDownControl = this.popupMenuViews;
            this.mnuViews.Hint = "Change your view.";
            this.mnuViews.Id = 27;
            this.mnuViews.Name = "mnuViews";
            this.mnuViews.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.mnuViews.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.mnuViews.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuViews_ItemClick);
            // 
            // popupMenuViews
            // 
            this.popupMenuViews.ItemLinks.Add(this.chkViewDetail);
            this.popupMenuViews.ItemLinks.Add(this.chkViewLargeIcons);
            this.popupMenuViews.ItemLinks.Add(this.chkViewTile);
            this.popupMenuViews.ItemLinks.Add(this.btnGroupByOrganizationalUnit, true);
            this.popupMenuViews.Name = "popupMenuViews";
            this.popupMenuViews.Ribbon = this.ribMain;
            // 
            // chkViewDetail
            // 
            this.chkViewDetail.Caption = "Detail";
            this.chkViewDetail.Id = 92;
            this.chkViewDetail.Name = "chkViewDetail";
            this.chkViewDetail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkViewDetail_CheckedChanged);
            // 
            // chkViewLargeIcons
            // 
            this.chkViewLargeIcons.Caption = "Large Icons";
            this.chkViewLargeIcons.Id = 93;
            this.chkViewLargeIcons.Name = "chkViewLargeIcons";
            this.chkViewLargeIcons.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkViewLargeIcons_CheckedChanged);
            // 
            // chkViewTile
            // 
            this.chkViewTile.Caption = "Tile";
            this.chkViewTile.Checked = true;
            this.chkViewTile.Id = 95;
            this.chkViewTile.Name = "chkViewTile";
            this.chkViewTile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkViewTile_CheckedChanged);
            // 
            // btnGroupByOrganizationalUnit
            // 
            this.btnGroupByOrganizationalUnit.Caption = "Group by OU / Container";
            this.btnGroupByOrganizationalUnit.Checked = true;
            this.btnGroupByOrganizationalUnit.Id = 113;
            this.btnGroupByOrganizationalUnit.Name = "btnGroupByOrganizationalUnit";
            this.btnGroupByOrganizationalUnit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnGroupByOrganizationalUnit_ItemClick);
            // 
            // txtImageWidth
            // 
            this.txtImageWidth.Caption = " Width";
            this.txtImageWidth.Edit = this.repositoryItemTextEdit2;
            this.txtImageWidth.EditValue = "96";
            this.txtImageWidth.Hint = "Width of photos to insert into Active Directory records (recommend no greater than" +
                " 96 pixels).";
            this.txtImageWidth.Id = 42;
            this.txtImageWidth.Name = "txtImageWidth";
            this.txtImageWidth.EditValueChanged += new System.EventHandler(this.txtImageWidth_EditValueChanged);
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.EditValueChangedDelay = 96;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            this.repositoryItemTextEdit2.UseParentBackground = true;
            // 
            // txtImageHeight
            // 
            this.txtImageHeight.Caption = " Height";
            this.txtImageHeight.Edit = this.repositoryItemTextEdit3;
            this.txtImageHeight.EditValue = "96";
            this.txtImageHeight.Hint = "Height of photos to insert into Active Directory records (recommend no greater th" +
                "an 96 pixels).";
            this.txtImageHeight.Id = 43;
            this.txtImageHeight.Name = "txtImageHeight";
            this.txtImageHeight.EditValueChanged += new System.EventHandler(this.txtImageHeight_EditValueChanged);
            // 
            // repositoryItemTextEdit3
            // 
            this.repositoryItemTextEdit3.AutoHeight = false;
            this.repositoryItemTextEdit3.EditValueChangedDelay = 96;
            this.repositoryItemTextEdit3.Name = "repositoryItemTextEdit3";
            this.repositoryItemTextEdit3.UseParentBackground = true;
            // 
            // btnScanAD
            // 
            this.btnScanAD.Caption = "Scan AD";
            this.btnScanAD.Hint = "Scan Active Directory for existing photos.";
            this.btnScanAD.Id = 46;
            this.btnScanAD.Name = "btnScanAD";
            this.btnScanAD.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnScanAD.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnScanAD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnScanAD_ItemClick);
            // 
            // btnStop
            // 
            this.btnStop.Caption = "Stop";
            this.btnStop.Enabled = false;
            this.btnStop.Hint = "Stop scanning the Active Directory.";
            this.btnStop.Id = 48;
            this.btnStop.Name = "btnStop";
            this.btnStop.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnStop.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnStop_ItemClick);
            // 
            // btnOptions
            // 
            this.btnOptions.Caption = "Options...";
            this.btnOptions.Hint = "Select another OU group to scan.";
            this.btnOptions.Id = 57;
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnOptions.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnOptions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnBrowseADRoot_ItemClick);
            // 
            // chkGreyScale
            // 
            this.chkGreyScale.CanOpenEdit = false;
            this.chkGreyScale.Caption = " Greyscale";
            this.chkGreyScale.Edit = this.repositoryItemCheckEdit5;
            this.chkGreyScale.EditValue = false;
            this.chkGreyScale.Hint = "Store color photos as greyscale photos in the AD.";
            this.chkGreyScale.Id = 61;
            this.chkGreyScale.Name = "chkGreyScale";
            this.chkGreyScale.Width = 20;
            this.chkGreyScale.EditValueChanged += new System.EventHandler(this.chkGreyScale_EditValueChanged);
            this.chkGreyScale.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.chkGreyScale_ItemPress);
            // 
            // repositoryItemCheckEdit5
            // 
            this.repositoryItemCheckEdit5.Appearance.Options.UseBackColor = true;
            this.repositoryItemCheckEdit5.AppearanceFocused.Options.UseBackColor = true;
            this.repositoryItemCheckEdit5.AutoHeight = false;
            this.repositoryItemCheckEdit5.Caption = "";
            this.repositoryItemCheckEdit5.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.repositoryItemCheckEdit5.Name = "repositoryItemCheckEdit5";
            this.repositoryItemCheckEdit5.UseParentBackground = true;
            // 
            // chkKeepSize
            // 
            this.chkKeepSize.CanOpenEdit = false;
            this.chkKeepSize.Caption = " Keep Original Size";
            this.chkKeepSize.Edit = this.repositoryItemCheckEdit7;
            this.chkKeepSize.EditValue = false;
            this.chkKeepSize.Hint = "Keep the original dimensions and file size of photos to be added to the Active Dir" +
                "ectory.";
            this.chkKeepSize.Id = 74;
            this.chkKeepSize.Name = "chkKeepSize";
            this.chkKeepSize.Width = 20;
            this.chkKeepSize.EditValueChanged += new System.EventHandler(this.chkKeepSize_EditValueChanged);
            this.chkKeepSize.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.chkKeepSize_ItemPress);
            // 
            // repositoryItemCheckEdit7
            // 
            this.repositoryItemCheckEdit7.Appearance.Options.UseBackColor = true;
            this.repositoryItemCheckEdit7.AutoHeight = false;
            this.repositoryItemCheckEdit7.Caption = "";
            this.repositoryItemCheckEdit7.EditValueChangedDelay = 1;
            this.repositoryItemCheckEdit7.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.repositoryItemCheckEdit7.Name = "repositoryItemCheckEdit7";
            this.repositoryItemCheckEdit7.UseParentBackground = true;
            // 
            // btnAddMany
            // 
            this.btnAddMany.Caption = "Add Multiple Photos";
            this.btnAddMany.Hint = "Add multiple photos at one time.  This will try to resolve the photo name to a us" +
                "ername.";
            this.btnAddMany.Id = 77;
            this.btnAddMany.Name = "btnAddMany";
            this.btnAddMany.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnAddMany.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnAddMany.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAddMany_ItemClick);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Caption = "Refresh";
            this.btnRefresh.Hint = "Re-scan the current OU for photos.";
            this.btnRefresh.Id = 78;
            this.btnRefresh.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F5));
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnRefresh.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnRefresh.ShortcutKeyDisplayString = "F5";
            this.btnRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRefresh_ItemClick);
            // 
            // mnuLandscapeOptions
            // 
            this.mnuLandscapeOptions.Caption = "Landscape Options";
            this.mnuLandscapeOptions.Glyph = ((System.Drawing.Image)(resources.GetObject("mnuLandscapeOptions.Glyph")));
            this.mnuLandscapeOptions.Hint = "Control how landscape photos will be adjusted.";
            this.mnuLandscapeOptions.Id = 86;
            this.mnuLandscapeOptions.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.chkLandscapeFit),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkLandscapeFill)});
            this.mnuLandscapeOptions.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.SmallImagesText;
            this.mnuLandscapeOptions.Name = "mnuLandscapeOptions";
            this.mnuLandscapeOptions.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.mnuLandscapeOptions.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            // 
            // chkLandscapeFit
            // 
            this.chkLandscapeFit.Caption = "Fit                                                                                " +
                "           ";
            this.chkLandscapeFit.Description = "Resize the photos keeping the original aspect ratio, fitting to the width and l" +
                "eaving white bars at the top and bottom.";
            this.chkLandscapeFit.Glyph = ((System.Drawing.Image)(resources.GetObject("chkLandscapeFit.Glyph")));
            this.chkLandscapeFit.Id = 88;
            this.chkLandscapeFit.Name = "chkLandscapeFit";
            this.chkLandscapeFit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.chkLandscapeFit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkLandscapeFit_CheckedChanged);
            // 
            // chkLandscapeFill
            // 
            this.chkLandscapeFill.Caption = "Fill";
            this.chkLandscapeFill.Checked = true;
            this.chkLandscapeFill.Description = "Resize the photos keeping the original aspect ratio, fitting to the height and c" +
                "ropping either side of the photo.";
            this.chkLandscapeFill.Glyph = ((System.Drawing.Image)(resources.GetObject("chkLandscapeFill.Glyph")));
            this.chkLandscapeFill.Id = 89;
            this.chkLandscapeFill.Name = "chkLandscapeFill";
            this.chkLandscapeFill.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.chkLandscapeFill.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkLandscapeFill_CheckedChanged);
            // 
            // mnuPortraitOptions
            // 
            this.mnuPortraitOptions.Caption = "Portrait Options";
            this.mnuPortraitOptions.Glyph = ((System.Drawing.Image)(resources.GetObject("mnuPortraitOptions.Glyph")));
            this.mnuPortraitOptions.Hint = "Control how portrait photos will be adjusted.";
            this.mnuPortraitOptions.Id = 87;
            this.mnuPortraitOptions.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.chkPortraitFit),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkPortraitFill)});
            this.mnuPortraitOptions.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.SmallImagesText;
            this.mnuPortraitOptions.Name = "mnuPortraitOptions";
            this.mnuPortraitOptions.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.mnuPortraitOptions.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            // 
            // chkPortraitFit
            // 
            this.chkPortraitFit.Caption = "Fit                                                                                " +
                "           ";
            this.chkPortraitFit.Description = "Resize the photos keeping the original aspect ratio, fitting to the height and" +
                " leaving white bars on either side.";
            this.chkPortraitFit.Glyph = ((System.Drawing.Image)(resources.GetObject("chkPortraitFit.Glyph")));
            this.chkPortraitFit.Id = 90;
            this.chkPortraitFit.Name = "chkPortraitFit";
            this.chkPortraitFit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.chkPortraitFit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkPortraitFit_CheckedChanged);
            // 
            // chkPortraitFill
            // 
            this.chkPortraitFill.Caption = "Fill";
            this.chkPortraitFill.Checked = true;
            this.chkPortraitFill.Description = "Resize the photos keeping the original aspect ratio, fitting to the width and cr" +
                "opping the bottom of the photos.";
            this.chkPortraitFill.Glyph = ((System.Drawing.Image)(resources.GetObject("chkPortraitFill.Glyph")));
            this.chkPortraitFill.Id = 91;
            this.chkPortraitFill.Name = "chkPortraitFill";
            this.chkPortraitFill.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.chkPortraitFill.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkPortraitFill_CheckedChanged);
            // 
            // btnAbout
            // 
            this.btnAbout.Caption = "About";
            this.btnAbout.Hint = "Product and version information.";
            this.btnAbout.Id = 96;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnAbout.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAbout_ItemClick);
            // 
            // mnuUsers
            // 
            this.mnuUsers.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.mnuUsers.Caption = "Users";
            this.mnuUsers.DropDownControl = this.popupMenuUsers;
            this.mnuUsers.Hint = "Change user options.";
            this.mnuUsers.Id = 97;
            this.mnuUsers.Name = "mnuUsers";
            this.mnuUsers.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.mnuUsers.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.mnuUsers.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkUsers_ItemClick);
            // 
            // popupMenuUsers
            // 
            this.popupMenuUsers.ItemLinks.Add(this.chkDisplayWithPhoto);
            this.popupMenuUsers.ItemLinks.Add(this.chkDisplayWithoutPhoto);
            this.popupMenuUsers.ItemLinks.Add(this.chkDisplayBoth);
            this.popupMenuUsers.Name = "popupMenuUsers";
            this.popupMenuUsers.Ribbon = this.ribMain;
            // 
            // chkDisplayWithPhoto
            // 
            this.chkDisplayWithPhoto.Caption = "With Photo";
            this.chkDisplayWithPhoto.Checked = true;
            this.chkDisplayWithPhoto.Id = 101;
            this.chkDisplayWithPhoto.Name = "chkDisplayWithPhoto";
            this.chkDisplayWithPhoto.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuUsers_CheckChanged);
            // 
            // chkDisplayWithoutPhoto
            // 
            this.chkDisplayWithoutPhoto.Caption = "Without Photo";
            this.chkDisplayWithoutPhoto.Id = 105;
            this.chkDisplayWithoutPhoto.Name = "chkDisplayWithoutPhoto";
            this.chkDisplayWithoutPhoto.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuUsers_CheckChanged);
            // 
            // chkDisplayBoth
            // 
            this.chkDisplayBoth.Caption = "Both";
            this.chkDisplayBoth.Hint = "Show";
            this.chkDisplayBoth.Id = 106;
            this.chkDisplayBoth.Name = "chkDisplayBoth";
            this.chkDisplayBoth.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuUsers_CheckChanged);
            // 
            // staticBlankForSeparatorPurposes
            // 
            this.staticBlankForSeparatorPurposes.Id = 111;
            this.staticBlankForSeparatorPurposes.Name = "staticBlankForSeparatorPurposes";
            this.staticBlankForSeparatorPurposes.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // cmbImageFormat
            // 
            this.cmbImageFormat.Caption = " Image Format";
            this.cmbImageFormat.Edit = this.repositoryItemComboBox3;
            this.cmbImageFormat.Hint = "Choose the format for images saved to and from the Active Directory";
            this.cmbImageFormat.Id = 114;
            this.cmbImageFormat.Name = "cmbImageFormat";
            this.cmbImageFormat.EditValueChanged += new System.EventHandler(this.cmbSaveAs_EditValueChanged);
            // 
            // repositoryItemComboBox3
            // 
            this.repositoryItemComboBox3.AutoHeight = false;
            this.repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox3.Items.AddRange(new object[] {
            "PNG",
            "JPG"});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            this.repositoryItemComboBox3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox3.UseParentBackground = true;
            // 
            // chkDisableAllProcessing
            // 
            this.chkDisableAllProcessing.CanOpenEdit = false;
            this.chkDisableAllProcessing.Caption = " Disable All Processing";
            this.chkDisableAllProcessing.Edit = this.repositoryItemCheckEdit9;
            this.chkDisableAllProcessing.EditValue = false;
            this.chkDisableAllProcessing.Hint = "Copy the photo to the Active Directory exactly as it is on disk.";
            this.chkDisableAllProcessing.Id = 117;
            this.chkDisableAllProcessing.Name = "chkDisableAllProcessing";
            this.chkDisableAllProcessing.Width = 20;
            this.chkDisableAllProcessing.EditValueChanged += new System.EventHandler(this.chkDisableAllProcessing_EditValueChanged);
            this.chkDisableAllProcessing.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDisableAllProcessing_ItemPress);
            // 
            // repositoryItemCheckEdit9
            // 
            this.repositoryItemCheckEdit9.Appearance.Options.UseBackColor = true;
            this.repositoryItemCheckEdit9.AppearanceFocused.Options.UseBackColor = true;
            this.repositoryItemCheckEdit9.AutoHeight = false;
            this.repositoryItemCheckEdit9.Caption = "";
            this.repositoryItemCheckEdit9.EditValueChangedDelay = 1;
            this.repositoryItemCheckEdit9.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.repositoryItemCheckEdit9.Name = "repositoryItemCheckEdit9";
            this.repositoryItemCheckEdit9.UseParentBackground = true;
            // 
            // btnSearch
            // 
            this.btnSearch.Caption = "Search...";
            this.btnSearch.Glyph = ((System.Drawing.Image)(resources.GetObject("btnSearch.Glyph")));
            this.btnSearch.Hint = "Search for users and groups.";
            this.btnSearch.Id = 118;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnSearch.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.btnSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnFind_ItemClick);
            // 
            // rpStandard
            // 
            this.rpStandard.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgAddRemovePictures,
            this.rpgViews,
            this.rpgImageProcessing,
            this.rpgFitAndFill,
            this.rpgSizing,
            this.rpgActiveDirectory});
            this.rpStandard.KeyTip = "S";
            this.rpStandard.Name = "rpStandard";
            this.rpStandard.Text = "Actions";
            // 
            // rpgAddRemovePictures
            // 
            this.rpgAddRemovePictures.ItemLinks.Add(this.btnAddSingle);
            this.rpgAddRemovePictures.ItemLinks.Add(this.btnAddMany);
            this.rpgAddRemovePictures.ItemLinks.Add(this.btnDelete);
            this.rpgAddRemovePictures.KeyTip = "A";
            this.rpgAddRemovePictures.Name = "rpgAddRemovePictures";
            this.rpgAddRemovePictures.ShowCaptionButton = false;
            this.rpgAddRemovePictures.Text = "Add/Remove Photos";
            // 
            // rpgViews
            // 
            this.rpgViews.ItemLinks.Add(this.mnuViews);
            this.rpgViews.ItemLinks.Add(this.mnuUsers);
            this.rpgViews.KeyTip = "V";
            this.rpgViews.Name = "rpgViews";
            this.rpgViews.ShowCaptionButton = false;
            this.rpgViews.Text = "Display";
            // 
            // rpgImageProcessing
            // 
            this.rpgImageProcessing.ItemLinks.Add(this.chkDisableAllProcessing);
            this.rpgImageProcessing.ItemLinks.Add(this.chkGreyScale);
            this.rpgImageProcessing.ItemLinks.Add(this.cmbImageFormat);
            this.rpgImageProcessing.Name = "rpgImageProcessing";
            this.rpgImageProcessing.ShowCaptionButton = false;
            this.rpgImageProcessing.Text = "Image Processing";
            // 
            // rpgFitAndFill
            // 
            this.rpgFitAndFill.ItemLinks.Add(this.mnuLandscapeOptions);
            this.rpgFitAndFill.ItemLinks.Add(this.mnuPortraitOptions);
            this.rpgFitAndFill.Name = "rpgFitAndFill";
            this.rpgFitAndFill.ShowCaptionButton = false;
            this.rpgFitAndFill.Text = "Fit and Fill";
            // 
            // rpgSizing
            // 
            this.rpgSizing.AllowMinimize = false;
            this.rpgSizing.ItemLinks.Add(this.chkKeepSize);
            this.rpgSizing.ItemLinks.Add(this.txtImageWidth);
            this.rpgSizing.ItemLinks.Add(this.txtImageHeight);
            this.rpgSizing.Name = "rpgSizing";
            this.rpgSizing.ShowCaptionButton = false;
            this.rpgSizing.Text = "Sizing";
            // 
            // rpgActiveDirectory
            // 
            this.rpgActiveDirectory.ItemLinks.Add(this.btnScanAD);
            this.rpgActiveDirectory.ItemLinks.Add(this.btnRefresh);
            this.rpgActiveDirectory.ItemLinks.Add(this.btnStop);
            this.rpgActiveDirectory.ItemLinks.Add(this.btnSearch);
            this.rpgActiveDirectory.ItemLinks.Add(this.btnOptions);
            this.rpgActiveDirectory.Name = "rpgActiveDirectory";
            this.rpgActiveDirectory.ShowCaptionButton = false;
            this.rpgActiveDirectory.Text = "Active Directory";
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            // 
            // repositoryItemCheckEdit3
            // 
            this.repositoryItemCheckEdit3.AutoHeight = false;
            this.repositoryItemCheckEdit3.Name = "repositoryItemCheckEdit3";
            // 
            // repositoryItemTextEdit4
            // 
            this.repositoryItemTextEdit4.AutoHeight = false;
            this.repositoryItemTextEdit4.Name = "repositoryItemTextEdit4";
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // repositoryItemPopupContainerEdit1
            // 
            this.repositoryItemPopupContainerEdit1.AutoHeight = false;
            this.repositoryItemPopupContainerEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemPopupContainerEdit1.Name = "repositoryItemPopupContainerEdit1";
            // 
            // repositoryItemTextEdit5
            // 
            this.repositoryItemTextEdit5.AutoHeight = false;
            this.repositoryItemTextEdit5.Name = "repositoryItemTextEdit5";
            // 
            // repositoryItemComboBox2
            // 
            this.repositoryItemComboBox2.AutoHeight = false;
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            // 
            // repositoryItemTextEdit6
            // 
            this.repositoryItemTextEdit6.AutoHeight = false;
            this.repositoryItemTextEdit6.Name = "repositoryItemTextEdit6";
            this.repositoryItemTextEdit6.UseParentBackground = true;
            // 
            // repositoryItemCheckEdit4
            // 
            this.repositoryItemCheckEdit4.Appearance.ForeColor = System.Drawing.Color.White;
            this.repositoryItemCheckEdit4.Appearance.Options.UseBackColor = true;
            this.repositoryItemCheckEdit4.Appearance.Options.UseForeColor = true;
            this.repositoryItemCheckEdit4.AppearanceFocused.BackColor = System.Drawing.Color.Violet;
            this.repositoryItemCheckEdit4.AppearanceFocused.BackColor2 = System.Drawing.Color.Violet;
            this.repositoryItemCheckEdit4.AppearanceFocused.BorderColor = System.Drawing.Color.Wheat;
            this.repositoryItemCheckEdit4.AppearanceFocused.ForeColor = System.Drawing.Color.DarkRed;
            this.repositoryItemCheckEdit4.AppearanceFocused.Options.UseBackColor = true;
            this.repositoryItemCheckEdit4.AppearanceFocused.Options.UseBorderColor = true;
            this.repositoryItemCheckEdit4.AppearanceFocused.Options.UseForeColor = true;
            this.repositoryItemCheckEdit4.AutoHeight = false;
            this.repositoryItemCheckEdit4.Caption = "";
            this.repositoryItemCheckEdit4.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.repositoryItemCheckEdit4.Name = "repositoryItemCheckEdit4";
            this.repositoryItemCheckEdit4.UseParentBackground = true;
            // 
            // repositoryItemCheckEdit6
            // 
            this.repositoryItemCheckEdit6.Appearance.Options.UseBackColor = true;
            this.repositoryItemCheckEdit6.AutoHeight = false;
            this.repositoryItemCheckEdit6.Name = "repositoryItemCheckEdit6";
            // 
            // repositoryItemTextEdit7
            // 
            this.repositoryItemTextEdit7.AutoHeight = false;
            this.repositoryItemTextEdit7.Name = "repositoryItemTextEdit7";
            this.repositoryItemTextEdit7.UseParentBackground = true;
            // 
            // txtSearch
            // 
            this.txtSearch.AutoHeight = false;
            this.txtSearch.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.TopCenter, ((System.Drawing.Image)(resources.GetObject("txtSearch.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true)});
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.UseParentBackground = true;
            // 
            // repositoryItemCheckEdit8
            // 
            this.repositoryItemCheckEdit8.AutoHeight = false;
            this.repositoryItemCheckEdit8.Name = "repositoryItemCheckEdit8";
            this.repositoryItemCheckEdit8.UseParentBackground = true;
            // 
            // imageListGallery
            // 
            this.imageListGallery.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListGallery.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListGallery.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imgListLarge
            // 
            this.imgListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgListLarge.ImageSize = new System.Drawing.Size(96, 96);
            this.imgListLarge.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imgListSmall
            // 
            this.imgListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgListSmall.ImageSize = new System.Drawing.Size(32, 32);
            this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // dlgBrowserFile
            // 
            this.dlgBrowserFile.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.bmp|JPEG (*.jpg, *.jpeg)|*.jpg;*.jpeg|PNG(" +
                "*.png)|*.png|BMP(*.bmp)|*.bmp|All Files(*.*)|*.*";
            // 
            // webBanner
            // 
            this.webBanner.AllowWebBrowserDrop = false;
            this.webBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBanner.IsWebBrowserContextMenuEnabled = false;
            this.webBanner.Location = new System.Drawing.Point(0, 0);
            this.webBanner.Name = "webBanner";
            this.webBanner.ScriptErrorsSuppressed = true;
            this.webBanner.ScrollBarsEnabled = false;
            this.webBanner.Size = new System.Drawing.Size(160, 736);
            this.webBanner.TabIndex = 12;
            this.webBanner.Url = new System.Uri("", System.UriKind.Relative);
            this.webBanner.WebBrowserShortcutsEnabled = false;
            // 
            // picWarning
            // 
            this.picWarning.Location = new System.Drawing.Point(5, 4);
            this.picWarning.Name = "picWarning";
            this.picWarning.Size = new System.Drawing.Size(19, 19);
            this.picWarning.TabIndex = 16;
            this.picWarning.TabStop = false;
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning.AutoEllipsis = true;
            this.lblWarning.Location = new System.Drawing.Point(26, 3);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(1058, 31);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = "Warning: There are multiple domain controllers (DCs) in your organization.  This" +
                " may lead to unexpected behaviour while replication is in progress.  To avoid th" +
                "is ";
            this.lblWarning.Click += new System.EventHandler(this.lblWarning_Click);
            // 
            // pnlView
            // 
            this.pnlView.AllowDrop = true;
            this.pnlView.BackColor = System.Drawing.Color.White;
            this.pnlView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlView.BackgroundImage")));
            this.pnlView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlView.Controls.Add(this.pnlWarningNoUsers);
            this.pnlView.Controls.Add(this.picProgress);
            this.pnlView.Controls.Add(this.lvUsers);
            this.pnlView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlView.Location = new System.Drawing.Point(0, 33);
            this.pnlView.Margin = new System.Windows.Forms.Padding(0);
            this.pnlView.Name = "pnlView";
            this.pnlView.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.pnlView.Size = new System.Drawing.Size(1089, 703);
            this.pnlView.TabIndex = 22;
            this.pnlView.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragDrop);
            this.pnlView.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragEnter);
            // 
            // pnlWarningNoUsers
            // 
            this.pnlWarningNoUsers.BackColor = System.Drawing.Color.Transparent;
            this.pnlWarningNoUsers.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlWarningNoUsers.Controls.Add(this.btnAddSingle2);
            this.pnlWarningNoUsers.Controls.Add(this.btnScanAD2);
            this.pnlWarningNoUsers.Controls.Add(this.btnAddMany2);
            this.pnlWarningNoUsers.Controls.Add(this.lblWarningNoUsers);
            this.pnlWarningNoUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWarningNoUsers.Location = new System.Drawing.Point(5, 0);
            this.pnlWarningNoUsers.Name = "pnlWarningNoUsers";
            this.pnlWarningNoUsers.Size = new System.Drawing.Size(1084, 703);
            this.pnlWarningNoUsers.TabIndex = 15;
            this.pnlWarningNoUsers.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragDrop);
            this.pnlWarningNoUsers.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragEnter);
            // 
            // btnAddSingle2
            // 
            this.btnAddSingle2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddSingle2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnAddSingle2.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAddSingle2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnAddSingle2.Location = new System.Drawing.Point(388, 321);
            this.btnAddSingle2.Name = "btnAddSingle2";
            this.btnAddSingle2.Size = new System.Drawing.Size(96, 97);
            this.btnAddSingle2.TabIndex = 12;
            this.btnAddSingle2.TabStop = false;
            this.btnAddSingle2.Text = "Add One Photo";
            this.btnAddSingle2.Tooltip = "Add one photo to a user.";
            this.btnAddSingle2.Click += new System.EventHandler(this.btnAddSingle2_Click);
            // 
            // btnScanAD2
            // 
            this.btnScanAD2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnScanAD2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnScanAD2.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnScanAD2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnScanAD2.Location = new System.Drawing.Point(592, 321);
            this.btnScanAD2.Name = "btnScanAD2";
            this.btnScanAD2.Size = new System.Drawing.Size(96, 97);
            this.btnScanAD2.TabIndex = 14;
            this.btnScanAD2.Text = "Scan AD";
            this.btnScanAD2.Tooltip = "Scan Active Directory for existing photos.";
            this.btnScanAD2.Click += new System.EventHandler(this.btnScanAD2_Click);
            // 
            // btnAddMany2
            // 
            this.btnAddMany2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddMany2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnAddMany2.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAddMany2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnAddMany2.Location = new System.Drawing.Point(490, 321);
            this.btnAddMany2.Name = "btnAddMany2";
            this.btnAddMany2.Size = new System.Drawing.Size(96, 97);
            this.btnAddMany2.TabIndex = 13;
            this.btnAddMany2.Text = "Add Multiple Photos";
            this.btnAddMany2.Tooltip = "Add multiple photos at one time.  This will try to resolve the photo name to a us" +
                "ername.";
            this.btnAddMany2.Click += new System.EventHandler(this.btnAddMany2_Click);
            // 
            // lblWarningNoUsers
            // 
            this.lblWarningNoUsers.AllowDrop = true;
            this.lblWarningNoUsers.BackColor = System.Drawing.Color.Transparent;
            this.lblWarningNoUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWarningNoUsers.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarningNoUsers.ForeColor = System.Drawing.Color.SlateGray;
            this.lblWarningNoUsers.Location = new System.Drawing.Point(0, 0);
            this.lblWarningNoUsers.Name = "lblWarningNoUsers";
            this.lblWarningNoUsers.Size = new System.Drawing.Size(1084, 703);
            this.lblWarningNoUsers.TabIndex = 1;
            this.lblWarningNoUsers.Text = "Drag photos here to add them to your AD or\r\nclick the \'Scan AD\' button to view the" +
                " existing photos in your AD.\r\n\r\n\r\n\r\n\r\n\r\n";
            this.lblWarningNoUsers.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblWarningNoUsers.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragDrop);
            this.lblWarningNoUsers.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragEnter);
            // 
            // picProgress
            // 
            this.picProgress.BackColor = System.Drawing.SystemColors.Window;
            this.picProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picProgress.Image = ((System.Drawing.Image)(resources.GetObject("picProgress.Image")));
            this.picProgress.InitialImage = null;
            this.picProgress.Location = new System.Drawing.Point(5, 0);
            this.picProgress.Name = "picProgress";
            this.picProgress.Size = new System.Drawing.Size(1084, 703);
            this.picProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picProgress.TabIndex = 16;
            this.picProgress.TabStop = false;
            this.picProgress.Visible = false;
            // 
            // lvUsers
            // 
            this.lvUsers.AllowDrop = true;
            this.lvUsers.BackColor = System.Drawing.SystemColors.Window;
            this.lvUsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colEmail,
            this.colJobTitle,
            this.colDepartment});
            this.lvUsers.ContextMenuStrip = this.contextMenuStrip1;
            this.lvUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvUsers.FullRowSelect = true;
            this.lvUsers.LargeImageList = this.imgListLarge;
            this.lvUsers.Location = new System.Drawing.Point(5, 0);
            this.lvUsers.Margin = new System.Windows.Forms.Padding(0);
            this.lvUsers.Name = "lvUsers";
            this.lvUsers.Size = new System.Drawing.Size(1084, 703);
            this.lvUsers.SmallImageList = this.imgListSmall;
            this.lvUsers.TabIndex = 10;
            this.lvUsers.UseCompatibleStateImageBehavior = false;
            this.lvUsers.View = System.Windows.Forms.View.Tile;
            this.lvUsers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvUsers_ColumnClick);
            this.lvUsers.SelectedIndexChanged += new System.EventHandler(this.lvUsers_SelectedIndexChanged);
            this.lvUsers.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragDrop);
            this.lvUsers.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragEnter);
            this.lvUsers.DoubleClick += new System.EventHandler(this.lvUsers_DoubleClick);
            this.lvUsers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvUsers_KeyDown);
            this.lvUsers.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvUsers_MouseDown);
            this.lvUsers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvUsers_MouseMove);
            this.lvUsers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvUsers_MouseUp);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            // 
            // colEmail
            // 
            this.colEmail.Text = "E-mail";
            // 
            // colJobTitle
            // 
            this.colJobTitle.Text = "Job Title";
            // 
            // colDepartment
            // 
            this.colDepartment.Text = "Department";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.toolStripMenuItem2,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripMenuItem1,
            this.deleteToolStripMenuItem,
            this.toolStripMenuItem3,
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(145, 154);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.refreshToolStripMenuItem.Text = "&Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(141, 6);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(141, 6);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(141, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.propertiesToolStripMenuItem.Text = "Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // pnlWarning
            // 
            this.pnlWarning.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlWarning.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlWarning.Controls.Add(this.lblWarning);
            this.pnlWarning.Controls.Add(this.picWarning);
            this.pnlWarning.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWarning.ForeColor = System.Drawing.Color.Black;
            this.pnlWarning.Location = new System.Drawing.Point(0, 0);
            this.pnlWarning.Name = "pnlWarning";
            this.pnlWarning.Size = new System.Drawing.Size(1089, 33);
            this.pnlWarning.TabIndex = 11;
            this.pnlWarning.Click += new System.EventHandler(this.pnlWarning_Click);
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlBanner.Controls.Add(this.webBanner);
            this.pnlBanner.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlBanner.Location = new System.Drawing.Point(1089, 126);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(160, 736);
            this.pnlBanner.TabIndex = 16;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.prgProgress,
            this.lblStatusProgress,
            this.lblStatusOU,
            this.lblStatusDC});
            this.statusStrip1.Location = new System.Drawing.Point(0, 862);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(1249, 22);
            this.statusStrip1.TabIndex = 24;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // prgProgress
            // 
            this.prgProgress.Name = "prgProgress";
            this.prgProgress.Size = new System.Drawing.Size(100, 16);
            this.prgProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.prgProgress.Visible = false;
            // 
            // lblStatusProgress
            // 
            this.lblStatusProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusProgress.Name = "lblStatusProgress";
            this.lblStatusProgress.Padding = new System.Windows.Forms.Padding(0, 0, 15, 0);
            this.lblStatusProgress.Size = new System.Drawing.Size(56, 17);
            this.lblStatusProgress.Text = "<sba>";
            this.lblStatusProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatusProgress.Visible = false;
            // 
            // lblStatusOU
            // 
            this.lblStatusOU.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusOU.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lblStatusOU.Name = "lblStatusOU";
            this.lblStatusOU.Size = new System.Drawing.Size(1234, 17);
            this.lblStatusOU.Spring = true;
            this.lblStatusOU.Text = "OU / Container: ";
            this.lblStatusOU.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatusDC
            // 
            this.lblStatusDC.AutoToolTip = true;
            this.lblStatusDC.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusDC.Name = "lblStatusDC";
            this.lblStatusDC.Size = new System.Drawing.Size(39, 17);
            this.lblStatusDC.Text = "<DC>";
            this.lblStatusDC.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblStatusDC.Visible = false;
            // 
            // pnlMainView
            // 
            this.pnlMainView.Controls.Add(this.pnlView);
            this.pnlMainView.Controls.Add(this.pnlWarning);
            this.pnlMainView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainView.Location = new System.Drawing.Point(0, 126);
            this.pnlMainView.Name = "pnlMainView";
            this.pnlMainView.Size = new System.Drawing.Size(1089, 736);
            this.pnlMainView.TabIndex = 25;
            this.pnlMainView.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragDrop);
            this.pnlMainView.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvUsers_DragEnter);
            // 
            // tmCopyFiles
            // 
            this.tmCopyFiles.Tick += new System.EventHandler(this.tmCopyFiles_Tick);
            // 
            // tmShowBanner
            // 
            this.tmShowBanner.Enabled = true;
            this.tmShowBanner.Tick += new System.EventHandler(this.tmShowBanner_Tick);
            // 
            // tmCloseForm
            // 
            this.tmCloseForm.Tick += new System.EventHandler(this.tmCloseForm_Tick);
            // 
            // ADBrowser
            // 
            this.AllowDrop = true;
            this.Appearance.Options.UseTextOptions = true;
            this.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.Word;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1249, 884);
            this.Controls.Add(this.pnlMainView);
            this.Controls.Add(this.pnlBanner);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.ribMain);
            this.Icon = Icons.Product;
            this.MinimumSize = new System.Drawing.Size(800, 756);
            this.Name = "ADBrowser";
            this.Ribbon = this.ribMain;
            this.Text = "Melmeto Outlook Photos";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ADBrowser_FormClosing);
            this.Load += new System.EventHandler(this.ADBrowser_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvUsers_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuViews)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
            this.pnlView.ResumeLayout(false);
            this.pnlWarningNoUsers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picProgress)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlWarning.ResumeLayout(false);
            this.pnlBanner.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.pnlMainView.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
