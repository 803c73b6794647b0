/*
 * Implements the main window, which lists directory user accounts, manages their photos and keeps
 * the user's settings between runs. On Load the form stays hidden while SettingsLoad fills the
 * shared static state and the Parms image options from saved settings, falling back to fixed
 * defaults if a saved enum value no longer parses. LoadingComplete then shows the multi-DC and
 * no-users warnings, sets the form Idle and makes it visible. SettingsFromUI copies the ribbon
 * editors back into Parms, and SettingsSave writes Parms, the static properties and the window
 * placement to the settings store. The CurrentDC setter and SetupSearchRoot both replace
 * LDESearchRoot, so the search root must be set before the DC is applied.
 */
namespace Melmeto.Products.OutlookPictures.UI
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using Melmeto.Common;
    using Melmeto.Common.Imaging;
    using Melmeto.Common.Win32;
    using Melmeto.DirectoryServices;
    using Melmeto.DirectoryServices.UI;
    using Melmeto.Products.OutlookPictures;
    using Melmeto.Products.OutlookPictures.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.DirectoryServices;
    using System.DirectoryServices.ActiveDirectory;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Melmeto.Common.UI;
    using System.Collections.Generic;
    using System.Runtime.InteropServices.ComTypes;

    public partial class ADBrowser : RibbonForm
    {
        /// <summary>
        /// Stored in Settings.Default.GroupBy; SettingsLoad turns on grouping only when the stored
        /// text equals this value, so any other text means no grouping.
        /// </summary>
        const string GroupByOrganizationalUnitSettingsString = "OrganizationalUnit";
        const string GroupByNoneSettingsString = "None";
        /// <summary>
        /// Wildcard patterns for the image files offered when adding photos; Load joins them into
        /// _extensions.
        /// </summary>
        string[] _extensionsArray = new string[] { "*.jpg", "*.jpeg", "*.png", "*.bmp" }; //it's what Exchange supports
        /// <summary>
        /// Starts empty and is filled once in Load by joining the patterns with no separator.
        /// </summary>
        string _extensions = string.Empty;

        string _bannerWebsite = "http://www.banners.example/inproductads/outlook-pictures/banner.aspx";
        private AsyncLocalDirectoryEntrySet _asyncLDESet;
        private object _asyncLDESetDoor = new object();
        Dictionary<string, ListViewGroup> _groups = new Dictionary<string, ListViewGroup>();
        int _indexFirstAdded = -1;
        List<string> _draggedFiles = new List<string>();
        /// <summary>
        /// The {0} placeholder is filled with ImportToAttribute in UIFromSettings, so the title
        /// shows which attribute the photos are read from and written to.
        /// </summary>
        const string _titleBarCaption = "Melmeto Outlook Photos - Displaying Photos From: {0}";

        private bool mouseInside;
        private string _adminUser;
        private string _adminPassword;
        private bool _addOneDoor;
        /// <summary>
        /// Backing field for Busy; compare and assign it only through the property, so that leaving
        /// the Scanning state stops the search and the buttons are refreshed.
        /// </summary>
        private BusyState _busy;
        private int _recordCount;
        private Point _downPos;
        private bool _mouseIsDown;

        private VistaListView lvUsers;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colEmail;
        private System.Windows.Forms.ColumnHeader colJobTitle;
        private System.Windows.Forms.ColumnHeader colDepartment;
        private DevComponents.DotNetBar.ButtonX btnAddSingle2;
        private DevComponents.DotNetBar.ButtonX btnScanAD2;
        private DevComponents.DotNetBar.ButtonX btnAddMany2;
        private System.Windows.Forms.Timer tmCopyFiles;
        private System.Windows.Forms.Panel pnlBanner;
        private System.Windows.Forms.Timer tmShowBanner;
        private System.Windows.Forms.Timer tmCloseForm;

        #region Properties

        /// <summary>
        /// Name of the domain controller that directory requests are bound to; an empty value means
        /// no specific controller.
        /// </summary>
        public static string CurrentDC
        {
            get
            {
                return _currentDC;
            }
            // Setting a non-empty name rebinds LDESearchRoot to the same object, found by its
            // ObjectGuid, on that controller. So LDESearchRoot must already be set before this
            // setter runs.
            set
            {
                _currentDC = value;
                // Null or empty only clears the field and leaves LDESearchRoot as it is.
                if (string.IsNullOrEmpty(_currentDC))
                {
                    return;
                }
                // Runs at most twice: first against the named controller, then, if that bind
                // throws, once more with no server after the name is cleared.
                while (true)
                {
                    try
                    {
                        // Reached only on the second pass, after a failed bind cleared _currentDC;
                        // it binds by GUID alone and lets the directory pick a server.
                        if (string.IsNullOrEmpty(_currentDC))
                        {
                            LDESearchRoot = LocalDirectoryEntry.Create(new DirectoryEntry(string.Format("LDAP://<GUID={0}>", LDESearchRoot.ObjectGuid)));
                        }
                        else
                        {
                            LDESearchRoot = LocalDirectoryEntry.Create(new DirectoryEntry(string.Format("LDAP://{0}/<GUID={1}>", _currentDC, LDESearchRoot.ObjectGuid)));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every failed bind is shown to the user. If the serverless retry also
                        // fails, the loop ends and LDESearchRoot keeps its previous value.
                        ExceptionMessageBox.Show(ex);
                        if (!string.IsNullOrEmpty(_currentDC))
                        {
                            // Clearing the field means the stored DC is empty after a failure, so
                            // SettingsSave will not persist the controller that could not be
                            // reached.
                            _currentDC = string.Empty;
                            continue;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Name of the directory attribute that photos go to. The defaults in SettingsLoad use
        /// "thumbnailPhoto", and the value also appears in the window title.
        /// </summary>
        public static string ImportToAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Read from and saved to Settings.Default.GroupBy through the two constants above, not as
        /// a boolean.
        /// </summary>
        public static bool GroupByOrganizationalUnit
        {
            get;
            set;
        }

        public static bool ShowingSearchResults
        {
            get;
            set;
        }

        /// <summary>
        /// Column index used for sorting the user list; SettingsLoad always resets it to 0, so the
        /// sort column is not kept between runs.
        /// </summary>
        public static int ListViewSorting
        {
            get;
            set;
        }

        public static bool ListViewSortingAscending
        {
            get;
            set;
        }

        public static string ExtraMatchingAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Changing the state from Scanning to anything else calls StopSearch before the new state
        /// is stored. Setting the same value again does nothing, so SetupButtons runs only on a
        /// real change.
        /// </summary>
        public BusyState Busy
        {
            get
            {
                return _busy;
            }
            set
            {
                if (value != _busy)
                {
                    if (_busy == BusyState.Scanning)
                    {
                        StopSearch();
                    }
                    _busy = value;
                    SetupButtons();
                }
            }
        }
        public int TotalFilesBeingProcessed
        {
            get;
            set;
        }
        #endregion

        #region Constructors and ancilliaries

        /// <summary>
        /// ForceInitialize makes the ribbon build its items now, so the glyphs and check states
        /// that Load assigns apply to ribbon items that already exist.
        /// </summary>
        public ADBrowser()
        {
            InitializeComponent();
            ribMain.ForceInitialize();
        }

        /// <summary>
        /// The form is hidden here and shown again only at the end of LoadingComplete, so the user
        /// does not see it while settings and warnings are applied.
        /// </summary>
        private void ADBrowser_Load(object sender, EventArgs e)
        {
            this.Hide();
            btnAddSingle.LargeGlyph = Icons.id_card_add.ToLargeBitmap();
            btnAddSingle.Glyph = Icons.id_card_add.ToSmallBitmap();

            btnAddMany.LargeGlyph = Icons.id_card_add_many.ToLargeBitmap();
            btnAddMany.Glyph = Icons.id_card_add_many.ToSmallBitmap();

            btnDelete.LargeGlyph = Icons.id_card_delete.ToLargeBitmap();
            btnDelete.Glyph = Icons.id_card_delete.ToSmallBitmap();

            mnuViews.LargeGlyph = Icons.monitor_rgb.ToLargeBitmap();
            mnuViews.Glyph = Icons.monitor_rgb.ToSmallBitmap();

            mnuUsers.LargeGlyph = Icons.painting.ToLargeBitmap();
            mnuUsers.Glyph = Icons.painting.ToSmallBitmap();

            btnScanAD.LargeGlyph = Icons.book_blue_view.ToLargeBitmap();
            btnScanAD.Glyph = Icons.book_blue_view.ToSmallBitmap();

            btnRefresh.LargeGlyph = Icons.refresh.ToLargeBitmap();
            btnRefresh.Glyph = Icons.refresh.ToSmallBitmap();

            btnStop.LargeGlyph = Icons.sign_stop.ToLargeBitmap();
            btnStop.Glyph = Icons.sign_stop.ToSmallBitmap();

            btnOptions.LargeGlyph = Icons.book_blue_edit.ToLargeBitmap();
            btnOptions.Glyph = Icons.book_blue_edit.ToSmallBitmap();

            btnAbout.LargeGlyph = Icons.about.ToLargeBitmap();
            btnAbout.Glyph = Icons.about.ToSmallBitmap();

            btnAddSingle2.Image = Icons.id_card_add.ToBitmap();
            btnAddMany2.Image = Icons.id_card_add_many.ToBitmap();
            btnScanAD2.Image = Icons.book_blue_view.ToBitmap();

            // The worker is wired up but never started: the two handlers are called directly with
            // null arguments instead, so loading runs on the UI thread before Load returns.
            BackgroundWorker settingsLoadWorker = new BackgroundWorker();
            settingsLoadWorker.DoWork += new DoWorkEventHandler(SettingsLoad);
            settingsLoadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadingComplete);
            SettingsLoad(null, null);
            LoadingComplete(null, null);

            dlgBrowserFolder.ShowNewFolderButton = false;

            //build a string with the supported extensions so the directory-parsing functions can be a bit simpler
            foreach (string s in _extensionsArray)
            {
                // With the four patterns this gives "*.jpg*.jpeg*.png*.bmp".
                _extensions += s;
            }
        }

        /// <summary>
        /// Shows the yellow warning panel when the forest has more than one domain controller and
        /// none has been chosen, and hides it otherwise.
        /// </summary>
        public void SetWarningMultiDC()
        {
            // The controller list is filled only while it is empty, so the forest is queried once
            // and later calls only re-evaluate the panel.
            if (DomainControllers.Count == 0)
            {
                try
                {
                    foreach (Domain domain in Forest.GetForest(new DirectoryContext(DirectoryContextType.Forest)).Domains)
                    {
                        // A domain whose controllers cannot be listed is skipped so the other
                        // domains still count; if the forest itself cannot be read, the list stays
                        // empty and the panel is hidden.
                        try
                        {
                            foreach (DomainController dc in domain.DomainControllers)
                            {
                                DomainControllers.Add(dc);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            // Example: three controllers and CurrentDC empty shows the warning; three controllers
            // with CurrentDC set hides it.
            if (DomainControllers.Count > 1 && string.IsNullOrEmpty(CurrentDC))
            {
                pnlWarning.BackColor = Color.LightYellow;
                lblWarning.Text = "Warning: There are multiple domain controllers (DCs) in your organization.  This may lead to unexpected behaviour while replication is in progress.  To avoid this click here to select a specific domain controller to work with.";
                picWarning.Image = Icons.sign_warning.ToSmallBitmap();
                pnlWarning.Visible = true;
            }
            else if (DomainControllers.Count > 1 && !string.IsNullOrEmpty(CurrentDC))
            {
                // The warning text and image are kept here, so only the panel's visibility changes
                // once a controller has been picked.
                pnlWarning.Visible = false;
            }
            else
            {
                // Zero or one controller: nothing can be out of step, so the warning is cleared
                // completely.
                pnlWarning.Visible = false;
                lblWarning.Text = string.Empty;
                picWarning.Image = null;
            }
        }

        /// <summary>
        /// Checks that the remote banner page answers before loading it into the browser control,
        /// so an unreachable page shows the local banner instead of a browser error page.
        /// </summary>
        void ShowBanner()
        {
            try
            {
                // This first request only checks reachability; its response is not read or used
                // further.
                using (HttpWebResponse response = WebRequest.Create(_bannerWebsite).GetResponse() as HttpWebResponse)
                {
                    if (response != null && response.StatusCode == HttpStatusCode.OK)
                    {
                        // The executing assembly's full name is sent as the User-Agent header.
                        webBanner.Navigate(_bannerWebsite, null, null, string.Format("User-Agent: {0}", Assembly.GetExecutingAssembly().FullName));
                    }
                    else
                    {
                        // Any non-OK status falls back to the local page. Exceptions other than
                        // WebException are not caught here.
                        ShowBannerOffline();
                    }
                }
            }
            catch (WebException)
            {
                ShowBannerOffline();
            }
        }

        void ShowBannerOffline()
        {
            webBanner.Url = new Uri("opres:banner.htm");
        }

        /// <summary>
        /// Its signature matches DoWork, but Load calls it directly with nulls. Enum.Parse on a
        /// stored name that no longer matches throws ArgumentException, and every setting then
        /// falls back to the defaults in the catch block.
        /// </summary>
        void SettingsLoad(object obj, DoWorkEventArgs doWorkEventArgs)
        {
            try
            {
                // A negative stored width or height becomes 96; for example, stored -1 by 120
                // gives 96 by 120. Zero is kept as it is.
                Parms.Size = new System.Drawing.Size(Settings.Default.ImageWidth < 0 ? 96 : Settings.Default.ImageWidth, Settings.Default.ImageHeight < 0 ? 96 : Settings.Default.ImageHeight);
                Parms.LandscapeMode = (LandscapeMode)Enum.Parse(typeof(LandscapeMode), Settings.Default.LandscapeMode);
                Parms.PortraitMode = (PortraitMode)Enum.Parse(typeof(PortraitMode), Settings.Default.PortraitMode);
                Parms.Greyscale = Settings.Default.Greyscale;
                IncludeSubfolders = Settings.Default.IncludeSubFolders;
                ShowDisabled = Settings.Default.ShowDisabled;
                Parms.KeepSize = Settings.Default.KeepSize;
                DisplayUsersWithOrWithoutPhoto = (DisplayUsersWithOrWithoutPhotoOptions)Enum.Parse(typeof(DisplayUsersWithOrWithoutPhotoOptions), Settings.Default.DisplayUsersWithOrWithoutPhoto);
                ImportToAttribute = Settings.Default.ImportToAttribute;
                // Any stored text other than the OU constant, including the none constant, turns
                // grouping off.
                GroupByOrganizationalUnit = Settings.Default.GroupBy == GroupByOrganizationalUnitSettingsString;
                Parms.DisableAllPreprocessing = Settings.Default.DisableAllPreprocessing;
                Parms.ImageFormat = (ImageFormatsAvailiable)Enum.Parse(typeof(ImageFormatsAvailiable), Settings.Default.ImageFormat);
                ExtraMatchingAttribute = Settings.Default.ExtraMatchingAttribute;
                // The search root must be set before CurrentDC below, because the DC setter
                // rebinds LDESearchRoot by its ObjectGuid.
                SetupSearchRoot(Settings.Default.OU);
                // This rebinds the root from the line above onto the saved controller; an empty
                // value leaves the root unchanged.
                CurrentDC = string.IsNullOrEmpty(Settings.Default.DC) ? string.Empty : Settings.Default.DC;
                ListViewSorting = 0;
                ListViewSortingAscending = true;
                UIFromSettings();
            }
            catch (ArgumentException)
            {
                // Defaults used when any stored value fails to parse, including an
                // ArgumentException rethrown by SetupSearchRoot. Values already assigned in the
                // try block are overwritten.
                Parms.Size = new System.Drawing.Size(96, 96);
                Parms.LandscapeMode = LandscapeMode.Fill;
                Parms.PortraitMode = PortraitMode.Fit;
                Parms.Greyscale = false;
                IncludeSubfolders = true;
                ShowDisabled = true;
                Parms.KeepSize = false;
                DisplayUsersWithOrWithoutPhoto = DisplayUsersWithOrWithoutPhotoOptions.WithoutPhoto;
                ImportToAttribute = "thumbnailPhoto";
                GroupByOrganizationalUnit = true;
                Parms.DisableAllPreprocessing = false;
                Parms.ImageFormat = ImageFormatsAvailiable.PNG;
                ExtraMatchingAttribute = string.Empty;

                SetupSearchRoot(Guid.Empty);
                CurrentDC = string.Empty;
                lvUsers.View = System.Windows.Forms.View.Tile;
            }
        }

        /// <summary>
        /// An empty GUID means the whole current domain. Any other GUID binds that object, loading
        /// only its ou and displayname, as the search root.
        /// </summary>
        private static void SetupSearchRoot(Guid searchRootGuid)
        {
            if (searchRootGuid.Equals(Guid.Empty))
            {
                LDESearchRoot = LocalDirectoryDomain.CurrentDomain;
            }
            else
            {
                try
                {
                    string[] propertiesToLoad = new string[] { "ou", "displayname" };
                    LDESearchRoot = LocalDirectoryEntry.Create(searchRootGuid, propertiesToLoad);

                    // An empty distinguished name means the object was not found, so the search
                    // falls back to the current domain.
                    if (string.IsNullOrEmpty(LDESearchRoot.DistinguishedName))
                    {
                        LDESearchRoot = LocalDirectoryDomain.CurrentDomain;
                    }
                }
                catch (ArgumentException)
                {
                    // Passed on to SettingsLoad, which then applies the full set of defaults.
                    throw;
                }
                catch (Exception ex)
                {
                    // Other errors are only shown to the user. LDESearchRoot keeps whatever it
                    // held before, which at startup may not have been set yet.
                    ExceptionMessageBox.Show(ex);
                }
            }
        }

        /// <summary>
        /// Its signature matches RunWorkerCompleted, but Load calls it directly; Invoke runs the
        /// body on the UI thread, and on that thread it runs straight away.
        /// </summary>
        void LoadingComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke(new MethodInvoker(() =>
            {
                SetWarningMultiDC();
                SetWarningNoneFound();
                StatusBarUpdate(null);
                statusStrip1.BackColor = Color.FromArgb(194, 217, 247);
                // Setting Idle also runs SetupButtons through the Busy setter, so the buttons
                // match the loaded settings before the form appears.
                Busy = BusyState.Idle;
                this.Visible = true;
                this.Activate();
            }));
        }

        /// <summary>
        /// Pushes Parms and the saved view and window placement into the ribbon editors and the
        /// form; when called from another thread it re-runs itself on the UI thread.
        /// </summary>
        void UIFromSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UIFromSettings));
            }
            else
            {
                txtImageHeight.EditValue = Parms.Size.Height;
                txtImageWidth.EditValue = Parms.Size.Width;
                chkLandscapeFill.Checked = Parms.LandscapeMode == LandscapeMode.Fill;
                chkLandscapeFit.Checked = Parms.LandscapeMode == LandscapeMode.Fit;
                chkPortraitFill.Checked = Parms.PortraitMode == PortraitMode.Fill;
                chkPortraitFit.Checked = Parms.PortraitMode == PortraitMode.Fit;
                chkGreyScale.EditValue = Parms.Greyscale;
                chkKeepSize.EditValue = Parms.KeepSize;
                chkDisableAllProcessing.EditValue = Parms.DisableAllPreprocessing;
                cmbImageFormat.EditValue = Parms.ImageFormat.ToString();
                // The saved view name must match a View enum member, or Enum.Parse throws
                // ArgumentException.
                lvUsers.View = (View)Enum.Parse(typeof(View), Settings.Default.View);
                lvUsers.SortingHeaders = ListViewSortingAscending ? SortOrder.Ascending : SortOrder.Descending;
                TickView();
                TickPhotoOptions(DisplayUsersWithOrWithoutPhoto);
                btnGroupByOrganizationalUnit.Checked = GroupByOrganizationalUnit; 
                Text = string.Format(_titleBarCaption, ImportToAttribute);
                // A maximized window is restored as maximized and the saved bounds are ignored;
                // otherwise the last saved position and size are applied.
                if (Settings.Default.AppSizeMaximixed == FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    try
                    {
                        Left = Settings.Default.AppLocationLeft;
                        Top = Settings.Default.AppLocationTop;
                        Height = Settings.Default.AppSizeHeight;
                        Width = Settings.Default.AppSizeWidth;
                    }
                    catch (NullReferenceException)
                    {
                        //The config file is empty
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ribbon editors back into Parms only; nothing is saved until SettingsSave runs.
        /// </summary>
        void SettingsFromUI()
        {
            // int.Parse throws FormatException if a size box holds non-numeric text, and the
            // boxes' values are then not applied to Parms.
            System.Drawing.Size newSize = new System.Drawing.Size(int.Parse(txtImageWidth.EditValue.ToString()), int.Parse(txtImageHeight.EditValue.ToString()));
            Parms.Size = newSize;
            Parms.LandscapeMode = chkLandscapeFill.Checked ? LandscapeMode.Fill : LandscapeMode.Fit;
            Parms.PortraitMode = chkPortraitFill.Checked ? PortraitMode.Fill : PortraitMode.Fit;
            Parms.Greyscale = (bool)chkGreyScale.EditValue;
            Parms.KeepSize = (bool)chkKeepSize.EditValue;
        }

        /// <summary>
        /// Writes Parms, the static properties, the view and the window placement to the settings
        /// store, in the same forms that SettingsLoad and UIFromSettings read back.
        /// </summary>
        void SettingsSave()
        {
            Settings.Default.ImageHeight = Parms.Size.Height;
            Settings.Default.ImageWidth = Parms.Size.Width;
            Settings.Default.LandscapeMode = Parms.LandscapeMode.ToString();
            Settings.Default.PortraitMode = Parms.PortraitMode.ToString();
            Settings.Default.Greyscale = Parms.Greyscale;
            Settings.Default.ShowDisabled = ShowDisabled;
            Settings.Default.IncludeSubFolders = IncludeSubfolders;
            Settings.Default.KeepSize = Parms.KeepSize;
            // An entry with no distinguished name is stored as Guid.Empty, which SetupSearchRoot
            // reads back as the current domain.
            Settings.Default.OU = string.IsNullOrEmpty(LDESearchRoot.DistinguishedName) ? Guid.Empty : LDESearchRoot.ObjectGuid;
            Settings.Default.DC = CurrentDC;
            Settings.Default.View = lvUsers.View.ToString();
            Settings.Default.DisplayUsersWithOrWithoutPhoto = DisplayUsersWithOrWithoutPhoto.ToString();
            Settings.Default.ImportToAttribute = ImportToAttribute;
            Settings.Default.GroupBy = GroupByOrganizationalUnit ? GroupByOrganizationalUnitSettingsString : GroupByNoneSettingsString;
            Settings.Default.DisableAllPreprocessing = Parms.DisableAllPreprocessing;
            Settings.Default.ImageFormat = Parms.ImageFormat.ToString();
            Settings.Default.ExtraMatchingAttribute = ExtraMatchingAttribute;

            //if user opens app then minimizes then closes window, location and size are zero'd
            if (WindowState != FormWindowState.Minimized)
            {
                Settings.Default.AppLocationLeft = Left;
                Settings.Default.AppLocationTop = Top;
                Settings.Default.AppSizeHeight = Height;
                Settings.Default.AppSizeWidth = Width;
                Settings.Default.AppSizeMaximixed = WindowState;
            }

            // Nothing is written to disk until this call, so an exception above leaves the
            // previously saved settings unchanged.
            Settings.Default.Save();
        }
        #endregion
        #region UI Event Handlers

        #region Menu (button) Clicks
        private void btnAddSingle_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddPictureOne();
        }

        private void btnAddMany_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddPictureMany();
        }

        /// <summary>
        /// Changes only what is shown locally: the wrapper's picture becomes the silhouette, and
        /// the list item is redrawn from that picture's stream.
        /// </summary>
        void QuoteDeleteUnquoteListViewImage(ListViewItem lvItem)
        {
            //Find out who has the picture, reset their image to the silhouette, then set the image in the LV itself to the silhouette
            UserWrapper wrapper = (UserWrapper)lvItem.Tag;
            // Items without a UserWrapper in their Tag are left unchanged.
            if (wrapper != null)
            {
                // The silhouette is chosen from the entry's object type, and its BackingStream is
                // then used to redraw this same list item.
                wrapper.Picture.SetSilhouetteImage(wrapper.LDE.ObjectType);
                AddListViewImage(wrapper, wrapper.Picture.BackingStream, lvItem);
            }
        }
        #endregion
        #endregion
    }
}
