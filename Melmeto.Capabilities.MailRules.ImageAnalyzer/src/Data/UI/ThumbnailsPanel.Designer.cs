using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraPrinting;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance;
using System.Windows.Forms;

using System.Drawing;
using DevExpress.XtraLayout;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI
{
    partial class ThumbnailsPanel
    {
        private DevExpress.XtraEditors.SpinEdit navigatorEditor;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraGrid.GridControl gcImages;
        private DevExpress.XtraGrid.Views.Layout.LayoutView layoutView;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colID;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colOriginalFilename;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colFileSize;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colMailDirectionID;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colSubject;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colSentDate;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colBodyText;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colFrom;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colRecipientList;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colSize;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colAttachmentCount;
        private DevExpress.XtraGrid.Columns.LayoutViewColumn colFileData;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit imageEditor;
        private LayoutViewField layoutViewField_colID;
        private LayoutViewField layoutViewField_colOriginalFilename;
        private LayoutViewField layoutViewField_colFileSize;
        private LayoutViewField layoutViewField_colMailDirectionID;
        private LayoutViewField layoutViewField_colSubject;
        private LayoutViewField layoutViewField_colSentDate;
        private LayoutViewField layoutViewField_colBodyText;
        private LayoutViewField layoutViewField_colFrom;
        private LayoutViewField layoutViewField_colRecipientList;
        private LayoutViewField layoutViewField_colSize;
        private LayoutViewField layoutViewField_colAttachmentCount;
        private LayoutViewField layoutViewField_layoutViewColumn1;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
        private TabbedControlGroup TabbedGroup1;
        private LayoutControlGroup Group1;
        private LayoutControlGroup item1;
        protected DevExpress.Xpo.XPServerCollectionSource xpEvidenceData;
        protected System.Data.SQLite.SQLiteCommand sqGetMaxAttachmentCount;
        private DevExpress.Xpo.Session session;
        private Melmeto.Common.UI.DotNetBar.ContextMenuBar cmbGrid;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biGridContextMenu;
        private DevExpress.XtraEditors.ControlNavigator controlNavigator;

        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        // <summary> 
        // Required method for Designer support - do not modify 
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.xpEvidenceData = new DevExpress.Xpo.XPServerCollectionSource();
            this.session = new DevExpress.Xpo.Session();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.sqGetMaxAttachmentCount = new System.Data.SQLite.SQLiteCommand();
            this.gcImages = new DevExpress.XtraGrid.GridControl();
            this.layoutView = new DevExpress.XtraGrid.Views.Layout.LayoutView();
            this.colID = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colID = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colOriginalFilename = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colOriginalFilename = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colFileSize = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colFileSize = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colMailDirectionID = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colMailDirectionID = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colSubject = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colSubject = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colSentDate = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colSentDate = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colBodyText = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colBodyText = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colFrom = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colFrom = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colRecipientList = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colRecipientList = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colSize = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colSize = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colAttachmentCount = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_colAttachmentCount = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.colFileData = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
            this.layoutViewField_layoutViewColumn1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
            this.imageEditor = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.TabbedGroup1 = new DevExpress.XtraLayout.TabbedControlGroup();
            this.Group1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.item1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.cmbGrid = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
            this.biGridContextMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.controlNavigator = new DevExpress.XtraEditors.ControlNavigator();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpEvidenceData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.session)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colOriginalFilename)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFileSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMailDirectionID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSubject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSentDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colBodyText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colRecipientList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colAttachmentCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabbedGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Group1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.MaxItemId = 0;
            // 
            // xpEvidenceData
            // 
            this.xpEvidenceData.ObjectType = typeof(Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.SuspiciousMail);
            this.xpEvidenceData.Session = this.session;
            // 
            // toolTipController
            // 
            this.toolTipController.InitialDelay = 1000;
            this.toolTipController.ReshowDelay = 200;
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // sqGetMaxAttachmentCount
            // 
            this.sqGetMaxAttachmentCount.CommandText = "SELECT MAX(AttachmentCount)  FROM  SuspiciousMail";
            // 
            // gcImages
            // 
            this.gcImages.AllowRestoreSelectionAndFocusedRow = DevExpress.Utils.DefaultBoolean.True;
            this.gcImages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmbGrid.SetContextMenuEx(this.gcImages, this.biGridContextMenu);
            this.gcImages.DataSource = this.xpEvidenceData;
            this.gcImages.Location = new System.Drawing.Point(0, 0);
            this.gcImages.MainView = this.layoutView;
            this.gcImages.MenuManager = this.barManager;
            this.gcImages.Name = "gcImages";
            this.gcImages.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.imageEditor});
            this.gcImages.ServerMode = true;
            this.gcImages.Size = new System.Drawing.Size(600, 412);
            this.gcImages.TabIndex = 4;
            this.gcImages.ToolTipController = this.toolTipController;
            this.gcImages.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.layoutView});
            this.gcImages.Load += new System.EventHandler(this.ThumbnailsPanel_Load);
            this.gcImages.Resize += new System.EventHandler(this.gcImages_Resize);
            this.gcImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gcImages_KeyDown);
            // 
            // layoutView
            // 
            this.layoutView.ActiveFilterEnabled = false;
            this.layoutView.CardCaptionFormat = "Message: {0}";
            this.layoutView.CardHorzInterval = 0;
            this.layoutView.CardMinSize = new System.Drawing.Size(148, 137);
            this.layoutView.CardVertInterval = 0;
            this.layoutView.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.colID,
            this.colOriginalFilename,
            this.colFileSize,
            this.colMailDirectionID,
            this.colSubject,
            this.colSentDate,
            this.colBodyText,
            this.colFrom,
            this.colRecipientList,
            this.colSize,
            this.colAttachmentCount,
            this.colFileData});
            this.layoutView.DetailHeight = 128;
            this.layoutView.GridControl = this.gcImages;
            this.layoutView.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colID,
            this.layoutViewField_colOriginalFilename,
            this.layoutViewField_colFileSize,
            this.layoutViewField_colMailDirectionID,
            this.layoutViewField_colSubject,
            this.layoutViewField_colSentDate,
            this.layoutViewField_colBodyText,
            this.layoutViewField_colFrom,
            this.layoutViewField_colSize,
            this.layoutViewField_colRecipientList,
            this.layoutViewField_colAttachmentCount});
            this.layoutView.Name = "layoutView";
            this.layoutView.OptionsBehavior.AllowExpandCollapse = false;
            this.layoutView.OptionsBehavior.AllowPanCards = false;
            this.layoutView.OptionsBehavior.AllowRuntimeCustomization = false;
            this.layoutView.OptionsBehavior.Editable = false;
            this.layoutView.OptionsBehavior.ScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.layoutView.OptionsCustomization.AllowFilter = false;
            this.layoutView.OptionsCustomization.AllowSort = false;
            this.layoutView.OptionsCustomization.ShowResetShrinkButtons = false;
            this.layoutView.OptionsItemText.TextToControlDistance = 0;
            this.layoutView.OptionsSelection.MultiSelect = true;
            this.layoutView.OptionsView.AllowHotTrackFields = false;
            this.layoutView.OptionsView.CardsAlignment = DevExpress.XtraGrid.Views.Layout.CardsAlignment.Near;
            this.layoutView.OptionsView.ContentAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutView.OptionsView.ShowCardBorderIfCaptionHidden = false;
            this.layoutView.OptionsView.ShowCardExpandButton = false;
            this.layoutView.OptionsView.ShowCardLines = false;
            this.layoutView.OptionsView.ShowHeaderPanel = false;
            this.layoutView.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.MultiRow;
            this.layoutView.TemplateCard = this.layoutViewCard1;
            this.layoutView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.layoutView_CustomUnboundColumnData);
            this.layoutView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.layoutView_SelectionChanged);
            this.layoutView.VisibleRecordIndexChanged += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewVisibleRecordIndexChangedEventHandler(this.layoutView_VisibleRecordIndexChanged);
            this.layoutView.CustomCardLayout += new DevExpress.XtraGrid.Views.Layout.Events.LayoutViewCustomCardLayoutEventHandler(this.layoutView_CustomCardLayout);
            // 
            // colID
            // 
            this.colID.FieldName = "ID";
            this.colID.LayoutViewField = this.layoutViewField_colID;
            this.colID.Name = "colID";
            // 
            // layoutViewField_colID
            // 
            this.layoutViewField_colID.EditorPreferredWidth = 64;
            this.layoutViewField_colID.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colID.Name = "layoutViewField_colID";
            this.layoutViewField_colID.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colID.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colID.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colID.TextToControlDistance = 0;
            // 
            // colOriginalFilename
            // 
            this.colOriginalFilename.FieldName = "OriginalFilename";
            this.colOriginalFilename.LayoutViewField = this.layoutViewField_colOriginalFilename;
            this.colOriginalFilename.Name = "colOriginalFilename";
            // 
            // layoutViewField_colOriginalFilename
            // 
            this.layoutViewField_colOriginalFilename.EditorPreferredWidth = 64;
            this.layoutViewField_colOriginalFilename.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colOriginalFilename.Name = "layoutViewField_colOriginalFilename";
            this.layoutViewField_colOriginalFilename.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colOriginalFilename.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colOriginalFilename.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colOriginalFilename.TextToControlDistance = 0;
            // 
            // colFileSize
            // 
            this.colFileSize.FieldName = "FileSize";
            this.colFileSize.LayoutViewField = this.layoutViewField_colFileSize;
            this.colFileSize.Name = "colFileSize";
            // 
            // layoutViewField_colFileSize
            // 
            this.layoutViewField_colFileSize.EditorPreferredWidth = 64;
            this.layoutViewField_colFileSize.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colFileSize.Name = "layoutViewField_colFileSize";
            this.layoutViewField_colFileSize.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colFileSize.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colFileSize.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colFileSize.TextToControlDistance = 0;
            // 
            // colMailDirectionID
            // 
            this.colMailDirectionID.FieldName = "MailDirectionID";
            this.colMailDirectionID.LayoutViewField = this.layoutViewField_colMailDirectionID;
            this.colMailDirectionID.Name = "colMailDirectionID";
            // 
            // layoutViewField_colMailDirectionID
            // 
            this.layoutViewField_colMailDirectionID.EditorPreferredWidth = 64;
            this.layoutViewField_colMailDirectionID.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colMailDirectionID.Name = "layoutViewField_colMailDirectionID";
            this.layoutViewField_colMailDirectionID.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colMailDirectionID.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colMailDirectionID.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colMailDirectionID.TextToControlDistance = 0;
            // 
            // colSubject
            // 
            this.colSubject.FieldName = "Subject";
            this.colSubject.LayoutViewField = this.layoutViewField_colSubject;
            this.colSubject.Name = "colSubject";
            // 
            // layoutViewField_colSubject
            // 
            this.layoutViewField_colSubject.EditorPreferredWidth = 64;
            this.layoutViewField_colSubject.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colSubject.Name = "layoutViewField_colSubject";
            this.layoutViewField_colSubject.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colSubject.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colSubject.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colSubject.TextToControlDistance = 0;
            // 
            // colSentDate
            // 
            this.colSentDate.FieldName = "SentDate";
            this.colSentDate.LayoutViewField = this.layoutViewField_colSentDate;
            this.colSentDate.Name = "colSentDate";
            // 
            // layoutViewField_colSentDate
            // 
            this.layoutViewField_colSentDate.EditorPreferredWidth = 64;
            this.layoutViewField_colSentDate.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colSentDate.Name = "layoutViewField_colSentDate";
            this.layoutViewField_colSentDate.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colSentDate.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colSentDate.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colSentDate.TextToControlDistance = 0;
            // 
            // colBodyText
            // 
            this.colBodyText.FieldName = "BodyText";
            this.colBodyText.LayoutViewField = this.layoutViewField_colBodyText;
            this.colBodyText.Name = "colBodyText";
            // 
            // layoutViewField_colBodyText
            // 
            this.layoutViewField_colBodyText.EditorPreferredWidth = 64;
            this.layoutViewField_colBodyText.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colBodyText.Name = "layoutViewField_colBodyText";
            this.layoutViewField_colBodyText.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colBodyText.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colBodyText.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colBodyText.TextToControlDistance = 0;
            // 
            // colFrom
            // 
            this.colFrom.FieldName = "From";
            this.colFrom.LayoutViewField = this.layoutViewField_colFrom;
            this.colFrom.Name = "colFrom";
            // 
            // layoutViewField_colFrom
            // 
            this.layoutViewField_colFrom.EditorPreferredWidth = 64;
            this.layoutViewField_colFrom.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colFrom.Name = "layoutViewField_colFrom";
            this.layoutViewField_colFrom.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colFrom.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colFrom.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colFrom.TextToControlDistance = 0;
            // 
            // colRecipientList
            // 
            this.colRecipientList.FieldName = "RecipientList";
            this.colRecipientList.LayoutViewField = this.layoutViewField_colRecipientList;
            this.colRecipientList.Name = "colRecipientList";
            // 
            // layoutViewField_colRecipientList
            // 
            this.layoutViewField_colRecipientList.EditorPreferredWidth = 64;
            this.layoutViewField_colRecipientList.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colRecipientList.Name = "layoutViewField_colRecipientList";
            this.layoutViewField_colRecipientList.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colRecipientList.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colRecipientList.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colRecipientList.TextToControlDistance = 0;
            // 
            // colSize
            // 
            this.colSize.FieldName = "Size";
            this.colSize.LayoutViewField = this.layoutViewField_colSize;
            this.colSize.Name = "colSize";
            // 
            // layoutViewField_colSize
            // 
            this.layoutViewField_colSize.EditorPreferredWidth = 64;
            this.layoutViewField_colSize.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colSize.Name = "layoutViewField_colSize";
            this.layoutViewField_colSize.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colSize.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colSize.TextSize = new System.Drawing.Size(92, 20);
            this.layoutViewField_colSize.TextToControlDistance = 0;
            // 
            // colAttachmentCount
            // 
            this.colAttachmentCount.Caption = "Images";
            this.colAttachmentCount.FieldName = "AttachmentCount";
            this.colAttachmentCount.LayoutViewField = this.layoutViewField_colAttachmentCount;
            this.colAttachmentCount.Name = "colAttachmentCount";
            this.colAttachmentCount.OptionsColumn.AllowEdit = false;
            this.colAttachmentCount.OptionsColumn.AllowFocus = false;
            // 
            // layoutViewField_colAttachmentCount
            // 
            this.layoutViewField_colAttachmentCount.EditorPreferredWidth = 11;
            this.layoutViewField_colAttachmentCount.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_colAttachmentCount.MaxSize = new System.Drawing.Size(70, 16);
            this.layoutViewField_colAttachmentCount.MinSize = new System.Drawing.Size(50, 16);
            this.layoutViewField_colAttachmentCount.Name = "layoutViewField_colAttachmentCount";
            this.layoutViewField_colAttachmentCount.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_colAttachmentCount.Size = new System.Drawing.Size(148, 152);
            this.layoutViewField_colAttachmentCount.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_colAttachmentCount.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_colAttachmentCount.TextToControlDistance = 0;
            this.layoutViewField_colAttachmentCount.TextVisible = false;
            // 
            // colFileData
            // 
            this.colFileData.Caption = "Image";
            this.colFileData.ColumnEdit = this.imageEditor;
            this.colFileData.FieldName = "FileData";
            this.colFileData.LayoutViewField = this.layoutViewField_layoutViewColumn1;
            this.colFileData.Name = "colFileData";
            this.colFileData.OptionsColumn.AllowEdit = false;
            this.colFileData.OptionsColumn.AllowFocus = false;
            this.colFileData.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colFileData.OptionsColumn.ShowInCustomizationForm = false;
            this.colFileData.OptionsColumn.TabStop = false;
            this.colFileData.OptionsFilter.AllowFilter = false;
            // 
            // imageEditor
            // 
            this.imageEditor.Name = "imageEditor";
            this.imageEditor.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            // 
            // layoutViewField_layoutViewColumn1
            // 
            this.layoutViewField_layoutViewColumn1.EditorPreferredWidth = 128;
            this.layoutViewField_layoutViewColumn1.ImageToTextDistance = 0;
            this.layoutViewField_layoutViewColumn1.Location = new System.Drawing.Point(0, 0);
            this.layoutViewField_layoutViewColumn1.MaxSize = new System.Drawing.Size(128, 128);
            this.layoutViewField_layoutViewColumn1.MinSize = new System.Drawing.Size(128, 128);
            this.layoutViewField_layoutViewColumn1.Name = "layoutViewField_layoutViewColumn1";
            this.layoutViewField_layoutViewColumn1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewField_layoutViewColumn1.Size = new System.Drawing.Size(128, 128);
            this.layoutViewField_layoutViewColumn1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutViewField_layoutViewColumn1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutViewField_layoutViewColumn1.TextToControlDistance = 0;
            this.layoutViewField_layoutViewColumn1.TextVisible = false;
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "TemplateCard";
            this.layoutViewCard1.ExpandButtonLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.TabbedGroup1,
            this.item1});
            this.layoutViewCard1.Name = "layoutViewCard1";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutViewCard1.ShowInCustomizationForm = false;
            this.layoutViewCard1.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
            this.layoutViewCard1.Text = "TemplateCard";
            this.layoutViewCard1.TextLocation = DevExpress.Utils.Locations.Default;
            // 
            // TabbedGroup1
            // 
            this.TabbedGroup1.CustomizationFormText = "TabbedGroup1";
            this.TabbedGroup1.Location = new System.Drawing.Point(0, 0);
            this.TabbedGroup1.Name = "TabbedGroup1";
            this.TabbedGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.TabbedGroup1.SelectedTabPage = this.Group1;
            this.TabbedGroup1.SelectedTabPageIndex = 0;
            this.TabbedGroup1.ShowInCustomizationForm = false;
            this.TabbedGroup1.Size = new System.Drawing.Size(148, 136);
            this.TabbedGroup1.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.Group1});
            this.TabbedGroup1.Text = "TabbedGroup1";
            this.TabbedGroup1.TextLocation = DevExpress.Utils.Locations.Top;
            // 
            // Group1
            // 
            this.Group1.CustomizationFormText = "Group1";
            this.Group1.GroupBordersVisible = false;
            this.Group1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_layoutViewColumn1});
            this.Group1.Location = new System.Drawing.Point(0, 0);
            this.Group1.Name = "Group1";
            this.Group1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Group1.Size = new System.Drawing.Size(128, 128);
            this.Group1.Text = "Group1";
            this.Group1.TextVisible = false;
            // 
            // item1
            // 
            this.item1.CustomizationFormText = "item1";
            this.item1.GroupBordersVisible = false;
            this.item1.Location = new System.Drawing.Point(0, 136);
            this.item1.Name = "item1";
            this.item1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.item1.Size = new System.Drawing.Size(148, 4);
            this.item1.Text = "item1";
            this.item1.TextVisible = false;
            // 
            // cmbGrid
            // 
            this.cmbGrid.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biGridContextMenu});
            this.cmbGrid.Location = new System.Drawing.Point(99, 52);
            this.cmbGrid.Name = "cmbGrid";
            this.cmbGrid.Size = new System.Drawing.Size(149, 25);
            this.cmbGrid.Stretch = true;
            this.cmbGrid.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Windows7;
            this.cmbGrid.TabIndex = 5;
            this.cmbGrid.TabStop = false;
            // 
            // biGridContextMenu
            // 
            this.biGridContextMenu.AutoExpandOnClick = true;
            this.biGridContextMenu.ImagePaddingHorizontal = 8;
            this.biGridContextMenu.Name = "biGridContextMenu";
            this.biGridContextMenu.Text = "Grid Context Menu";
            // 
            // controlNavigator
            // 
            this.controlNavigator.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.controlNavigator.Buttons.Append.Visible = false;
            this.controlNavigator.Buttons.CancelEdit.Visible = false;
            this.controlNavigator.Buttons.Edit.Visible = false;
            this.controlNavigator.Buttons.EndEdit.Visible = false;
            this.controlNavigator.Buttons.First.Hint = "First Page";
            this.controlNavigator.Buttons.Last.Hint = "Last Page";
            this.controlNavigator.Buttons.Next.Hint = "Next record";
            this.controlNavigator.Buttons.NextPage.Hint = "Next Page";
            this.controlNavigator.Buttons.Prev.Hint = "Previous record";
            this.controlNavigator.Buttons.PrevPage.Hint = "Previous Page";
            this.controlNavigator.Buttons.Remove.Visible = false;
            this.controlNavigator.Location = new System.Drawing.Point(175, 412);
            this.controlNavigator.Name = "controlNavigator";
            this.controlNavigator.NavigatableControl = this.gcImages;
            this.controlNavigator.ShowToolTips = true;
            this.controlNavigator.Size = new System.Drawing.Size(250, 24);
            this.controlNavigator.TabIndex = 6;
            this.controlNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.Center;
            this.controlNavigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.controlNavigator_ButtonClick);
            // 
            // ThumbnailsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcImages);
            this.Controls.Add(this.cmbGrid);
            this.Controls.Add(this.controlNavigator);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ThumbnailsPanel";
            this.Size = new System.Drawing.Size(600, 436);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpEvidenceData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.session)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colOriginalFilename)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFileSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colMailDirectionID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSubject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSentDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colBodyText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colRecipientList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colAttachmentCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewField_layoutViewColumn1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabbedGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Group1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
