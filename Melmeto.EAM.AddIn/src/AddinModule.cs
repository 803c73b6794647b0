/*
 * Outlook add-in module, built on Add-in Express, that prepares the add-in when it initializes and
 * saves its address cache when Outlook quits. On initialize it picks the event-log source, hooks
 * new inspectors, creates the shared static Settings, and builds the SmtpAddressManager. That
 * manager is given a per-user AppData cache file path and the session's primary SMTP address,
 * which is resolved through a chain of Outlook COM objects that are all released afterwards.
 * Settings and SmtpAddressManager must exist before QueryType is read or Quit is handled.
 * GetActiveItems collects mail and meeting items from open inspectors and the explorer selection,
 * and inline-response events from Outlook are re-raised as this module's own events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Melmeto.Diagnostics;
using Melmeto.IdentityManager.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Application = System.Windows.Forms.Application;
using Exception = System.Exception;
using NameSpace = Microsoft.Office.Interop.Outlook.NameSpace;
using Selection = Microsoft.Office.Interop.Outlook.Selection;
using Settings = Melmeto.EAM.OutlookSupport.Configuration.Settings;

namespace Melmeto.EAM.AddIn
{
	[ProgId("EAM.AddinModule")]
	[Guid("29AF2484-C044-4947-8954-29639848BEB5")]
	public sealed partial class AddinModule : ADXAddinModule
	{
	    /// <summary>
	    /// Upper bound on explorer-selected items that GetActiveItems takes; with 350 items
	    /// selected only the first 200 are examined, and with 30 selected all 30 are.
	    /// </summary>
	    internal const int ExplorerSelectionActiveMaximum = 200;

	    /// <summary>
	    /// Per-user registry key checked by UseApplicationEventSource; when absent, the
	    /// product-specific event source is used.
	    /// </summary>
	    private const string UseApplicationEventSourceKeyName = @"HKEY_CURRENT_USER\SOFTWARE\Melmeto Ltd\Email Alias Manager";

	    /// <summary>
	    /// DWORD value under the key above; only the value 1 switches logging to the generic
	    /// Application source.
	    /// </summary>
	    private const string UseApplicationEventSourceValueName = "UseApplicationEventSource";

	    /// <summary>
	    /// Assigned in AddinModuleAddinInitialize and shut down in AddInShutdown, so it is null
	    /// before initialization finishes.
	    /// </summary>
	    internal OutlookSupport.SmtpAddressManager SmtpAddressManager;

		/// <summary>
		/// True only when Outlook's major version number parsed at initialize is 14.
		/// </summary>
		private bool _isOutlook2010;

        /// <summary>
        /// Static backing field for Settings; stays null until AddinModuleAddinInitialize creates
        /// it.
        /// </summary>
        private static Settings _Settings;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Designer-created forms manager that owns the two form collection items below and is
		/// bound to this module in InitializeComponent.
		/// </summary>
		private ADXOlFormsManager adxOlFormsManager1;
		/// <summary>
		/// Inspector form item that shows InspectorForm horizontally in mail inspectors.
		/// </summary>
		private ADXOlFormsCollectionItem adxOlFormsCollectionItem1;
		/// <summary>
		/// Reading-pane form item for mail items in explorers, cached per folder.
		/// </summary>
		private ADXOlFormsCollectionItem adxOlFormsCollectionItem2;
		/// <summary>
		/// Outlook application events: Quit triggers shutdown, and the inline-response events are
		/// forwarded.
		/// </summary>
		private ADXOutlookAppEvents adxOutlookAppEvents1;

		/// <summary>
		/// GetCurrentUser makes at most 5 attempts, sleeping DelayBetweenRetriesInSeconds between
		/// failures, so up to about 4 seconds of waiting before the last exception is rethrown.
		/// </summary>
		private const int RetriesForGetCurrentUser = 5;
		private const int DelayBetweenRetriesInSeconds = 1;

        /// <summary>
        /// Hash codes of inspectors whose current item was a MailItem when they appeared; entries
        /// are only added here, with no duplicate check.
        /// </summary>
        internal readonly List<int> KnownMailInspectors = new List<int>();

		public AddinModule()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "AddinModule constructing ...");
			// Visual styles are enabled before InitializeComponent creates the designer components
			// and before any add-in forms are shown.
			Application.EnableVisualStyles();
			InitializeComponent();
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... AddinModule constructed");
		}

	    /// <summary>
	    /// Raised with a null argument when Outlook closes an inline response in an explorer.
	    /// </summary>
	    public event InlineResponseClosedHandler InlineResponseClosed;

	    /// <summary>
	    /// Raised with a null argument when Outlook starts an inline response in an explorer.
	    /// </summary>
	    public event InlineResponseStartedHandler InlineResponseStarted;
        
	    /// <summary>
	    /// Null when the base module's current instance is not an AddinModule.
	    /// </summary>
	    public static AddinModule CurrentInstance => ADXAddinModule.CurrentInstance as AddinModule;

	    /// <summary>
	    /// Returns AD when settings ask for Active Directory proxy addresses, otherwise NoQuery; it
	    /// reads Settings, so initialization must have run first.
	    /// </summary>
	    public static OutlookSupport.AddressQueryType QueryType
	    {
	        get
	        {
                if (!Settings.IncludeADProxyAddresses)
                {
                    return OutlookSupport.AddressQueryType.NoQuery;
	            }
	                
	            return OutlookSupport.AddressQueryType.AD;
	        }
	    }

	    /// <summary>
	    /// Null when the host is not an Outlook _Application.
	    /// </summary>
	    public _Application OutlookApp => HostApplication as _Application;

		internal bool IsOutlook2010 => _isOutlook2010;

	    /// <summary>
	    /// Walks Application, Session, Accounts, CurrentUser and AddressEntry, and throws after
	    /// logging at the first null link. A plain SMTP entry yields its Address directly; any
	    /// other entry type is resolved to an ExchangeUser, whose PrimarySmtpAddress is returned.
	    /// Exceptions are not caught here, so they reach the caller.
	    /// </summary>
	    internal string SessionExchangeAccountPrimarySmtpAddress
	    {
	        get
	        {
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "AddinModule getting SessionExchangeAccountPrimarySmtpAddress...");

                var smtpAddress = string.Empty;
                NameSpace session = null;
                Accounts accounts = null;
                Recipient currentUser = null;
                AddressEntry currentUserAddressEntry = null;
                ExchangeUser exchangeUser = null;

                try
                {
						if(OutlookApp == null)
						{
							Logger.DebugMessage("IdentityManager.OutlookAddIn", "_TheOutlookApplication is null");
							throw new ArgumentNullException("Microsoft.Office.Interop.Outlook.Application: _TheOutlookApplication");
						}

			            session = OutlookApp.Session;
						if(session == null)
						{
							Logger.DebugMessage("IdentityManager.OutlookAddIn", "_TheOutlookApplication.Session is null");
							throw new ArgumentNullException("_TheOutlookApplication.Session");
						}

						accounts = session.Accounts;
						if(accounts == null)
						{
							Logger.DebugMessage("IdentityManager.OutlookAddIn", "_TheOutlookApplication.Session.Accounts is null");
							throw new ArgumentNullException("_TheOutlookApplication.Session.Accounts");
						}

						// CurrentUser is read with retries because reading it can throw while the
						// session is still becoming available.
						currentUser = GetCurrentUser(session);
						if(currentUser == null)
						{
							Logger.DebugMessage("IdentityManager.OutlookAddIn", "_TheOutlookApplication.Session.CurrentUser is null");
							throw new ArgumentNullException("_TheOutlookApplication.Session.CurrentUser is null");
						}

						currentUserAddressEntry = currentUser.AddressEntry;
						if(currentUserAddressEntry == null)
						{
							Logger.DebugMessage("IdentityManager.OutlookAddIn", "_TheOutlookApplication.Session.CurrentUser.AddressEntry is null");
							throw new ArgumentNullException("_TheOutlookApplication.Session.CurrentUser.AddressEntry is null");
						}

                    // SMTP entries already carry a usable address, whereas Exchange entries hold
                    // an internal address that needs the ExchangeUser lookup.
                    if (currentUserAddressEntry.AddressEntryUserType == OlAddressEntryUserType.olSmtpAddressEntry)
                    {
                        smtpAddress = currentUserAddressEntry.Address;
                    }
                    else
                    {
                        exchangeUser = currentUserAddressEntry.GetExchangeUser();
                        if (exchangeUser == null)
                        {
                            Logger.DebugMessage("IdentityManager.OutlookAddIn", "Failed to get reference to current ExchangeUser object");
                            throw new InvalidOperationException("session.CurrentUser.AddressEntry.GetExchangeUser() returned null");
                        }

                        smtpAddress = exchangeUser.PrimarySmtpAddress;
                    }
                }
                finally
                {
                    // Releases run in reverse order of acquisition on both success and failure;
                    // objects never obtained are still null and SafeComRelease skips them.
                    SafeComRelease(exchangeUser);
                    SafeComRelease(currentUserAddressEntry);
                    SafeComRelease(currentUser);
                    SafeComRelease(accounts);
                    SafeComRelease(session);
                }

                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Primary SMTP address: {smtpAddress}");
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... AddinModule done getting SessionExchangeAccountUserName");

                return smtpAddress;
			}
        }

	    /// <summary>
		/// Retrieves the CurrentUser, with retry
		/// </summary>
		private Recipient GetCurrentUser(NameSpace session)
		{
			// Open-ended loop counting attempts from 1. A success returns at once; a failure on
			// attempt 5 rethrows with its original stack; any earlier failure sleeps 1000 ms and
			// tries again. With failures on attempts 1 to 3 and success on 4, the call returns
			// after about 3 seconds.
			for(int i = 1;; i++)
			{
				try
				{
					return session.CurrentUser;
				}
				catch(Exception ex)
				{
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Failed to read CurrentUser from Session (Retry {i} of {RetriesForGetCurrentUser})", ex);
					if(i == RetriesForGetCurrentUser)
					{
						throw;
					}
					Thread.Sleep(DelayBetweenRetriesInSeconds * 1000);
				}
			}
		}

        private static Settings Settings => _Settings;

        /// <summary>
        /// Called when the assembly is registered for COM; registration is delegated to Add-in
        /// Express.
        /// </summary>
        [ComRegisterFunction]
		public static void AddinRegister(Type t)
		{
            ADXRegister(t);
		}

		/// <summary>
		/// Called when the assembly is unregistered from COM; delegates to Add-in Express.
		/// </summary>
		[ComUnregisterFunction]
		public static void AddinUnregister(Type t)
		{
            ADXUnregister(t);
		}

		/// <summary>
		/// Null and non-COM arguments are ignored; a COM wrapper has its reference count
		/// decremented once by Marshal.ReleaseComObject.
		/// </summary>
		public static void SafeComRelease(object potentialComObjectToBeReleased)
		{
			if (potentialComObjectToBeReleased == null)
			{
				return;
			}

			if (Marshal.IsComObject(potentialComObjectToBeReleased))
			{
				Marshal.ReleaseComObject(potentialComObjectToBeReleased);
				potentialComObjectToBeReleased = null;
			}
		}

	    public AddressEntry GetAddressEntryFromID(string entryID)
	    {
	        // OutlookApp must be non-null; the entry ID is passed to the session unchanged.
	        return OutlookApp.Session.GetAddressEntryFromID(entryID);
	    }

        public override System.ComponentModel.IContainer GetContainer()
        {
            // Creates the container on first request so callers always receive a non-null
            // container.
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

	    public override void UninstallControls()
        {
            // Adds nothing beyond the base uninstall behaviour.
            base.UninstallControls();
        }
        
        /// <summary>
        /// Gets the mail and meeting items that are current in the open inspectors and selected in the active explorer.
        /// Important:  Passing out parameter, caller responsible for calling Marshal.ReleaseComObject(retrievedValue) for the returned objects
        /// </summary>
        internal void GetActiveItems(out List<MailItem> mailItems, out List<MeetingItem> meetingItems)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "Getting 'active' mail and meeting items");

            // Lists are created up front so the caller always receives them, holding whatever was
            // gathered before any exception.
            var mailItemsReturn = new List<MailItem>();
            var meetingItemsReturn = new List<MeetingItem>();

            try
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn", "Current inspector count is {0}", OutlookApp.Inspectors.Count);
                // Inspectors are enumerated once for mail and again for meeting items; current
                // items of other types are dropped by the OfType filters.
                mailItemsReturn.AddRange(OutlookApp.Inspectors.Cast<Inspector>().Select(item => item.CurrentItem).OfType<MailItem>());
                Logger.DebugMessage("IdentityManager.OutlookAddIn", "Found {0} mail items 'current' in inspectors", mailItemsReturn.Count);
                meetingItemsReturn.AddRange(OutlookApp.Inspectors.Cast<Inspector>().Select(item => item.CurrentItem).OfType<MeetingItem>());
                Logger.DebugMessage("IdentityManager.OutlookAddIn", "Found {0} meeting items 'current' in inspectors", meetingItemsReturn.Count);

                // If ActiveExplorer() returns null, reading Selection throws and the catch below
                // keeps the inspector items already gathered.
                var explorerSelection = OutlookApp.ActiveExplorer().Selection;
                if (explorerSelection != null)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn", "Current explorerSelection count is {0}", explorerSelection.Count);
                    Logger.DebugMessage("IdentityManager.OutlookAddIn", "ExplorerSelectionActiveMaximum is {0}", ExplorerSelectionActiveMaximum);

                    // Take is bounded by the smaller of the cap and the selection count; for
                    // example, 5 selected gives 5 and 1000 selected gives 200.
                    var explorerSelectedItems = explorerSelection.OfType<object>().Take(Math.Min(ExplorerSelectionActiveMaximum, explorerSelection.Count)).ToList();
                    // Items are not de-duplicated, so an item that is open in an inspector and
                    // also selected appears twice.
                    mailItemsReturn.AddRange(explorerSelectedItems.OfType<MailItem>());
                    meetingItemsReturn.AddRange(explorerSelectedItems.OfType<MeetingItem>());
                }
                else
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn", "Current explorerSelection is null");
                }
            }
            catch (Exception ex)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn", "Exception getting 'active' mail/meeting items '{0}'", ex.Message);
                Logger.DebugMessage("IdentityManager.OutlookAddIn", ex.ToString());
            }

            Logger.DebugMessage("IdentityManager.OutlookAddIn", "Found total of {0} 'active' mail items", mailItemsReturn.Count);
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "Found total of {0} 'active' meeting items", meetingItemsReturn.Count);

            mailItems = mailItemsReturn;
            meetingItems = meetingItemsReturn;
        }

        /// <summary>
        /// Builds the path ApplicationData, then the company folder, then the product folder,
        /// creating each level if missing, and returns the innermost folder path.
        /// </summary>
        private static string EnsureProductAppDataFolderPresent()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "AddinModule EnsureProductAppDataFolderPresent ...");
            var pathToUserAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            pathToUserAppData = pathToUserAppData + "\\" + Properties.Resources.MelmetoAppDataFolderName;
            if (!Directory.Exists(pathToUserAppData))
            {
                Directory.CreateDirectory(pathToUserAppData);
            }
            pathToUserAppData = pathToUserAppData + "\\" + Properties.Resources.EEAMfEAppDataFolderName;
            if (!Directory.Exists(pathToUserAppData))
            {
                Directory.CreateDirectory(pathToUserAppData);
            }
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "... AddinModule done EnsureProductAppDataFolderPresent");
            return pathToUserAppData;
        }

        private static string GetUserAddressesCacheFilePath()
        {
            // Only the folders are ensured here; the cache file itself is not created.
            return EnsureProductAppDataFolderPresent() + "\\" + Properties.Resources.AddressCacheFileName;
        }

        /// <summary>
        /// When the registry opts in, Operation.Source is left unchanged; otherwise it is set to
        /// the product-specific source name from resources.
        /// </summary>
        private static void SetupEventSource()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn","Selecting what source to use for event logging");
            if (UseApplicationEventSource())
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","Using generic 'Application' source for event logging");
                return;
            }

            Operation.Source = Properties.Resources.EventSourceName;

            Logger.DebugMessage("IdentityManager.OutlookAddIn","Using specific '{0}' source for event logging", Operation.Source);
        }

        private static bool UseApplicationEventSource()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn", $"Checking whether to UseApplicationEventSource().{Environment.NewLine}Default to using Melmeto specific source unless override specified in registry (as in per-user install); see immediately below");

            int useApplicationEventSourceValue;
            try
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","About to read value from registry: '{0}' '{1}'", UseApplicationEventSourceKeyName, UseApplicationEventSourceValueName);
                // Registry.GetValue returns null when the key is missing, which makes the int cast
                // throw the NullReferenceException handled below; a missing value yields the
                // default 0. A value that is not an integer fails the cast and lands in the
                // general catch.
                useApplicationEventSourceValue = (int)Registry.GetValue(UseApplicationEventSourceKeyName, UseApplicationEventSourceValueName, 0);
                Logger.DebugMessage("IdentityManager.OutlookAddIn","Registry value read as : '{0}'", useApplicationEventSourceValue);
            }
            catch(System.Security.SecurityException ex)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","SecurityException getting value from registry; probably no permission to read this key. Use default");
                Logger.DebugMessage("IdentityManager.OutlookAddIn",ex.ToString());
                return false;
            }
            catch(IOException ex)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","IOException getting value from registry; possibly key is marked for deletion. Use default");
                Logger.DebugMessage("IdentityManager.OutlookAddIn",ex.ToString());
                return false;
            }
            catch(NullReferenceException)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","Could not open key to query value; it is probably not present. Use default");
                return false;
            }
            catch(Exception ex)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","Other Exception getting value from registry. Use default");
                Logger.DebugMessage("IdentityManager.OutlookAddIn",ex.ToString());
                return false;
            }

            // Any value other than exactly 1, including 0, selects the product-specific source.
            return (1 == useApplicationEventSourceValue);
        }
        
        /// <summary>
        /// The event source and inspector hook run inside a try, so failures there are logged to
        /// the event log and startup continues. Settings and SmtpAddressManager are created outside
        /// that try, so their exceptions leave this handler, and the manager is only built once
        /// Settings exists, because it is passed Settings.
        /// </summary>
        private void AddinModuleAddinInitialize(object sender, EventArgs e)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion","EAM Outlook AddIn: AddinModuleAddinInitialize ...");
            try
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","EAM Outlook AddIn Startup");

                SetupEventSource();

                HookNewInspector();
            }
            catch (Exception ex)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn","Exception in Startup {0}", ex);
                Logger.EventLogError(ex);
            }

            Logger.DebugMessage("IdentityManager.OutlookAddIn","Creating new Settings");
            _Settings = new Settings();

            Logger.DebugMessage("IdentityManager.OutlookAddIn", "Creating SmtpAddressManager");
            // Resolving the primary SMTP address here may block for the CurrentUser retry delays.
            SmtpAddressManager = new OutlookSupport.SmtpAddressManager(GetUserAddressesCacheFilePath(), Settings, SessionExchangeAccountPrimarySmtpAddress);

            var outlookMajorVersion = Convert.ToInt32(CurrentInstance.OutlookApp.Version.Split('.')[0]);
            Logger.DebugMessage("IdentityManager.OutlookAddIn","Outlook major version is '{0}'", outlookMajorVersion);

            _isOutlook2010 = outlookMajorVersion == 14;

            if (_isOutlook2010)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector resize fix will be applied as we are in Outlook 2010");
            }

            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... AddinModuleAddinInitialize done");
        }

        private void AddInShutdown()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "EAM Outlook AddIn: AddInShutdown ...");
            Logger.DebugMessage("IdentityManager.OutlookAddIn","Shutting down SmtpAddressManager (to save address list cache)");
            // SmtpAddressManager must already have been created by initialization; Shutdown is
            // where the address cache is saved.
            SmtpAddressManager.Shutdown();
            Logger.DebugMessage("IdentityManager.OutlookAddIn", "... AddInShutdown done");
        }
        
        private void AdxOutlookAppEvents1ExplorerInlineResponseCloseEx(object sender, object sourceObject)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "AdxOutlookAppEvents1ExplorerInlineResponseCloseEx ...");
			// Re-raises the Outlook event to subscribers of InlineResponseClosed with no event
			// data.
			InlineResponseClosed.Invoke(this, null);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... AdxOutlookAppEvents1ExplorerInlineResponseCloseEx");
		}

		private void AdxOutlookAppEvents1ExplorerInlineResponseEx(object sender, object itemObject, object sourceObject)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "AdxOutlookAppEvents1ExplorerInlineResponseEx ...");
			// Re-raises the Outlook event to subscribers of InlineResponseStarted with no event
			// data.
			InlineResponseStarted.Invoke(this, null);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... AdxOutlookAppEvents1ExplorerInlineResponseEx");
		}

		private void InspectorsNewInspector(Inspector inspector)
		{
            Logger.DebugMessage("IdentityManager.OutlookAddIn","InspectorsNewInspector");

            // Only inspectors showing a MailItem are tracked; other item types return without
            // being recorded.
            if (!(inspector.CurrentItem is MailItem))
			{
				return;
			}

		    var hashCode = inspector.GetHashCode();

            Logger.DebugMessage("IdentityManager.OutlookAddIn", "New inspector added by outlook: hashcode is '{0}'", hashCode);

            // The inspector is identified only by the hash code of its wrapper object.
            KnownMailInspectors.Add(hashCode);
		}
        
        private void QuitEvent(object sender, EventArgs e)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn","Quit Event ...");
            // Quit is the point where the address cache gets saved through AddInShutdown.
            AddInShutdown();
            Logger.DebugMessage("IdentityManager.OutlookAddIn","... Quit Event handled");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components, including the designer components placed in the container, are
			// disposed only on an explicit dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			adxOlFormsManager1 = new AddinExpress.OL.ADXOlFormsManager( components );
			adxOlFormsCollectionItem1 = new AddinExpress.OL.ADXOlFormsCollectionItem( components );
			adxOlFormsCollectionItem2 = new AddinExpress.OL.ADXOlFormsCollectionItem( components );
			adxOutlookAppEvents1 = new AddinExpress.MSO.ADXOutlookAppEvents( components );
			//
			// adxOlFormsManager1
			//
			this.adxOlFormsManager1.Items.Add( this.adxOlFormsCollectionItem1 );
			this.adxOlFormsManager1.Items.Add( this.adxOlFormsCollectionItem2 );
			this.adxOlFormsManager1.SetOwner( this );
			//
			// adxOlFormsCollectionItem1
			//
			this.adxOlFormsCollectionItem1.FormClassName = "Melmeto.EAM.AddIn.InspectorForm";
			this.adxOlFormsCollectionItem1.InspectorItemTypes = ( (AddinExpress.OL.ADXOlInspectorItemTypes)( AddinExpress.OL.ADXOlInspectorItemTypes.olMail ) );
			this.adxOlFormsCollectionItem1.InspectorLayout = ( (AddinExpress.OL.ADXOlInspectorLayout)( AddinExpress.OL.ADXOlInspectorLayout.ilHorizontal ) );
			this.adxOlFormsCollectionItem1.UseOfficeThemeForBackground = true;
			//
			// adxOlFormsCollectionItem2
			//
			this.adxOlFormsCollectionItem2.Cached = AddinExpress.OL.ADXOlCachingStrategy.csPerFolder;
			this.adxOlFormsCollectionItem2.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.olMailItem;
			this.adxOlFormsCollectionItem2.ExplorerLayout = ( AddinExpress.OL.ADXOlExplorerLayout.elBottomReadingPane | AddinExpress.OL.ADXOlExplorerLayout.elRightReadingPane );
			this.adxOlFormsCollectionItem2.FormClassName = "Melmeto.EAM.AddIn.ReadingPaneForm";
			this.adxOlFormsCollectionItem2.UseOfficeThemeForBackground = true;
			//
			// adxOutlookAppEvents1
			//
			this.adxOutlookAppEvents1.Quit += QuitEvent;
			this.adxOutlookAppEvents1.ExplorerInlineResponseEx += new AddinExpress.MSO.ADXOlExplorerInlineResponseEx_EventHandler( AdxOutlookAppEvents1ExplorerInlineResponseEx );
			this.adxOutlookAppEvents1.ExplorerInlineResponseCloseEx += new AddinExpress.MSO.ADXOlExplorerInlineResponseCloseEx_EventHandler( AdxOutlookAppEvents1ExplorerInlineResponseCloseEx );
			// 
			// AddinModule
			//
			this.AddinName = "Melmeto Email Alias Manager Outlook Add-In";
			this.SupportedApps = ( (AddinExpress.MSO.ADXOfficeHostApp)( AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook ) );
			this.DisplayAlerts = false;
			this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler( AddinModuleAddinInitialize );

		}
		#endregion
	}
}
