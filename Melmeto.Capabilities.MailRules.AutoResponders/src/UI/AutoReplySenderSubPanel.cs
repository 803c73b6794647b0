/*
 * Edits who an auto-reply comes from and its Reply-To address. Two pairs of radio-style checkboxes
 * choose the mode for each address, and two address editors hold any specified address. Each
 * checked radio's Tag is parsed into the matching option enum, and each editor change writes its
 * text, straight to the sender options reached through the owner's configuration.
 * UIFromConfiguration pushes the stored values back into the controls. UpdateUI enables each
 * editor only while its "specified address" radio is checked.
 */
using System;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    public partial class AutoReplySenderSubPanel : ContainablePagePanel<Policy>
    {
        public AutoReplySenderSubPanel()
        {
            InitializeComponent();
        }

        private void FromOption_CheckedChanged(object sender, EventArgs e)
        {
            var option = (CheckBoxX)sender;
            // Unchecking a radio also raises CheckedChanged, so only the newly checked one updates
            // the option.
            if (option.Checked)
            {
                // The Tag must spell an enum member exactly: for example, "SpecifiedAddress"
                // parses to AutoReplySenderOption.SpecifiedAddress, and any other text makes
                // Enum.Parse throw.
                TypedPanelOwner.SenderOption = (AutoReplySenderOption)Enum.Parse(typeof(AutoReplySenderOption), (string)option.Tag);
                this.UpdateUI();
            }
        }

        private void ReplyToOption_CheckedChanged(object sender, EventArgs e)
        {
            var option = (CheckBoxX)sender;
            if (option.Checked)
            {
                TypedPanelOwner.ReplyToOption = (ReplyToOption)Enum.Parse(typeof(ReplyToOption), (string)option.Tag);
                this.UpdateUI();
            }
        }

        private void txtSenderAddress_ContentChange(object sender, EventArgs e)
        {
            // Every content change is written through at once, with no validation here.
            TypedPanelOwner.Sender = ((ARAutoResponseResolverTemplateEditor)sender).Text;
        }

        private void txtReplyToAddress_ContentChange(object sender, EventArgs e)
        {
            TypedPanelOwner.ReplyTo = ((ARAutoResponseResolverTemplateEditor)sender).Text;
        }

        private void UpdateUI()
        {
            // An editor can be edited only while its "specified address" option is chosen.
            txtReplyToAddress.Enabled = cbReplyToAddress.Checked;
            txtSenderAddress.Enabled = cbSenderAddress.Checked;
        }

        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                // Yields null while the panel has no owner. The cast throws if the configuration
                // is of another type.
                return Owner == null ? null : (AutoResponderCapabilityConfiguration)Owner.Configuration;
            }
        }

        private AutoReplySenderOptions TypedPanelOwner
        {
            // Null passes through when there is no configuration, but AutoReplyOptions itself is
            // not checked.
            get { return TypedConfiguration == null ? null : TypedConfiguration.AutoReplyOptions.SenderOption; }
        }

        protected override PPEObject PanelOwnerImpl
        {
            get { return TypedPanelOwner; }
        }

        #region IMelmetoConsolePanel Members

        public override void Initialize()
        {
            base.Initialize();

            // Directory lookups from both editors are limited to mail-enabled entries.
            txtSenderAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            txtReplyToAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

            PropertyControlMap.Add("AutoReplySenderOptions.Sender", txtSenderAddress);
            PropertyControlMap.Add("AutoReplySenderOptions.ReplyTo", txtReplyToAddress);

            // The designer never checks a radio, so both editors start disabled until
            // configuration is loaded.
            UpdateUI();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Setting Checked raises FromOption_CheckedChanged, which writes the same option back
            // and refreshes the enabled state. Unknown or unmatched values leave the radios as
            // they are.
            switch (this.TypedPanelOwner.SenderOption)
            {
                case AutoReplySenderOption.OriginalMessageRecipient:
                    this.cbSenderIsOriginalRecipient.Checked = true;
                    break;

                case AutoReplySenderOption.SpecifiedAddress:
                    this.cbSenderAddress.Checked = true;
                    break;

                case AutoReplySenderOption.Unknown:
                default:
                    break;
            }

            // The Reply-To radios follow the same rule: setting Checked re-enters
            // ReplyToOption_CheckedChanged.
            switch (this.TypedPanelOwner.ReplyToOption)
            {
                case ReplyToOption.IsSender:
                    this.cbReplyToIsSender.Checked = true;
                    break;

                case ReplyToOption.SpecifiedAddress:
                    this.cbReplyToAddress.Checked = true;
                    break;
                case ReplyToOption.Unknown:
                default:
                    break;
            }

            this.txtSenderAddress.Text = this.TypedPanelOwner.Sender;
            this.txtReplyToAddress.Text = this.TypedPanelOwner.ReplyTo;
        }

        #endregion
    }
}
