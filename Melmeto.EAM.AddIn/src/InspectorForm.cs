/*
 * Drives a panel that Add-in Express hosts in each Outlook inspector window, letting the user pick
 * or view the "send as" address of a mail item. Before the form shows, it records whether the
 * inspector holds a MailItem, keeps that item and its hash code, and hooks the close and
 * property-change handlers. After the form shows, it applies a window resize nudge, fills the
 * combo box through the static InspectorFormShowing overloads and sets the region state. The
 * static fields _FormShown, _ComboBoxShown and _MinimizeFormShown carry the result of
 * InspectorFormShowing into SetRegionState, so SetRegionState must run after it. Sent items show
 * the sent-as address read from the subject, a header property or the sender, while unsent items
 * list the allowed aliases and preselect one that matches the parent conversation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melmeto.Diagnostics;
using Melmeto.EAM.OutlookSupport;
using Melmeto.IdentityManager.Core;
using Microsoft.Office.Interop.Outlook;
using AddinExpress.MSO;

namespace Melmeto.EAM.AddIn
{
	public sealed partial class InspectorForm : AddinExpress.OL.ADXOlForm
	{
		#region Fields

		/// <summary>
		/// Static, so all InspectorForm instances share it; it holds the combo box passed to the
		/// most recent InspectorFormShowing call, and SetRegionState reads it.
		/// </summary>
		private static ComboBox _ComboBoxShown;
		/// <summary>
		/// Static: the form passed to the most recent InspectorFormShowing call; SetRegionState
		/// sets its RegionState, and it is null until InspectorFormShowing has run once.
		/// </summary>
		private static AddinExpress.OL.ADXOlForm _FormShown;
		/// <summary>
		/// Static flag passed from InspectorFormShowing to SetRegionState: true asks SetRegionState
		/// to minimize the region, which then sets the flag back to false.
		/// </summary>
		private static bool _MinimizeFormShown;
		private Inspector _inspectorHandle;
		/// <summary>
		/// Hash code of the inspector taken before the form shows; it is the key used in
		/// AddinModule.KnownMailInspectors when the inspector closes.
		/// </summary>
		private int _inspectorHashCode;
		/// <summary>
		/// Set before the form shows and checked in InspectorCloseHandler, which does its mail-only
		/// cleanup only for MailItem.
		/// </summary>
		private OutlookItemType _inspectorItemType;
		/// <summary>
		/// Holds the inspector's MailItem from InspectorFormAdxBeforeFormShow until
		/// InspectorCloseHandler releases it; OutlookSendFromFieldChange reads it.
		/// </summary>
		private MailItem _inspectorMailItem;
		/// <summary>
		/// Win32 wParam value for a maximized WM_SIZE, sent by ApplyResizeFixIfNeeded.
		/// </summary>
		private const int SIZE_MAXIMIZED = 2;
		/// <summary>
		/// Win32 WM_SIZE message id, used together with SIZE_MAXIMIZED.
		/// </summary>
		private const int WM_SIZE = 0x0005;

		#endregion

		#region Constructors

		public InspectorForm()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorForm constructing ...");
			// Builds the controls and subscribes the before-show and after-show handlers that do
			// all the work of this form.
			InitializeComponent();
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorForm constructed");
		}

		#endregion

		#region Properties

		/// <summary>
		/// Static shortcut to the running add-in module, used for the known mail inspector set.
		/// </summary>
		private static AddinModule AddinModuleInstance => AddinModule.CurrentInstance;

		private Inspector InspectorInstance {
			get {
				// InspectorObj is cast on every access, so each read returns the current inspector
				// or null; null is logged but still returned to the caller.
				var result = InspectorObj as Inspector;
				if (result == null) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorInstance is null");
				}
				return result;
			}
		}

		#endregion

		#region Methods (public)

		/// <summary>
		/// Win32 SendMessage, used by ApplyResizeFixIfNeeded to send a synthetic WM_SIZE to the
		/// inspector window.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

		/// <summary>
		/// Replaces the combo contents with one entry and selects it; FindStringExact finds the
		/// only entry, so the selected index becomes 0.
		/// </summary>
		internal static void ClearAndSetComboAddressList(string comboOnlyValue, ComboBox inComboBox)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Fixing single entry for the address combo box '{0}'", comboOnlyValue);
			inComboBox.Items.Clear();
			inComboBox.Items.Add(comboOnlyValue);
			inComboBox.SelectedIndex = inComboBox.FindStringExact(comboOnlyValue);
		}
		

        /// <summary>
        /// Meeting variant: records the form and combo for SetRegionState and never asks for
        /// minimizing. A sent meeting shows the subject trigger address, and an unsent one goes to
        /// InitialiseAddressCombo; exceptions are logged and not rethrown.
        /// </summary>
        internal static void InspectorFormShowing(ComboBox inComboBox, Label inComboLabel, MeetingItem currentOutlookMeetingItem,
			System.Action attachChangeHandler, System.Action detachChangeHandler,
            AddinExpress.OL.ADXOlForm form)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorFormShowing{MeetingItem} ...");
			_FormShown = form;
			_ComboBoxShown = inComboBox;
			// Cleared on each call so a minimize request from an earlier item does not carry over.
			_MinimizeFormShown = false;
			try {
				if (currentOutlookMeetingItem == null) { return; }

				//initialise combo box
				var sendAsSet = false;
				// For a sent meeting the combo is locked and only changes when the subject holds a
				// send-as trigger; otherwise it keeps whatever entries it already had.
				if (currentOutlookMeetingItem.Sent) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Current meeting item for region is already sent => not composing");
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Current meeting subject is '{0}'", currentOutlookMeetingItem.Subject);
					inComboLabel.Text = Melmeto.EAM.AddIn.Properties.Resources.SentAsLabelText;
					inComboBox.Enabled = false;
					var result = new SendAsTriggerStringParser(currentOutlookMeetingItem.Subject ?? string.Empty).SendAsAddress;
					SetComboContent(inComboBox, result);
					sendAsSet = true;
				}
				if( !sendAsSet ) {
					// InitialiseAddressCombo casts to MailItem, so a meeting gives null, no
					// primary address is found, and the combo is left empty with the "send as"
					// label.
					InitialiseAddressCombo(currentOutlookMeetingItem, inComboBox, inComboLabel, attachChangeHandler, detachChangeHandler);
				}
			} catch (System.Exception ex) {
				Logger.EventLogError(ex);
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorFormShowing{MeetingItem}");
		}

		/// <summary>
		/// Mail variant: same flow as the meeting overload, with an earlier relevance check. When
		/// checkForIrrelevance is true and the item sits in the default inbox, it only sets the
		/// minimize flag and returns without touching the combo.
		/// </summary>
		internal static void InspectorFormShowing(ComboBox inComboBox, Label inComboLabel, MailItem currentOutlookMailItem,
			System.Action attachChangeHandler, System.Action detachChangeHandler,
            AddinExpress.OL.ADXOlForm form,
            bool checkForIrrelevance = true)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorFormShowing ...");
			_FormShown = form;
			_ComboBoxShown = inComboBox;
			_MinimizeFormShown = false;
			if (currentOutlookMailItem != null) {
				LogItemType(currentOutlookMailItem);
				// This check runs before the try block, so exceptions from the folder lookups
				// reach the caller.
				if (checkForIrrelevance && IsEamIrrelevant(currentOutlookMailItem)) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Minimizing EAM region, as not relevant for this mail item");
					_MinimizeFormShown = true;
					return;
				}
			}
			try {
				if (currentOutlookMailItem == null) { return; }

				//initialise combo box
				var sendAsSet = false;
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Current conversation index is '{0}'", currentOutlookMailItem.ConversationIndex);
				if (currentOutlookMailItem.Sent) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Current mail item for region is already sent => not composing");
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Current mail subject is '{0}'", currentOutlookMailItem.Subject);
					inComboLabel.Text = Melmeto.EAM.AddIn.Properties.Resources.SentAsLabelText;
					inComboBox.Enabled = false;
					var result = new SendAsTriggerStringParser(currentOutlookMailItem.Subject ?? string.Empty).SendAsAddress;
					// The mail overload of SetComboContent falls back to the header property and
					// sender address when the subject has no trigger.
					SetComboContent(inComboBox, currentOutlookMailItem, result);
					sendAsSet = true;
				}
				if( !sendAsSet ) {
					InitialiseAddressCombo(currentOutlookMailItem, inComboBox, inComboLabel, attachChangeHandler, detachChangeHandler);
				}
			} catch (System.Exception ex) {
				Logger.EventLogError(ex);
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorFormShowing");
		}

		/// <summary>
		/// Fills the combo with the addresses allowed for the given primary address and returns
		/// that list. The change handler is detached while items are cleared and added so those
		/// edits do not fire it, then attached again before the selection is set, so selecting the
		/// primary address does fire it. When the primary address is not in the list,
		/// FindStringExact gives -1 and no entry is selected.
		/// </summary>
		internal static IEnumerable<string> PopulateSmtpAddressCombo(ComboBox comboBox, string primarySmtpAddress, System.Action attachChangeHandler, System.Action detachChangeHandler)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Populating the SMTP address combo box");
			detachChangeHandler();
			var addressList = AddinModule.CurrentInstance.SmtpAddressManager.GetAllowedAddressList(AddinModule.QueryType, primarySmtpAddress);
			// Passed by ref, so ArrangeAddressList may replace the list object; the combo is
			// filled from the arranged result.
			SmtpAddressManager.ArrangeAddressList(ref addressList);
			comboBox.Items.Clear();
			foreach (var address in addressList.Addresses) {
				comboBox.Items.Add(address);
			}
			attachChangeHandler();
			comboBox.SelectedIndex = comboBox.FindStringExact(primarySmtpAddress);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Finished populating the SMTP address combo box. {0} addresses found.", addressList.Addresses.Count);
			return addressList.Addresses;
		}

		#endregion

		#region Methods (private)

		/// <summary>
		/// Gets the SMTP address of the account the item will be sent with, falling back to the
		/// first session account when SendUsingAccount is null. It returns an empty string on a
		/// null item, when no account is found, or on any exception, which is logged and not
		/// rethrown.
		/// </summary>
		private static string GetPrimarySmtpAddress(MailItem currentMailItem)
		{
			Account senderAccount = null;
			Inspector inspector = null;
			NameSpace session = null;
			var senderAddress = string.Empty;
			try {
				if (currentMailItem == null) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "currentMailItem is null");
					return string.Empty;
				}
				senderAccount = currentMailItem.SendUsingAccount;
				if (senderAccount == null) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "currentMailItem.SendUsingAccount is null");
					//attempt to fix using the Session Accounts[1] - should always be present (i.e. current user's account)
					inspector = currentMailItem.GetInspector;
					session = inspector?.Session;
					if (session != null) {
						if (session.Accounts?.Count >= 1) {
							// Outlook COM collections are 1-based, so index 1 is the first
							// account.
							senderAccount = session.Accounts[1];
						}
					}
					if (senderAccount == null) {
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Failed to obtain the sender account via the session");
						return string.Empty;
					}
				}
				senderAddress = senderAccount?.SmtpAddress ?? string.Empty;
			} catch (System.Exception ex) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", ex.ToString());
			} finally {
				// The account is released in the finally block whether it came from
				// SendUsingAccount or from the session, after its SmtpAddress has been copied to a
				// string.
				AddinModule.SafeComRelease(senderAccount);
				AddinModule.SafeComRelease(session);
				AddinModule.SafeComRelease(inspector);
			}
			return senderAddress;
		}

		/// <summary>
		/// Collects To and Cc addresses of the parent message from the open inspectors, the active
		/// explorer's items and the supplied active mail and meeting items.
		/// </summary>
		private static List<string> GetToAndCcAddressesOfParentMail(MailItem currentMailItem, List<MailItem> mailItems, List<MeetingItem> meetingItems)
		{
			return SearchHelper.GetToAndCcAddressesOfParentMail(currentMailItem, InspectorMailItemInfos(), ReadingPaneForm.ActiveExplorerMailItemInfos(),
				mailItems, meetingItems);
		}

		/// <summary>
		/// Resets the combo and label, fills the alias list for the sender's primary address, then
		/// preselects an alias that appears in the parent mail's To or Cc. It stops with the combo
		/// empty if no primary address is found, and leaves the primary selected if the parent
		/// lookup fails or finds nothing.
		/// </summary>
		private static void InitialiseAddressCombo(object currentOutlookItem, ComboBox inComboBox, Label inLabel,
			System.Action attachChangeHandler, System.Action detachChangeHandler)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Initialising the address combo box");
			inComboBox.Items.Clear();
			inLabel.Text = Melmeto.EAM.AddIn.Properties.Resources.SendAsLabelText;
			var currentMailItem = currentOutlookItem as MailItem;
			var primarySmtpAddress = GetPrimarySmtpAddress(currentMailItem);
			if (string.IsNullOrEmpty(primarySmtpAddress)) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Failed to identify users primary SMTP address");
				return;
			}
			var addressList = PopulateSmtpAddressCombo(inComboBox, primarySmtpAddress, attachChangeHandler, detachChangeHandler);

			List<string> parentMailItemToAddresses = null;

			List<MailItem> mailItems;
			List<MeetingItem> meetingItems;
			AddinModule.CurrentInstance.GetActiveItems(out mailItems, out meetingItems);
			// A failure here is logged only, so the combo keeps the primary address selected.
			try {
				//try getting the parent email TO and CC addresses in the thread/conversation
				parentMailItemToAddresses = GetToAndCcAddressesOfParentMail(currentMailItem, mailItems, meetingItems);
			} catch (System.Exception ex) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Exception getting parent smtp addresses - '{0}'", ex.Message);
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", ex.ToString());
			}
			//No need to continue if no Parent TO/CC addresses were found
			if( null == parentMailItemToAddresses || parentMailItemToAddresses.Count <= 0 ) {
				return;
			}

			//check whether combo box has any of parent TO/CC addresses
			foreach (var smtpAddress in addressList) {
				// The break only leaves the inner loop, so every alias is checked and the last
				// alias in addressList that matches any parent address stays selected. Example:
				// aliases [a, b] and parents [b, a] select a first, then b, and b is the result.
				foreach (var parentMailTo in parentMailItemToAddresses) {
					if( string.Equals(smtpAddress, parentMailTo, StringComparison.InvariantCultureIgnoreCase) ) {
						inComboBox.SelectedIndex = inComboBox.FindStringExact(smtpAddress);
						break;
					}
				}
			}

		}

		/// <summary>
		/// Snapshot of the mail items open in all inspectors, keyed by EntryID; items with an empty
		/// EntryID are skipped, and each COM object is released during the loop.
		/// </summary>
		private static Dictionary<string, MailItemInfo> InspectorMailItemInfos()
		{
			var mailItemInfos = new Dictionary<string, MailItemInfo>();
			foreach (Inspector currentInspector in AddinModule.CurrentInstance.OutlookApp.Inspectors) {
				var outlookItem = currentInspector.CurrentItem;
				var mailItem = outlookItem as MailItem;
				if (mailItem != null && !string.IsNullOrEmpty(mailItem.EntryID)) {
					mailItemInfos.Add(mailItem.EntryID, new MailItemInfo(mailItem));
					AddinModule.SafeComRelease(mailItem);
				}
				AddinModule.SafeComRelease(outlookItem);
				AddinModule.SafeComRelease(currentInspector);
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "inspectorMailItemInfos count: '{0}'", mailItemInfos.Count);
			return mailItemInfos;
		}

		/// <summary>
		/// Returns true only when the item's parent folder is the default inbox as decided by
		/// IsInboxItem. A non-Folder parent or a null inbox gives false, and the panel stays
		/// relevant.
		/// </summary>
		private static bool IsEamIrrelevant(MailItem mailItem)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "MailItem sent '{0}'", mailItem.Sent);
			var mailItemParent = mailItem.Parent as Folder;
			if (mailItemParent == null) {
				return false;
			}
			// The namespace, inbox and parent folder are released on each return path after the
			// parent has been found.
			var nsp = AddinModule.CurrentInstance.OutlookApp.GetNamespace("Mapi");
			var inboxFolder = nsp.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
			if (inboxFolder == null) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "GetDefaultFolder(OlDefaultFolders.olFolderInbox) returned null");
				AddinModule.SafeComRelease(mailItemParent);
				AddinModule.SafeComRelease(nsp);
				return false;
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "MailItem sent '{0}'", mailItem.Sent);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "MailItem ReceivedByName '{0}'", mailItem.ReceivedByName);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inbox Folder Name: '{0}'  EntryID: '{1}'", inboxFolder.Name, inboxFolder.EntryID);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Mail item's parent folder name: '{0}'  EntryID: '{1}'", mailItemParent.Name, mailItemParent.EntryID);
			// Both folders are released right after the comparison.
			var mailItemIsFromInbox = IsInboxItem(mailItem, mailItemParent, inboxFolder);
			// IsInboxItem has already returned, so releasing the folders now does not affect the
			// result.
			AddinModule.SafeComRelease(mailItemParent);
			AddinModule.SafeComRelease(inboxFolder);
			AddinModule.SafeComRelease(nsp);
			if (!mailItemIsFromInbox) {
				return false;
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"EAM Region is not relevant - this mail item's parent folder is the default inbox", mailItem.ConversationTopic, mailItem.ConversationIndex);
			return true;
		}

		private static bool IsInboxItem(MailItem mailItem, Folder parentFolder, MAPIFolder inboxFolder)
		{
			// The major version is the text before the first dot of Application.Version; for
			// example "16.0.x" gives 16, which takes the EntryID-only test. Text that is not
			// numeric makes Convert.ToInt32 throw.
			var version = Convert.ToInt32(AddinModule.CurrentInstance.OutlookApp.Version.Split('.')[0]);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Outlook major version is '{0}'", version);
			if (version <= 12) {
				// Outlook 2007
				return IsInboxItemOutlook2007(mailItem, parentFolder, inboxFolder);
			}
			// Outlook 2010 and later
			return IsInboxItemOutlookLaterThan2007(parentFolder, inboxFolder);
		}

		private static bool IsInboxItemOutlook2007(MailItem mailItem, Folder parentFolder, MAPIFolder inboxFolder)
		{
			// For major version 12 or lower, a match also needs the item to be sent and to carry a
			// ReceivedByName, so an unsent draft stored in the inbox does not count as an inbox
			// item.
			return string.Compare(parentFolder.EntryID, inboxFolder.EntryID, StringComparison.Ordinal) == 0
				   && mailItem.Sent
				   && !string.IsNullOrEmpty(mailItem.ReceivedByName);
		}

		private static bool IsInboxItemOutlookLaterThan2007(Folder parentFolder, MAPIFolder inboxFolder)
		{
			// Folder identity is decided by an ordinal, case-sensitive EntryID comparison.
			return string.Compare(parentFolder.EntryID, inboxFolder.EntryID, StringComparison.Ordinal) == 0;
		}

		private static void LogItemType(object currentOutlookItem)
		{
			// Each type is tested on its own and only writes a log line; null matches none of the
			// tests.
			if (currentOutlookItem is MailItem) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookItem is a MailItem");
			}
			if (currentOutlookItem is MeetingItem) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookItem is a MeetingItem");
			}
			if (currentOutlookItem is AppointmentItem) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookItem is an AppointmentItem");
			}
			if (currentOutlookItem is TaskItem) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookItem is a TaskItem");
			}
			if (currentOutlookItem is TaskRequestItem) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookItem is a TaskRequestItem");
			}
        }

        /// <summary>
        /// Meeting variant: only a non-empty subject-trigger address changes the combo; an empty
        /// one leaves it as it was.
        /// </summary>
        private static void SetComboContent(ComboBox inComboBox, string sendAsAddress)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "SetComboContent{MeetingItem} ...");
            if (!string.IsNullOrEmpty(sendAsAddress)) {
                //Only sending item has an overriding SENDAS trigger
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Setting Sent As address from subject line trigger '{0}'", sendAsAddress);
                ClearAndSetComboAddressList(sendAsAddress, inComboBox);
            }
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... SetComboContent{MeetingItem}");
        }

        /// <summary>
        /// Chooses the sent-as text in this order: subject trigger, then the custom header
        /// property, then the sender (the SMTP address, or the Exchange display name in brackets),
        /// then the Unknown resource. The chosen text becomes the only combo entry.
        /// </summary>
        private static void SetComboContent(ComboBox inComboBox, MailItem currentMailItem, string sendAsAddress)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "SetComboContent{MailItem} ...");
			if (!string.IsNullOrEmpty(sendAsAddress)) {
				//Only sending item has an overriding SENDAS trigger
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Setting Sent As address from subject line trigger '{0}'", sendAsAddress);
				ClearAndSetComboAddressList(sendAsAddress, inComboBox);
			}
			else {
				string foundSendAsSmtpAddress = null;
				//show "sendas" trigger - should not be present in sent items, as we are not handling irrelevant items
				try {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Attempting to get send as header, if present");

                    // GetProperty throws a COMException when the named property is absent; the
                    // catch below tells that case apart by the property name in the message.
                    foundSendAsSmtpAddress = currentMailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-MELMETO-EMAILALIASMANAGER-SENDAS") as string;

					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found send as header smtp address '{0}'", foundSendAsSmtpAddress);
				}
				catch (COMException comException) {
					// A COMException naming the property counts as "no header" and leaves
					// foundSendAsSmtpAddress null; any other COMException is logged and rethrown.
					if (comException.Message.Contains("http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-MELMETO-EMAILALIASMANAGER-SENDAS")) {
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No sendas header present in the current mail item");
					}
					else {
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "An unrecognised COMException caught attempting to get sendas header property");
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", comException.ToString());
						comException.Log(null);
						throw;
					}
				}
				var senderDisplayString = string.Empty;
				// The sender is only looked up when no header value was found; a SenderEmailType
				// other than SMTP or EX leaves senderDisplayString empty.
				if (null == foundSendAsSmtpAddress) {
					var senderEmailAddress = currentMailItem.SenderEmailAddress;
					switch (currentMailItem.SenderEmailType) {
						case "SMTP":
							Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found smtp sender address [SenderEmailAddress] '{0}'", senderEmailAddress);
							senderDisplayString = senderEmailAddress;
							break;
						case "EX":
							// For Exchange senders, a binary property is turned into a hex string
							// and resolved through the add-in's address entry lookup to get a
							// display name.
							var exchangeUserID = currentMailItem.PropertyAccessor.BinaryToString(
								currentMailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102"));

							var addressEntry = AddinModule.CurrentInstance.GetAddressEntryFromID(exchangeUserID);
							senderDisplayString = $"[{addressEntry.Name}]";
							Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found exchange user as sender '{0}'", senderEmailAddress);
							break;
					}
				}
				// A header value, even an empty string, wins over the sender; an empty sender
				// string falls back to the Unknown resource text.
				var sendAsDisplayAddress = (foundSendAsSmtpAddress ?? (string.IsNullOrEmpty(senderDisplayString) ? Melmeto.EAM.AddIn.Properties.Resources.Unknown : senderDisplayString));
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Setting Sent As address to '{0}'", sendAsDisplayAddress);
				ClearAndSetComboAddressList(sendAsDisplayAddress, inComboBox);
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... SetComboContent{MailItem}");
		}

		/// <summary>
		/// Nudges the inspector window so its layout is recomputed with the panel present: a
		/// maximized window gets a WM_SIZE maximize message, and a normal window on Outlook 2010 is
		/// shrunk by one pixel and grown back.
		/// </summary>
		private void ApplyResizeFixIfNeeded()
		{
			switch (InspectorInstance.WindowState) {
				case OlWindowState.olMaximized:
					//the user maximized the inspector then restore down, which seems to cause this problem
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector window was maximized");
					// IOLEWindow.GetWindow gives the native window handle that SendMessage needs.
					var oleWindow = (object)InspectorInstance as IOLEWindow;
					if (oleWindow == null) {
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "inspectorWindow is null: cannot perform resize fix");
						return;
					}
					IntPtr windowHandle;
					oleWindow.GetWindow(out windowHandle);
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Sending WM_SIZE with MAXIMIZE now");
					SendMessage(windowHandle, WM_SIZE, SIZE_MAXIMIZED, 0);
					break;
				case OlWindowState.olNormalWindow:
					if (AddinModule.CurrentInstance.IsOutlook2010) {
						Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector window in normal size state & Outlook 2010 => should be resized. Commencing forced resize");
						// The size shrinks by one and grows by one, so the net size is unchanged;
						// the greater-than-1 checks keep the shrunk value positive, and width is
						// used only when height is 1 or less.
						if (InspectorInstance.Height > 1) {
							InspectorInstance.Height--;
							InspectorInstance.Height++;
						}
						else if (InspectorInstance.Width > 1) {
							InspectorInstance.Width--;
							InspectorInstance.Width++;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Passed as a delegate to the static methods, so they can suspend and restore this
		/// instance's SelectedIndexChanged subscription while they edit the combo.
		/// </summary>
		private void AttachChangeHandler()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attaching the change handler");
			comboBoxAliases.SelectedIndexChanged += SendAsAddressChangeHandler;
		}

		private void CaptureHashCode(Inspector inspectorInstance)
		{
			_inspectorHashCode = inspectorInstance.GetHashCode();
		}

		private void DetachChangeHandler()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Detaching the change handler");
			comboBoxAliases.SelectedIndexChanged -= SendAsAddressChangeHandler;
		}

		/// <summary>
		/// Reads the inspector's MailItem, fills the combo through the static mail overload with
		/// this form's controls, then releases that reference; _inspectorMailItem is a separate
		/// reference and is not released here.
		/// </summary>
		private void FormStateSet()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "FormStateSet ");
			var currentMailItem = GetInspectorMailItem();
            InspectorFormShowing(comboBoxAliases, labelSendAs, currentMailItem, AttachChangeHandler, DetachChangeHandler, this);
			AddinModule.SafeComRelease(currentMailItem);
        }

        /// <summary>
        /// Returns the inspector's item only if it is a MailItem, or null otherwise. The caller
        /// owns the returned reference, and on an exception it is released before the exception is
        /// rethrown.
        /// </summary>
        private MailItem GetInspectorMailItem()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "GetInspectorMailItem()");
			MailItem currentMailItem = null;
			try {
				currentMailItem = InspectorInstance.CurrentItem as MailItem;
				LogItemType(currentMailItem);
				if (currentMailItem == null) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorForm.InspectorObj.CurrentItem is not a MailItem");
					return null;
				}
				return currentMailItem;
			} catch {
				AddinModule.SafeComRelease(currentMailItem);
				throw;
			}
		}

		/// <summary>
		/// Runs when the inspector closes: it unhooks the close handler and, for mail inspectors
		/// that the add-in knows, the property-change handler and the hash code entry. The finally
		/// block releases the inspector handle and the stored mail item even on early returns.
		/// </summary>
		private void InspectorCloseHandler()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorCloseHandler() ...");
			if (_inspectorHandle == null) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"... InspectorCloseHandler() - Inspector handle is null");
				return;
			}

			try {
				// Detached first, so the handler is unhooked even when the item type check returns
				// early.
				DetachInspectorCloseHandler(_inspectorHandle);

				if (OutlookItemType.MailItem != _inspectorItemType) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector item HashCode: '{0}' [NOT for a MailItem]", _inspectorHashCode);
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"... InspectorCloseHandler() - not for a MailItem");
					return;
				}

				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Inspector is a mail inspector");
				if (IsInspectorKnown()) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector HashCode: '{0}' is a known inspector", _inspectorHashCode);

					DetachOutlookPropertyChangeHandler(_inspectorMailItem);
					// Removed by the hash code captured before the form showed, not a freshly
					// computed one.
					AddinModuleInstance.KnownMailInspectors.Remove(_inspectorHashCode);
				}
				else {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector HashCode: '{0}' *NOT* known", _inspectorHashCode);
				}
			} finally {
				if (_inspectorHandle != null) {
					AddinModule.SafeComRelease(_inspectorHandle);
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Completed SafeComRelease on inspector handle");
				}
				if (_inspectorMailItem != null) {
					// The hash code is read before the release because it is only used for the log
					// line afterwards.
					var hashCode = _inspectorMailItem.GetHashCode();
					AddinModule.SafeComRelease(_inspectorMailItem);
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Completed SafeComRelease on inspector mail item '{0}'", hashCode);
				}
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorCloseHandler()");
		}

		/// <summary>
		/// The order matters: FormStateSet runs InspectorFormShowing, which sets the static form,
		/// combo and minimize flag that SetRegionState reads next.
		/// </summary>
		private void InspectorFormAdxAfterFormShow()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorFormAdxAfterFormShow ...");
			ApplyResizeFixIfNeeded();
			FormStateSet();
			SetRegionState();
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorFormAdxAfterFormShow");
		}

		/// <summary>
		/// Classifies the inspector before the form shows. A MailItem is kept for the whole life of
		/// the inspector and watched for property changes; any other item disables and hides the
		/// form. In both cases the close handler is attached and the hash code is stored.
		/// </summary>
		private void InspectorFormAdxBeforeFormShow()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "InspectorFormAdxBeforeFormShow ...");
			var outlookItem = InspectorInstance.CurrentItem;
            var mailItem = outlookItem as MailItem;
            if (mailItem != null) {
				_inspectorItemType = OutlookItemType.MailItem;
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Inspector has MailItem");
				_inspectorMailItem = mailItem;
				AttachOutlookPropertyChangeHandler(_inspectorMailItem);
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Stored inspector mail item handle '{_inspectorMailItem.GetHashCode()}'");
            }
            else {
				// Non-mail inspectors never get the panel; _inspectorMailItem stays null, so
				// OutlookSendFromFieldChange and the mail cleanup do nothing for them.
				Enabled = false;
				Visible = false;
                _inspectorItemType = OutlookItemType.Other;
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Inspector has {(outlookItem is AppointmentItem ? "AppointmentItem" : "other item type")}");
            }
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Inspector item HashCode: '{InspectorInstance.GetHashCode()}{(_inspectorItemType == OutlookItemType.MailItem ? "" : " [NOT for a MailItem]")}'");
			// Attached for every item type, so InspectorCloseHandler always runs and can release
			// the handles.
			AttachInspectorCloseHandler(InspectorInstance);
			CaptureHashCode(InspectorInstance);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... InspectorFormAdxBeforeFormShow");
		}

		private bool IsInspectorKnown()
		{
			// Membership is tested by the stored hash code, so it depends on CaptureHashCode
			// having run before the form showed.
			var isKnown = AddinModuleInstance.KnownMailInspectors.Contains(_inspectorHashCode);
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", $"Inspector is{(isKnown ? " known" : " NOT known")}");
			return isKnown;
		}

		private void OnPropertyChange(string propertyName)
		{
			// The comparison ignores case; only a change of the SendUsingAccount property refills
			// the alias list.
			if (string.Compare(propertyName, "SendUsingAccount", StringComparison.InvariantCultureIgnoreCase) == 0) {
				OutlookSendFromFieldChange();
			}
		}

		private void OutlookSendFromFieldChange()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "OutlookSendFromFieldChange ...");
			Account outlookSendAsAccount = null;
			try {
				if (_inspectorMailItem == null) {
					Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "_inspectorMailItem is null");
					return;
				}
				// When the user changes the From account, the alias list is rebuilt for the new
				// account's address; an empty address leaves the combo as it was.
				var senderAddress = GetPrimarySmtpAddress(_inspectorMailItem);
				if (!string.IsNullOrEmpty(senderAddress)) {
					PopulateSmtpAddressCombo(comboBoxAliases, senderAddress, AttachChangeHandler, DetachChangeHandler);
				}
			} finally {
				AddinModule.SafeComRelease(outlookSendAsAccount);
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... OutlookSendFromFieldChange");
		}

		/// <summary>
		/// SelectedIndexChanged handler: passes the combo and the inspector's current item to the
		/// two-argument overload. The item reference is released afterwards, and any exception is
		/// logged to the event log and rethrown.
		/// </summary>
		private void SendAsAddressChangeHandler(object sender, EventArgs eventArgs)
		{
			try {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Calling the change handler");
				object currentOutlookItem = null;
				try {
					// CurrentItem gives a new COM reference on each read, which the finally block
					// releases.
					currentOutlookItem = InspectorInstance.CurrentItem;
					SendAsAddressChangeHandler(comboBoxAliases, currentOutlookItem);
				}
				finally {
					if (currentOutlookItem != null) {
						AddinModule.SafeComRelease(currentOutlookItem);
					}
				}
			} catch (System.Exception ex) {
				Logger.EventLogError(ex);
				throw;
			}
		}

		private void SetRegionState()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "SetRegionState ...");
			// A minimize request also locks the combo and shows only the Unknown text, then clears
			// the flag so the next form starts in the normal state.
			if (_MinimizeFormShown) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "_MinimizeFormShown = true");
				_FormShown.RegionState = AddinExpress.OL.ADXRegionState.rsMinimized;
				_ComboBoxShown.Enabled = false;
                ClearAndSetComboAddressList(Melmeto.EAM.AddIn.Properties.Resources.Unknown, _ComboBoxShown);
				_MinimizeFormShown = false;
			}
			else {
				_FormShown.RegionState = AddinExpress.OL.ADXRegionState.rsNormal;
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "... SetRegionState");
		}

		#endregion
	}

	/// <summary>
	/// Kinds of item an inspector can hold, as far as this form cares: a MailItem or anything else.
	/// </summary>
	internal enum OutlookItemType
	{
		MailItem
		, Other
	}
}
