/*
 * Drives a Send As address selector shown as an Add-in Express region in the Outlook reading pane.
 * Each explorer selection change runs AdxSelectionChange. It reads the first selected item and
 * compares its parent folder with the Sent Mail folder, then either hides the region with a
 * disabled 'Sent As' view or calls ShowAndInitializeRegion. The combo box's SelectedIndexChanged
 * handler is detached and reattached around programmatic changes to the list, and shared
 * InspectorForm helpers fill the combo and apply a chosen address to the single selected mail
 * item. A flag fed by the add-in module's inline response events puts the region into a disabled,
 * hidden state while an inline reply is being composed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.OL;
using Melmeto.EAM.OutlookSupport;
using Melmeto.Diagnostics;
using Melmeto.IdentityManager.Core;
using Microsoft.Office.Interop.Outlook;
using _Application = Microsoft.Office.Interop.Outlook._Application;

namespace Melmeto.EAM.AddIn
{
    //
    // Reading Pane
    //
    public sealed class ReadingPaneForm : ADXOlForm
    {
        /// <summary>
        /// Collects the mail items in the active explorer's selection into a map keyed by EntryID.
        /// Outlook's Selection is 1-based, so the loop runs from 1 to Count inclusive, capped at
        /// AddinModule.ExplorerSelectionActiveMaximum. The cap applies to the index, not to entries
        /// added: with three items selected and a maximum of 2, only items 1 and 2 are examined,
        /// and a non-mail item among them still uses up a position. An empty map is returned when
        /// there is no active explorer or nothing is selected.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, MailItemInfo> ActiveExplorerMailItemInfos()
        {
            var mailItemInfos = new System.Collections.Generic.Dictionary<string, MailItemInfo>();
            Explorer explorer = null;
            try
            {
                explorer = OutlookApp.ActiveExplorer();
                if (null != explorer)
                {
                    Selection selection = null;
                    try
                    {
                        selection = explorer.Selection;
                        for (var i = 1; (i <= selection.Count) && (i <= AddinModule.ExplorerSelectionActiveMaximum); i++)
                        {
                            var comObject = selection[i];
                            var mailItem = comObject as MailItem;
                            if (null != mailItem)
                            {
                                // Dictionary.Add throws on a repeated EntryID; the exception then
                                // leaves the method after the finally blocks release the selection
                                // and the explorer.
                                mailItemInfos.Add(mailItem.EntryID, new MailItemInfo(mailItem));
                                AddinModule.SafeComRelease(mailItem);
                            }
                            // The selection entry is released whether or not it was a mail item,
                            // so skipped items do not keep references alive.
                            AddinModule.SafeComRelease(comObject);
                        }
                    }
                    finally
                    {
                        AddinModule.SafeComRelease(selection);
                    }
                }
            }
            finally
            {
                AddinModule.SafeComRelease(explorer);
            }
            return mailItemInfos;
        }

        /// <summary>
        /// Read on each access, so the form uses whichever module instance is current at that
        /// moment rather than one captured at construction.
        /// </summary>
        private static AddinModule AddinModuleInstance
        {
            get { return AddinModule.CurrentInstance; }
        }

        private static _Application OutlookApp
        {
            get { return AddinModuleInstance.OutlookApp; }
        }

        /// <summary>
        /// Subscribing here means _inlineReplyInProgress tracks inline replies from the moment the
        /// form exists, before any selection change reaches it.
        /// </summary>
        public ReadingPaneForm()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.PaneSendAsRegion",
                "ReadingPaneSendAsForm constructing ...");
            InitializeComponent();
            // These subscriptions are removed in Dispose, so the AddinModule instance does not keep
            // this form reachable.
            AddinModuleInstance.InlineResponseStarted += InlineReplyStarted;
            AddinModuleInstance.InlineResponseClosed += InlineReplyClosed;
            Logger.DebugMessage("IdentityManager.OutlookAddIn.PaneSendAsRegion",
                "... ReadingPaneSendAsForm constructed");
        }

        /// <summary>
        /// Returns the selected item only when exactly one item is selected and it is a MailItem;
        /// an empty or multiple selection yields null rather than the first item. The selection is
        /// released here but the returned item is not, so the caller owns it and must release it,
        /// as the callers of GetSelectedMailItem do.
        /// </summary>
        private static MailItem GetMailItemFromSelection(Explorer explorer)
        {
            Selection selection = null;
            try
            {
                selection = explorer.Selection;
                if (1 != selection.Count)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ActiveExplorer.Selection.Count is not 1; no selected MailItem");
                    return null;
                }
                var mailItem = selection[1] as MailItem;
                if (null == mailItem)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ActiveExplorer.Selection[1] is not a MailItem; no selected MailItem");
                    return null;
                }
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "Subject '{0}:'", mailItem.Subject);
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "EntryID '{0}:'", mailItem.EntryID);
                // The conversation properties are read in their own try so that a failure there is
                // only logged and the mail item is still returned.
                try
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ConversationIndex '{0}:'", mailItem.ConversationIndex);
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ConversationTopic '{0}:'", mailItem.ConversationTopic);
                }
                catch (System.Exception exception)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "Unable to get ConversationIndex and/or ConversationTopic: exception thrown -" +
                        Environment.NewLine + exception);
                }
                return mailItem;
            }
            finally
            {
                AddinModule.SafeComRelease(selection);
            }
        }

        /// <summary>
        /// Same rules as GetMailItemFromSelection, applied to a single selected MeetingItem; the
        /// caller owns and releases the returned item.
        /// </summary>
        private static MeetingItem GetMeetingItemFromSelection(Explorer explorer)
        {
            Selection selection = null;
            try
            {
                selection = explorer.Selection;
                if (1 != selection.Count)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ActiveExplorer.Selection.Count is not 1; no selected MeetingItem");
                    return null;
                }
                var meetingItem = selection[1] as MeetingItem;
                if (null == meetingItem)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ActiveExplorer.Selection[1] is not a MeetingItem; no selected MeetingItem");
                    return null;
                }
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "Subject '{0}:'", meetingItem.Subject);
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "EntryID '{0}:'", meetingItem.EntryID);
                try
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ConversationIndex '{0}:'", meetingItem.ConversationIndex);
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "ConversationTopic '{0}:'", meetingItem.ConversationTopic);
                }
                catch (System.Exception exception)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "Unable to get ConversationIndex and/or ConversationTopic: exception thrown -" +
                        Environment.NewLine + exception);
                }
                return meetingItem;
            }
            finally
            {
                AddinModule.SafeComRelease(selection);
            }
        }

        /// <summary>
        /// Decides on each selection change whether the region is offered. It hides the region and
        /// shows a disabled 'Sent As' view when the first selected item is a mail item outside the
        /// Sent Mail folder. It calls ShowAndInitializeRegion when no mail item is first in the
        /// selection or the item sits in Sent Mail. Outlook errors are written to the event log
        /// instead of escaping the handler.
        /// </summary>
        private void AdxSelectionChange()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "AdxSelectionChange on Pane ...");

            // With an inline reply open, the Outlook lookups below are skipped and the region's
            // state is settled by ShowAndInitializeRegion, which checks the same flag.
            if (_inlineReplyInProgress)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "Inline reply in progress");
                EnableAddressSelection();
                ShowAndInitializeRegion();
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "... AdxSelectionChange done");
                return;
            }

            // These start empty and keep that value when no mail item is selected or its
            // properties cannot be read; conversationTopic and conversationIndex are only logged.
            var previousParentEntryID = string.Empty;
            var conversationTopic = string.Empty;
            var conversationIndex = string.Empty;

            if (null == OutlookApp)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                    "AddIn.AddinModule.CurrentInstance.OutlookApp is null");
                return;
            }
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "AddIn.AddinModule.CurrentInstance.OutlookApp is '{0}'", OutlookApp);

            Explorer explorer = null;
            Selection selection = null;
            // Becomes true as soon as the first selected item is a MailItem, even if reading its
            // properties afterwards fails.
            var selected = false;
            try
            {
                // The explorer is released as soon as its Selection has been taken, while the
                // selection lives until the outer finally. With no active explorer, the early
                // return still runs both finally blocks and skips the folder comparison below.
                try
                {
                    explorer = OutlookApp.ActiveExplorer();
                    if (null == explorer)
                    {
                        Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No ActiveExplorer");
                        return;
                    }
                    selection = explorer.Selection;
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", 
                        "Current explorer selection count '{0}'", selection.Count);
                }
                finally
                {
                    AddinModule.SafeComRelease(explorer);
                }
                // Only item 1 is examined, so a multiple selection is judged by its first item.
                if (selection.Count > 0)
                {
                    MailItem item = null;
                    try
                    {
                        item = selection[1] as MailItem;
                        if (null == item)
                        {
                            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                "First selected item is not a MailItem");
                        }
                        else
                        {
                            selected = true;
                            try
                            {
                                var subject = item.Subject;
                                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                    "Subject: '{0}'", subject);
                                var entryID = item.EntryID;
                                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                    "EntryID: '{0}'", entryID);
                                conversationTopic = item.ConversationTopic;
                                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                    "ConversationTopic: '{0}'", conversationTopic);
                                conversationIndex = item.ConversationIndex;
                                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                    "ConversationIndex: '{0}'", conversationIndex);
                                Folder parentFolder = null;
                                try
                                {
                                    // When Parent is not a Folder, previousParentEntryID stays
                                    // empty and the comparison below treats the item as not being
                                    // in Sent Mail.
                                    parentFolder = item.Parent as Folder;
                                    if (null != parentFolder)
                                    {
                                        previousParentEntryID = parentFolder.EntryID;
                                        Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                            "Parent.EntryID: '{0}'", previousParentEntryID);
                                    }
                                    else
                                    {
                                        Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                            "No parent folder");
                                    }
                                }
                                finally
                                {
                                    AddinModule.SafeComRelease(parentFolder);
                                }
                            }
                            catch (COMException exception)
                            {
                                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                    "Exception swallowed: '{0}'", exception.ToString());
                                // ignore - just means we won't be able to evaluate a conversation this time
                            }
                        }
                    }
                    finally
                    {
                        AddinModule.SafeComRelease(item);
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Any other failure is logged, and the method still goes on to the Sent Mail
                // comparison with whatever values were gathered.
                Logger.EventLogError(exception);
            }
            finally
            {
                AddinModule.SafeComRelease(selection);
            }

            NameSpace outlookMapiNamespace = null;
            try
            {
                outlookMapiNamespace = OutlookApp.GetNamespace("Mapi"); // Do not localise
                if (null == outlookMapiNamespace)
                {
                    Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "No 'Mapi' namespace on application");
                }
                else
                {
                    MAPIFolder defaultFolder = null;
                    try
                    {
                        defaultFolder = outlookMapiNamespace.GetDefaultFolder(
                            OlDefaultFolders.olFolderSentMail);
                        // Example: a received message in the Inbox has a parent EntryID different
                        // from Sent Mail's, so the region is hidden and 'Unknown' is shown. An
                        // item in Sent Mail, or no mail item at all (selected false), goes to
                        // ShowAndInitializeRegion. The ordinal comparison matches the EntryID
                        // strings character for character.
                        if (selected && string.CompareOrdinal(previousParentEntryID, defaultFolder.EntryID) != 0)
                        {
                            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                                "Topic '{0}', Index '{1}'", conversationTopic, conversationIndex);
                            RegionState = ADXRegionState.Hidden;
                            DisableAddressSelection(composing: false);
                        }
                        else
                        {
                            ShowAndInitializeRegion();
                        }
                    }
                    finally
                    {
                        AddinModule.SafeComRelease(defaultFolder);
                    }
                }
            }
            catch (System.Exception exception)
            {
                Logger.EventLogError(exception);
            }
            finally
            {
                AddinModule.SafeComRelease(outlookMapiNamespace);
            }

            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "... AdxSelectionChange done on Pane");
        }

        /// <summary>
        /// Detaching first keeps a single subscription. Removing a handler that is not subscribed
        /// does nothing, and without it repeated calls would run SendAsAddressChangeHandler once
        /// per attach.
        /// </summary>
        private void AttachChangeHandler()
        {
            DetachChangeHandler();
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Attaching the ReadingPane change handler");
            comboBoxPaneAliases.SelectedIndexChanged +=
                SendAsAddressChangeHandler;
        }

        /// <summary>
        /// Hands this pane's combo to the shared InspectorForm routine together with the value it
        /// should show.
        /// </summary>
        private void ClearAndSetComboAddressList(string comboOnlyValue)
        {
            InspectorForm.ClearAndSetComboAddressList(comboOnlyValue, comboBoxPaneAliases);
        }

        private void DetachChangeHandler()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Detaching the Pane change handler");
            comboBoxPaneAliases.SelectedIndexChanged -=
                SendAsAddressChangeHandler;
        }

        /// <summary>
        /// Detaches the handler before the list is cleared, because changing the items changes the
        /// selected index and would otherwise run SendAsAddressChangeHandler. composing=true shows
        /// the session's primary SMTP address under 'Send As'; composing=false shows the Unknown
        /// resource under 'Sent As'.
        /// </summary>
        private void DisableAddressSelection(bool composing)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Disabling address selection");
            DetachChangeHandler();
            var mailbox = AddinModule.CurrentInstance.SessionExchangeAccountPrimarySmtpAddress;
            ClearAndSetComboAddressList(composing ? mailbox : Properties.Resources.Unknown);
            labelPaneSendAs.Text = composing
                ? Properties.Resources.SendAsLabelText
                : Properties.Resources.SentAsLabelText;
            comboBoxPaneAliases.Enabled = false;
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Finished disabling address selection");
        }

        /// <summary>
        /// Fills the combo, then attaches the handler, and only then enables the combo for the
        /// user. AttachChangeHandler detaches first, so any subscription left by the fill is not
        /// doubled.
        /// </summary>
        private void EnableAddressSelection()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Enabling address selection");
            labelPaneSendAs.Text = Properties.Resources.SendAsLabelText;
            PopulateSmtpAddressCombo();
            AttachChangeHandler();
            comboBoxPaneAliases.Enabled = true;
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Finished enabling address selection");
        }

        /// <summary>
        /// Attaches the combo handler once the form loads; later enable and disable cycles detach
        /// and reattach it.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Loading the Pane region form ...");
            AttachChangeHandler();
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "... loaded the Pane region form");
        }

        /// <summary>
        /// Looks up the active explorer on each call and returns its single selected MailItem, or
        /// null when there is no explorer or the selection is not exactly one mail item. The
        /// explorer is released before returning, while the item is left for the caller to release.
        /// </summary>
        private MailItem GetSelectedMailItem()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "GetSelectedMailItem() called");
            Explorer explorer = null;
            try
            {
                explorer = OutlookApp.ActiveExplorer();
                if (null != explorer)
                {
                    return GetMailItemFromSelection(explorer);
                }
            }
            finally
            {
                AddinModule.SafeComRelease(explorer);
            }
            return null;
        }

        /// <summary>
        /// Meeting counterpart of GetSelectedMailItem, with the same null cases and the same
        /// ownership of the returned item.
        /// </summary>
        private MeetingItem GetSelectedMeetingItem()
        {
            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "GetSelectedMeetingItem() called");
            Explorer explorer = null;
            try
            {
                explorer = OutlookApp.ActiveExplorer();
                if (null != explorer)
                {
                    return GetMeetingItemFromSelection(explorer);
                }
            }
            finally
            {
                AddinModule.SafeComRelease(explorer);
            }
            return null;
        }

        /// <summary>
        /// Clears the flag so the next selection change goes through the normal folder check; the
        /// region itself is not updated until that selection change arrives.
        /// </summary>
        private void InlineReplyClosed(object sender, EventArgs eventArgs)
        {
            Logger.DebugMessage(
                "IdentityManager.OutlookAddIn.SendAsRegion", 
                "InlineReplyClosed ...");
            _inlineReplyInProgress = false;
            Logger.DebugMessage(
                "IdentityManager.OutlookAddIn.SendAsRegion",
                "... InlineReplyClosed done");
        }

        /// <summary>
        /// Sets the flag read by AdxSelectionChange and ShowAndInitializeRegion; like
        /// InlineReplyClosed, it does not redraw the region itself.
        /// </summary>
        private void InlineReplyStarted(object sender, EventArgs eventArgs)
        {
            Logger.DebugMessage(
                "IdentityManager.OutlookAddIn.SendAsRegion",
                "InlineReplyStarted ...");
            _inlineReplyInProgress = true;
            Logger.DebugMessage(
                "IdentityManager.OutlookAddIn.SendAsRegion",
                "... InlineReplyStarted done");
        }

        /// <summary>
        /// Fills the combo around the session's primary SMTP address. This form's attach and detach
        /// methods are passed in so the shared InspectorForm code can manage this combo's handler.
        /// </summary>
        private void PopulateSmtpAddressCombo()
        {
            var primarySmtpAddress = AddinModule.CurrentInstance.SessionExchangeAccountPrimarySmtpAddress;
            InspectorForm.PopulateSmtpAddressCombo(comboBoxPaneAliases, primarySmtpAddress, AttachChangeHandler, DetachChangeHandler);
        }

        /// <summary>
        /// Runs when the user picks an address. The selected mail item is looked up again at that
        /// moment, so it is null when the selection is not a single mail item. The shared
        /// InspectorForm handler receives it either way, and the item is released afterwards.
        /// </summary>
        private void SendAsAddressChangeHandler(object sender, EventArgs eventArgs)
        {
            MailItem mailItem = null;
            try
            {
                mailItem = GetSelectedMailItem();
                InspectorForm.SendAsAddressChangeHandler(comboBoxPaneAliases, mailItem);
            }
            finally
            {
                AddinModule.SafeComRelease(mailItem);
            }
        }

        /// <summary>
        /// Shows the region minimized and hands the selected mail item, or failing that the
        /// selected meeting item, to InspectorForm.InspectorFormShowing. A mail item is tried
        /// first, so a meeting is only used when the single selected item does not cast to
        /// MailItem. When neither is found, success stays false and the region is hidden with the
        /// combo disabled. During an inline reply, the region is hidden and the combo shows only
        /// the session mailbox under 'Send As'.
        /// </summary>
        private void ShowAndInitializeRegion()
        {
            var success = false;
            if (_inlineReplyInProgress)
            {
                Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                        "Inline reply in progress => not Showing alias selector");
                DisableAddressSelection(composing: true);
                RegionState = ADXRegionState.Hidden;
                return;
            }

            Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion",
                "Showing alias selector");
            RegionState = ADXRegionState.Minimized;
            MailItem mailItem = null;
            MeetingItem meetingItem = null;
            try
            {
                mailItem = GetSelectedMailItem();
                if (null != mailItem)
                {
                    success = true;
                    // !_inlineReplyInProgress is true at this point, since the method has already
                    // returned when the flag is set.
                    InspectorForm.InspectorFormShowing(comboBoxPaneAliases, labelPaneSendAs,
                        mailItem, AttachChangeHandler, DetachChangeHandler, this, !_inlineReplyInProgress);
                    // Returning from inside the try still runs the finally, which releases the
                    // item after InspectorFormShowing has used it.
                    return;
                }

                meetingItem = GetSelectedMeetingItem();
                if (null != meetingItem)
                {
                    success = true;
                    InspectorForm.InspectorFormShowing(comboBoxPaneAliases, labelPaneSendAs,
                        meetingItem, AttachChangeHandler, DetachChangeHandler, this);
                    return;
                }
            }
            finally
            {
                // At most one of the two items is non-null, because the meeting item is only
                // fetched when no mail item was found.
                if (null != mailItem)
                {
                    AddinModule.SafeComRelease(mailItem);
                }
                if (null != meetingItem)
                {
                    AddinModule.SafeComRelease(meetingItem);
                }
            }
            if (!success)
            {
                RegionState = ADXRegionState.Hidden;
                comboBoxPaneAliases.Enabled = false;
            }
        }

        /// <summary>
        /// True between the module's InlineResponseStarted and InlineResponseClosed events; while
        /// set, selection changes skip the folder check and ShowAndInitializeRegion keeps the
        /// region hidden.
        /// </summary>
        private bool _inlineReplyInProgress;

        #region IDisposable Override

        /// <summary>
        /// The module is checked for null before unsubscribing, because AddinModuleInstance reads
        /// AddinModule.CurrentInstance at disposal time rather than reusing the instance subscribed
        /// to in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != AddinModuleInstance))
            {
                AddinModuleInstance.InlineResponseStarted -= InlineReplyStarted;
                AddinModuleInstance.InlineResponseClosed -= InlineReplyClosed;
            }
            if (disposing && (null != components))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Builds the pane layout: a bordered panel anchored on all four sides so it stretches with
        /// the pane, holding the label and a DropDownList combo that accepts only listed entries,
        /// with the product caption above it. It also wires ADXSelectionChange to
        /// AdxSelectionChange and Load to FormLoad, the two entry points into this form's logic.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                    typeof (ReadingPaneForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.comboBoxPaneAliases = new System.Windows.Forms.ComboBox();
            this.labelPaneSendAs = new System.Windows.Forms.Label();
            this.labelProductName = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 (((((System.Windows.Forms.AnchorStyles.Top |
                      System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.comboBoxPaneAliases);
            this.panel1.Controls.Add(this.labelPaneSendAs);
            this.panel1.Location = new System.Drawing.Point(-1, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(843, 55);
            this.panel1.TabIndex = 7;
            // 
            // comboBoxPaneAliases
            // 
            this.comboBoxPaneAliases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPaneAliases.FormattingEnabled = true;
            this.comboBoxPaneAliases.Location = new System.Drawing.Point(74, 14);
            this.comboBoxPaneAliases.Name = "comboBoxPaneAliases";
            this.comboBoxPaneAliases.Size = new System.Drawing.Size(318, 21);
            this.comboBoxPaneAliases.TabIndex = 2;
            // 
            // labelPaneSendAs
            // 
            this.labelPaneSendAs.AutoSize = true;
            this.labelPaneSendAs.Location = new System.Drawing.Point(20, 18);
            this.labelPaneSendAs.Name = "labelPaneSendAs";
            this.labelPaneSendAs.Size = new System.Drawing.Size(47, 13);
            this.labelPaneSendAs.TabIndex = 1;
            this.labelPaneSendAs.Text = "Send As";
            // 
            // labelProductName
            // 
            this.labelProductName.AutoSize = true;
            this.labelProductName.Location = new System.Drawing.Point(12, 2);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(156, 13);
            this.labelProductName.TabIndex = 6;
            this.labelProductName.Text = " Melmeto Email Alias Manager ";
            // 
            // ReadingPaneForm
            // 
            this.ClientSize = new System.Drawing.Size(841, 59);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ReadingPaneForm";
            this.Text = "Melmeto Email Alias Manager";
            this.ADXSelectionChange +=
                new AddinExpress.OL.ADXOlForm.SelectionChange_EventHandler(this.AdxSelectionChange);
            this.Load += new System.EventHandler(this.FormLoad);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Address list shown in the pane; its SelectedIndexChanged is only subscribed through
        /// AttachChangeHandler, so the handler is never attached twice.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxPaneAliases;
        /// <summary>
        /// Switched between the Send As and Sent As resource texts by EnableAddressSelection and
        /// DisableAddressSelection, and also passed to InspectorForm.InspectorFormShowing.
        /// </summary>
        private System.Windows.Forms.Label labelPaneSendAs;
        private System.Windows.Forms.Label labelProductName;
    }
}
