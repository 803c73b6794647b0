/*
 * Shows the Sender ID filter's exception lists: the recipients and sender domains whose mail skips
 * the check. The page reaches the filter's bypass settings through Owner and hands each list to
 * its own list editor on every refresh. It also ties the two captions to the settings' property
 * keys. InitializeComponent builds the header, the labels and both editors.
 */
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI
{
    public class BypassedAddressesSettingsEditorPanel : PagePanel<ClassificationProvider>
    {
        private System.ComponentModel.IContainer components = null;
        private Melmeto.Common.UI.IconLabel blockedSenderHeaderLabel;
        private BypassedRecipientEditorControl bypassedRecipientsEditorControl;
        private BypassedSenderDomainEditorControl bypassedDomainsEditorControl;
        private Melmeto.Common.UI.DotNetBar.LabelX individualAddressesLabel;
        private Melmeto.Common.UI.DotNetBar.LabelX domainsLabel;

        /// <summary>
        /// Casts Owner to SenderIdFilter on every access, so the panel works only under that
        /// filter; any other owner throws InvalidCastException.
        /// </summary>
        private BypassedAddressesSettings BypassedAddressesSettings
        {
            get { return ((SenderIdFilter)Owner).BypassedAddressesSettings; }
        }

        public override string TabCaption
        {
            get { return "Exceptions"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Resources.Icons), @"ExceptionAddress"))); }
        }

        public override void Initialize()
        {
            base.Initialize();

            // InitializeComponent must run before the map entries and captions below, because it
            // creates the labels and editors they refer to.
            InitializeComponent();

            // These keys are written out in full and must stay identical, including the SenderID
            // casing, to the ones the settings object registers, because the mapping is by string.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedRecipients", individualAddressesLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedSenderDomains", domainsLabel);

            blockedSenderHeaderLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
            bypassedRecipientsEditorControl.AddNewCaption = "Add new recipient to bypass";
            bypassedRecipientsEditorControl.EditCaption = "Edit recipient";
            bypassedRecipientsEditorControl.ValueEditorLabel = "Bypass checks for the following recipient:";
            bypassedDomainsEditorControl.AddNewCaption = "Add new domain to bypass";
            bypassedDomainsEditorControl.EditCaption = "Edit domain";
            bypassedDomainsEditorControl.ValueEditorLabel = @"Bypass checks for the following domain:";

        }

        public override PPEObject PanelOwner
        {
            get { return BypassedAddressesSettings; }
        }

        /// <summary>
        /// Rebinds both editors to the settings' current collections each time the page is
        /// refreshed from configuration, after the base class has done its own update.
        /// </summary>
        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            bypassedRecipientsEditorControl.Collection = BypassedAddressesSettings.BypassedRecipients;
            bypassedDomainsEditorControl.Collection = BypassedAddressesSettings.BlockedDomains;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            blockedSenderHeaderLabel = new Melmeto.Common.UI.IconLabel();
            bypassedRecipientsEditorControl = new BypassedRecipientEditorControl();
            bypassedDomainsEditorControl = new BypassedSenderDomainEditorControl();
            individualAddressesLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            domainsLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            SuspendLayout();
            // 
            // blockedSenderHeaderLabel
            // 
            blockedSenderHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            blockedSenderHeaderLabel.Location = new System.Drawing.Point(3, 3);
            blockedSenderHeaderLabel.Name = "blockedSenderHeaderLabel";
            blockedSenderHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            blockedSenderHeaderLabel.Size = new System.Drawing.Size(548, 18);
            blockedSenderHeaderLabel.TabIndex = 0;
            blockedSenderHeaderLabel.Text = "Bypassed Addresses";
            // 
            // bypassedRecipientsEditorControl
            // 
            bypassedRecipientsEditorControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            bypassedRecipientsEditorControl.Location = new System.Drawing.Point(23, 48);
            bypassedRecipientsEditorControl.Name = "bypassedRecipientsEditorControl";
            bypassedRecipientsEditorControl.Size = new System.Drawing.Size(506, 146);
            bypassedRecipientsEditorControl.TabIndex = 2;
            // 
            // bypassedDomainsEditorControl
            // 
            bypassedDomainsEditorControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            bypassedDomainsEditorControl.Location = new System.Drawing.Point(23, 221);
            bypassedDomainsEditorControl.Name = "bypassedDomainsEditorControl";
            bypassedDomainsEditorControl.Size = new System.Drawing.Size(506, 146);
            bypassedDomainsEditorControl.TabIndex = 4;
            // 
            // individualAddressesLabel
            // 
            individualAddressesLabel.Location = new System.Drawing.Point(23, 27);
            individualAddressesLabel.Name = "individualAddressesLabel";
            individualAddressesLabel.Size = new System.Drawing.Size(104, 15);
            individualAddressesLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
            individualAddressesLabel.TabIndex = 1;
            individualAddressesLabel.Text = "Bypassed recipients:";
            // 
            // domainsLabel
            // 
            domainsLabel.Location = new System.Drawing.Point(23, 200);
            domainsLabel.Name = "domainsLabel";
            domainsLabel.Size = new System.Drawing.Size(139, 15);
            domainsLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
            domainsLabel.TabIndex = 3;
            domainsLabel.Text = "Bypassed Sender Domains:";
            // 
            // BypassedAddressesSettingsEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(domainsLabel);
            Controls.Add(individualAddressesLabel);
            Controls.Add(bypassedDomainsEditorControl);
            Controls.Add(bypassedRecipientsEditorControl);
            Controls.Add(blockedSenderHeaderLabel);
            Name = "BypassedAddressesSettingsEditorPanel";
            Size = new System.Drawing.Size(554, 619);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
