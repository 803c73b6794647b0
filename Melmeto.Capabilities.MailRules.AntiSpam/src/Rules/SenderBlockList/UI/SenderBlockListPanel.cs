/*
 * Shows the owner's blocked senders and domains in a grid, adds them through a modal editor dialog
 * with a cap of 800 entries, deletes the focused entry, and binds the next-rule choice to a pair
 * of radio-style check boxes. Initialize must run first: it builds the controls and subscribes to
 * three collections on the owner, whose changes rebind the grid, and Dispose removes those
 * subscriptions. UIFromConfiguration copies owner state into the controls while the loading flag
 * stops the check box handlers from writing it back. ConfigurationFromUI and those handlers write
 * the choice back. Add and delete are wrapped in BeginUpdate and EndUpdate on the capability
 * settings.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.UI
{
    public partial class SenderBlockListPanel : PagePanel<RulesProvider>
    {
        /// <summary>
        /// True while the panel sets the check boxes itself, so their CheckedChanged handlers
        /// return early instead of writing NextRuleAction to the owner.
        /// </summary>
        private bool loading;

        public SenderBlockListPanel()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Detaches the three handlers attached in Initialize, so later changes to the owner's
            // collections no longer call RefreshAccounts on this disposed panel.
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedSender.PPEObjectContentChanged -= OnCollectionChanged;
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedDomain.PPEObjectContentChanged -= OnCollectionChanged;
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains.PPEObjectContentChanged -= OnCollectionChanged;

            base.Dispose(disposing);
        }

        private SenderBlockListRulesProvider TypedOwner
        {
            // Null when Owner is some other provider type.
            get { return Owner as SenderBlockListRulesProvider; }
        }

        private Settings CapabilitySettings
        {
            get
            {
                // Scans the capabilities of the connector that is the parent of the owner's
                // feature and returns the first whose Settings is a Settings instance, or null.
                // The scan runs on every access, so each add or delete runs it twice.
                foreach (Capability capability in ((Connector)Owner.Configuration.Feature.Parent).Capabilities)
                {
                    if (capability.Settings is Settings)
                    {
                        return capability.Settings as Settings;
                    }
                }

                return null;
            }
        }

        public override string TabCaption
        {
            get { return "Sender Block List"; }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder(
                    new IconHolder(typeof(Resources.Icons), "Settings")));
            }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            InitializeComponent();

            lblMissionCritical.Image = IconLibrary.ToSmallBitmap(Resources.Icons.BlockList);
            lblMissionCriticalAction.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Action);
            lblNextRuleAction.Image = IconLibrary.ToSmallBitmap(Resources.Icons.NextPolicyAction);

            biAdd.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Add);
            biDelete.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Delete);

            // Delete stays disabled until a focused row change reports a selected row.
            biDelete.Enabled = false;

            // A change to any of the three blocked collections rebinds the grid through
            // RefreshAccounts.
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedSender.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedDomain.PPEObjectContentChanged += OnCollectionChanged;
            TypedOwner.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains.PPEObjectContentChanged += OnCollectionChanged;

            // The action picker offers every action type except Deliver and is then bound to this
            // panel.
            actionPicker.ExcludedActions = AntiSpamActionType.Deliver;
            actionPicker.AntiSpamActionPropertyIndex = 0;
            actionPicker.InitalizeChild(this);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            actionPicker.UIFromConfiguration(hint);
            // Raised only after the picker is updated, so that setting Checked below writes
            // nothing back. If NextRuleAction is neither value, both boxes end up unchecked.
            loading = true;            

            TypedOwner.RefreshAccounts();
            gcAccounts.DataSource = TypedOwner.Accounts;
            cbMoveToNextRule.Checked = TypedOwner.NextRuleAction == NextRuleAction.MoveToTheNextRule;
            cbProcessNoMoreRules.Checked = TypedOwner.NextRuleAction == NextRuleAction.ProcessNoMoreRules;
            
            loading = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            // Only the first box is read, so any state other than checked saves
            // ProcessNoMoreRules.
            if (cbMoveToNextRule.Checked)
            {
                TypedOwner.NextRuleAction = NextRuleAction.MoveToTheNextRule;
            }
            else
            {
                TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;
            }

        }
        
        private void OnCollectionChanged(object sender, EventArgs args)
        {
            RefreshAccounts();
        }

        private void gvList_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            biDelete.Enabled = gvList.SelectedRowsCount > 0;
        }

        private void biAdd_Click(object sender, EventArgs e)
        {
            // At 800 or more entries the message is shown and no dialog opens. At 799 the add goes
            // ahead and the list reaches 800.
            if (TypedOwner.Accounts.Count >= 800)
            {
                MessageBox.Show("Maximum number of records (800) has been reached. Remove some addresses in order to add a new one.", 
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // Starts with an empty address and the EmailAddress type. The editor dialog fills it
            // in through its Owner.
            SenderListAccount newSender = new SenderListAccount(TypedOwner, string.Empty, 
                AddressType.EmailAddress);
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<SenderListAccount> siNewForm = new MelmetoConsoleForm<SenderListAccount>())
                {
                    siNewForm.Owner = newSender;
                    siNewForm.PagePanel = new SenderBlockListAccountEditor();
                    siNewForm.PagePanel.Anchor = AnchorStyles.Top  | AnchorStyles.Left | AnchorStyles.Right;
                    siNewForm.Text = "Add new sender address / domain";
                    siNewForm.Width = 480;
                    siNewForm.Height = 250;
                    siNewForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                    siNewForm.MaximizeBox = siNewForm.MinimizeBox = siNewForm.ShowInTaskbar = false;
                    // Only OK commits. On cancel, newSender is dropped.
                    if (siNewForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        bool addNew = true;

                        // An entry that compares equal moves focus to the existing entry's index
                        // in Accounts and stops the add, so duplicates are never stored.
                        foreach (SenderListAccount account in TypedOwner.Accounts)
                        {
                            if (account.CompareTo(newSender) == 0)
                            {
                                gvList.FocusedRowHandle = gvList.GetRowHandle(TypedOwner.Accounts.IndexOf(account));
                                addNew = false;
                                break;
                            }
                        }

                        try
                        {
                            // The bracket runs even when nothing is added, and finally ensures
                            // EndUpdate runs if AddAccount throws.
                            CapabilitySettings.BeginUpdate();

                            if (addNew)
                            {
                                TypedOwner.AddAccount(newSender);
                                gvList.RefreshData();
                            }
                        }
                        finally
                        {
                            CapabilitySettings.EndUpdate();
                        }
                    }
                }
            }

        }

        private void biDelete_Click(object sender, EventArgs e)
        {
            // A negative handle means no data row is focused, and then nothing happens.
            if (gvList.FocusedRowHandle >= 0)
            {
                if (MessageBox.Show(Strings.DeleteConfirmationPrompt, Strings.DeleteConfirmationCaption,
                   MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        CapabilitySettings.BeginUpdate();
                        // The focused row's object is removed from the owner, and then the grid
                        // re-reads its data.
                        SenderListAccount account = (SenderListAccount)gvList.GetRow(gvList.FocusedRowHandle);
                        TypedOwner.RemoveAccount(account);
                        gvList.RefreshData();
                    }
                    finally
                    {
                        CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        private void cbMoveToNextRule_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while UIFromConfiguration copies the owner's value into the boxes. Otherwise
            // the owner is updated at once, with the flag held around the write.
            if (loading || !cbMoveToNextRule.Checked)
            {
                return;
            }

            loading = true;

            TypedOwner.NextRuleAction= NextRuleAction.MoveToTheNextRule;

            loading = false;
        }

        private void cbProcessNoMoreRules_CheckedChanged(object sender, EventArgs e)
        {
            // Same guard as the other box, writing ProcessNoMoreRules.
            if (loading || !cbProcessNoMoreRules.Checked)
            {
                return;
            }

            loading = true;

            TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;

            loading = false;
        }

        private void RefreshAccounts()
        {
            // Holds grid updates until EndUpdate at the end of the method.
            gcAccounts.BeginUpdate();

            int selectedRow = gvList.FocusedRowHandle;
            // Detaches the grid before the owner reloads its Accounts, then binds to the reloaded
            // list.
            gcAccounts.DataSource = null;

            TypedOwner.RefreshAccounts();
            gcAccounts.DataSource = TypedOwner.Accounts;

            gcAccounts.RefreshDataSource();

            // Restores the previously focused handle. Any exception from that is swallowed, and
            // the grid keeps whatever focus it has.
            try
            {
                gvList.FocusedRowHandle = selectedRow;
            }
            catch
            {
            }

            gcAccounts.EndUpdate();
            gcAccounts.Refresh();
        }

    }
}
