/*
 * Shows the sender white list in a grid and keeps it in step with the owner's rule collections.
 * Initialize subscribes OnCollectionChanged to five content filter, Sender ID and Commtouch
 * collections, and Dispose removes the same five handlers, so any change to those collections
 * rebuilds the grid through RefreshAccounts. Add opens a modal editor on a scratch account and, if
 * the address is new, builds a real account with chosen bypass flags. Delete wraps removal in
 * BeginUpdate and EndUpdate on the capability settings. ShowingEditor keeps at least one bypass
 * set on every row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList.UI
{
	public partial class SenderWhiteListPanel : PagePanel<RulesProvider>
	{

        /// <summary>
        /// Created on first use by emptyEditor, then shared by every VERP row's Sender ID cell.
        /// </summary>
        RepositoryItemTextEdit editor;
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Each provider is null-checked before its handlers are removed, whereas Initialize
            // subscribes without checking.
            if (TypedOwner != null)
            {
                if (TypedOwner.ContentFilterProvider != null)
                {
                    TypedOwner.ContentFilterProvider.BypassSettings.BypassedSenders.PPEObjectContentChanged -= OnCollectionChanged;
                    TypedOwner.ContentFilterProvider.BypassSettings.BypassedSenderDomains.PPEObjectContentChanged -= OnCollectionChanged;
                }
                if (TypedOwner.SenderIdFilterProvider != null)
                {
                    TypedOwner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients.PPEObjectContentChanged -= OnCollectionChanged;
                }
                if (TypedOwner.CommtouchFilterProvider != null)
                {
                    TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderList.PPEObjectContentChanged -= OnCollectionChanged;
                    TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains.PPEObjectContentChanged -= OnCollectionChanged;
                }
            }

            base.Dispose(disposing);
		}

        /// <summary>
        /// Null when Owner is not a SenderWhiteListRulesProvider.
        /// </summary>
        private SenderWhiteListRulesProvider TypedOwner
        {
            get { return Owner as SenderWhiteListRulesProvider; }
        }

        /// <summary>
        /// Editor whose null text shows a centred N/A, so a null SyncSenderId reads as not
        /// applicable instead of an empty checkbox.
        /// </summary>
        private RepositoryItemTextEdit emptyEditor
        {
            get
            {
                if (editor == null)
                {
                    editor = new RepositoryItemTextEdit();
                    editor.NullText = "N/A";
                    editor.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
                    editor.Appearance.Options.UseTextOptions = true;
                    editor.AppearanceReadOnly.TextOptions.HAlignment = HorzAlignment.Center;
                    editor.AppearanceReadOnly.Options.UseTextOptions = true;                    
                }
                return editor;
            }
        }

        /// <summary>
        /// Returns the first capability of the owning connector whose settings are a Settings, or
        /// null if none match; the search runs again on every access, so BeginUpdate and EndUpdate
        /// in biDelete_Click each search separately.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                foreach (Capability capability in (Owner.Configuration.Feature.Parent as Connector).Capabilities)
                {
                    if (capability.Settings is Settings) return capability.Settings as Settings;
                }

                return null;
            }
        }

        public override string TabCaption
        {
            get
            {
                return "Sender White List";
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder(new IconHolder(
                    typeof(Resources.Icons),
                    "Settings")));
            }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            // Controls exist only after this call, so the event handlers below depend on
            // Initialize having run.
            this.InitializeComponent();
            ((AppearanceObject)this.colSenderId.AppearanceCell).TextOptions.HAlignment = HorzAlignment.Center;

            lblMissionCritical.Image = IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
            lblMissionCriticalAction.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Action);
            biAdd.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Add);
            biDelete.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Delete);
            // Delete stays disabled until gvList_FocusedRowChanged finds a selected row.
            biDelete.Enabled = false;

            // Each subscription here needs its matching removal in Dispose, or the collections
            // keep referencing this panel and go on refreshing it.
            TypedOwner.ContentFilterProvider.BypassSettings.BypassedSenders.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.ContentFilterProvider.BypassSettings.BypassedSenderDomains.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderList.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains.PPEObjectContentChanged += OnCollectionChanged;
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            RefreshAccounts();
        }

        /// <summary>
        /// Shared by all five collections: any content change rebuilds the whole grid.
        /// </summary>
        private void OnCollectionChanged(object sender, EventArgs args)
        {
            RefreshAccounts();
        }

        private void gvList_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // Enabled when any row is selected, though biDelete_Click acts only on the focused
            // row.
            biDelete.Enabled = gvList.SelectedRowsCount > 0;
        }

        private void biAdd_Click(object sender, EventArgs e)
        {
            // The 800 cap is checked before the dialog opens, against the accounts as last
            // refreshed.
            if (TypedOwner.Accounts.Count >= 800)
            {
                MessageBox.Show("Maximum number of records (800) has been reached. Remove some addresses in order to add a new one.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Scratch account edited by the dialog; only its Address and AddressType are copied
            // into the account built below.
            SenderListAccount account = new SenderListAccount(TypedOwner, String.Empty, AddressType.EmailAddress);

            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<SenderListAccount> consoleForm = new MelmetoConsoleForm<SenderListAccount>())
                {
                    consoleForm.Owner = account;
                    consoleForm.PagePanel = new SenderWhiteListAccountEditor();
                    consoleForm.PagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    consoleForm.Text = "Add new sender address / domain";
                    consoleForm.Width = 480;
                    consoleForm.Height = 240;
                    consoleForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                    consoleForm.MaximizeBox = consoleForm.MinimizeBox = consoleForm.ShowInTaskbar = false;

                    if (consoleForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        bool add = true;

                        // A CompareTo result of zero marks a duplicate, which is focused in the
                        // grid, found by its index in Accounts, instead of being added.
                        foreach (SenderListAccount account1 in TypedOwner.Accounts)
                        {
                            if (account1.CompareTo(account) == 0)
                            {
                                gvList.FocusedRowHandle = gvList.GetRowHandle(TypedOwner.Accounts.IndexOf(account1));
                                add = false;
                                break;
                            }
                        }

                        if (add)                        
                        {
                            SenderListAccount lAccount = new SenderListAccount(
                                TypedOwner,
                                account.Address,
                                account.AddressType);

                            // New entries bypass content filter and Sender ID but not Commtouch,
                            // so the at-least-one-bypass rule enforced in gvList_ShowingEditor
                            // holds from the start.
                            lAccount.SyncContentFilter = true;
                            lAccount.SyncSenderId = true;
                            lAccount.SyncCommtouch = false;

                            // Rebuilds the grid from the owner's collections so the new entry
                            // appears.
                            RefreshAccounts();
                        }
                    }
                }
            }
        }

        private void biDelete_Click(object sender, EventArgs e)
        {
            // The confirmation is shown only when a row is focused, because a negative handle
            // means no row is focused.
            if (gvList.FocusedRowHandle >= 0 && MessageBox.Show(
                Resources.Strings.DeleteConfirmationPrompt,
                Resources.Strings.DeleteConfirmationCaption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The finally pairs EndUpdate with BeginUpdate even when removal or refresh
                // throws.
                try
                {
                    //Make Single Flush
                    CapabilitySettings.BeginUpdate();
                    //Remove Record
                    SenderListAccount account = (SenderListAccount) gvList.GetRow(gvList.FocusedRowHandle);
                    TypedOwner.RemoveRecord(account.Address);
                    //Refresh View
                    this.RefreshAccounts();
                }
                finally
                {//Flush
                    CapabilitySettings.EndUpdate();
                }
            }
        }


        private void gvList_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (this.gvList.FocusedRowHandle >= 0)
            {
                SenderListAccount selectedAccount =
                    (SenderListAccount) this.gvList.GetRow(this.gvList.FocusedRowHandle);

                // A null SyncSenderId counts as false for the checks below.
                bool isSenderIdAvailable = false;
                if (selectedAccount.SyncSenderId != null)
                {
                    isSenderIdAvailable = selectedAccount.SyncSenderId.Value;
                }

                // Each check refuses to open a checkbox that is currently the row's only set
                // bypass, so no row ends with all three cleared; for example, content filter on
                // with Sender ID and Commtouch off gives Cancel = !(false | false) = true.
                if (this.gvList.FocusedColumn == this.colContentFilter && selectedAccount.SyncContentFilter)
                    e.Cancel = !(isSenderIdAvailable | selectedAccount.SyncCommtouch);

                if (this.gvList.FocusedColumn == this.colSenderId)
                {
                    // VERP rows never allow Sender ID edits; for others only clearing a set Sender
                    // ID that is the last bypass is blocked, and setting it is always allowed.
                    if (selectedAccount.AddressType == AddressType.VERP)
                        e.Cancel = true;
                    else
                        if (isSenderIdAvailable)
                            e.Cancel = !(selectedAccount.SyncContentFilter | selectedAccount.SyncCommtouch);
                }

                // Same rule for Commtouch: an unset box may always be set.
                if (this.gvList.FocusedColumn == this.colCommtouch && selectedAccount.SyncCommtouch)
                    e.Cancel = !(selectedAccount.SyncContentFilter | isSenderIdAvailable);
            }
        }

        /// <summary>
        /// Called per cell; only Sender ID cells of VERP rows get the N/A editor, and all others
        /// keep the column's checkbox.
        /// </summary>
        private void gvList_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (e.Column == colSenderId)
            {
                SenderListAccount account = (SenderListAccount)gvList.GetRow(e.RowHandle);

                if (account.AddressType == AddressType.VERP)
                    e.RepositoryItem = emptyEditor;
            }
        }

        private void RefreshAccounts()
        {
            // BeginUpdate and EndUpdate group the detach, rebuild and rebind below into one
            // repaint.
            gcAccounts.BeginUpdate();

            // Focus is saved before the source is cleared and restored afterwards, and any
            // exception from restoring it is swallowed so the refresh still finishes.
            int index = gvList.FocusedRowHandle;

            // The grid drops its binding before TypedOwner.RefreshAccounts rebuilds Accounts, then
            // binds to the rebuilt list.
            this.gcAccounts.DataSource = null;
            TypedOwner.RefreshAccounts();
            this.gcAccounts.DataSource = TypedOwner.Accounts;
            this.gcAccounts.RefreshDataSource();
            
            try
            {
                gvList.FocusedRowHandle = index;
            }
            catch
            {
            }

            gcAccounts.EndUpdate();
            gcAccounts.Refresh();
        }
    }
}
