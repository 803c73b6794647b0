/*
 * Shows a RecipientFilter's blocked-recipient settings as two check boxes and a list editor.
 * UIFromConfiguration copies the settings into the controls while isUpdating is set, so the
 * CheckedChanged events this raises write nothing back. Later user clicks write straight into the
 * settings, and ConfigurationFromUI writes both check-box states again. The list editor is enabled
 * only while the block-list box is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients.UI
{
    public partial class BlockedRecipientEditorPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// True only while UIFromConfiguration fills the controls; the change handlers return early
        /// while it is set.
        /// </summary>
        private bool isUpdating;

        private BlockedRecipientSettings BlockedRecipients
        {
            get
            {
                // The cast throws InvalidCastException if this panel's Owner is anything other
                // than a RecipientFilter.
                return ((RecipientFilter)Owner).BlockedRecipients;
            }
        }

        public override string TabCaption
        {
            get
            {
                return "Blocked Recipients";
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "IPBlock")));
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeComponent();

            // Maps the console keys of the two settings to their check boxes in the inherited map.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockRecipientsOutsideAD", cbBlockNonGALRecipients);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockListEnabled", cbBlockListEnabled);

            recipientsGALHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.RecipientsGAL);
            recipientsHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.Recipient);
            blockedRecipientsEditorControl.AddNewCaption = "Add new address";
            blockedRecipientsEditorControl.EditCaption = "Edit address";
            blockedRecipientsEditorControl.ValueEditorLabel = "Recipients address to block:";
        }

        public override PolicyProcessingEngine.PPEObject PanelOwner
        {
            get
            {
                // Hands the settings object, not the filter itself, to the base panel as its
                // owner.
                return BlockedRecipients;
            }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            isUpdating = true;

            cbBlockNonGALRecipients.Checked = BlockedRecipients.BlockRecipientsOutsideAD;
            cbBlockListEnabled.Checked = BlockedRecipients.BlockListEnabled;
            blockedRecipientsEditorControl.Collection = BlockedRecipients.BlockedRecipients;

            // This call is needed here because the handler that normally calls UpdateUI returns
            // early while isUpdating is set.
            UpdateUI();

            isUpdating = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            BlockedRecipients.BlockRecipientsOutsideAD = cbBlockNonGALRecipients.Checked;
            BlockedRecipients.BlockListEnabled = cbBlockListEnabled.Checked;
        }

        private void cbBlockNonGALRecipients_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }

            BlockedRecipients.BlockRecipientsOutsideAD = cbBlockNonGALRecipients.Checked;
        }

        private void cbBlockListEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }

            BlockedRecipients.BlockListEnabled = cbBlockListEnabled.Checked;

            // Example: unchecking the block-list box stores false and disables the list editor,
            // and nothing here clears its entries.
            UpdateUI();
        }

        private void UpdateUI()
        {
            blockedRecipientsEditorControl.Enabled = cbBlockListEnabled.Checked;
        }
    }
}
