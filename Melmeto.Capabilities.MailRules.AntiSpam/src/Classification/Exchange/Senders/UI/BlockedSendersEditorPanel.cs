/*
 * Settings page for the blocked-senders settings of the owning SenderFilter. It shows a check box
 * for blocking blank senders and three list editors for blocked addresses, domains, and domains
 * with subdomains. InitializeComponent leaves the lists, their labels and the second header
 * hidden. UIFromConfiguration copies the flag into the check box and hands each editor its
 * collection from the settings, guarded by isUpdating. The check box handler and
 * ConfigurationFromUI write the flag back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    /// <summary>
    /// Binds the blocked-senders settings of the owning SenderFilter to one visible check box and
    /// three hidden list editors. Initialize must run first, because it creates the controls and
    /// only then registers property keys and captions, and UIFromConfiguration and the handler both
    /// use those controls. The blank-senders flag travels both ways: it is loaded under the
    /// isUpdating guard and written back on each click and again in ConfigurationFromUI. The three
    /// collections only travel into the editors, and nothing on this page reads them back.
    /// </summary>
    public class BlockedSendersEditorPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// Set during UIFromConfiguration so the check box handler does not write the value being
        /// loaded back into the settings.
        /// </summary>
        private bool isUpdating;

        private IContainer components = null;
        private IconLabel blockedSenderHeaderLabel;
        /// <summary>
        /// Header over the check box; unlike blockedSenderHeaderLabel, it stays visible.
        /// </summary>
        private IconLabel blandSendersHeaderLabel;
        /// <summary>
        /// Carries the BlockEmptySenders flag, both when loading and when writing back.
        /// </summary>
        private CheckBoxX cbBlockNonGALRecipients;
        private BlockedSenderEditorControl blockedSenderEditorControl;
        private BlockedDomainEditorControl blockedDomainEditorControl;
        private BlockedDomainAndSubdomainsEditorControl blockedDomainAndSubdomainsEditorControl;
        private LabelX individualAddressesLabel;
        private LabelX domainsLabel;
        private LabelX domainsAndSubdomainsLabel;

        /// <summary>
        /// Reads the settings through Owner cast to SenderFilter, throwing InvalidCastException for
        /// any other owner.
        /// </summary>
        private BlockedSendersSettings BlockedSenders
        {
            get { return ((SenderFilter)Owner).BlockedSendersSettings; }
        }

        public override string TabCaption
        {
            // The tab caption names only the visible section, though the page also holds the
            // hidden list editors.
            get { return "Blank Senders"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "BlockList"))); }
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // Links each settings key to the control shown for it; the three lists map to their
            // caption labels rather than to their editors.
            PropertyControlMap.Add(BlockedSendersSettings.PropertyNames.BlockEmptySenders, cbBlockNonGALRecipients);
            PropertyControlMap.Add(BlockedSendersSettings.PropertyNames.BlockedSender, individualAddressesLabel);
            PropertyControlMap.Add(BlockedSendersSettings.PropertyNames.BlockedDomain, domainsLabel);
            PropertyControlMap.Add(BlockedSendersSettings.PropertyNames.BlockedDomainAndSubdomains, domainsAndSubdomainsLabel);

            // Both headers use the same BlockList icon as the tab.
            blandSendersHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.BlockList);
            blockedSenderHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.BlockList);

            // Editor captions are set here, after InitializeComponent, because the editor fields
            // are null until it has run.
            blockedSenderEditorControl.AddNewCaption = "Add new sender to block";
            blockedSenderEditorControl.EditCaption = "Edit sender address";
            blockedSenderEditorControl.ValueEditorLabel = "Block message from the following sender:";

            // Captions shown by the domain editor when adding or editing an entry.
            blockedDomainEditorControl.AddNewCaption = "Add new domain to block";
            blockedDomainEditorControl.EditCaption = "Edit domain";
            blockedDomainEditorControl.ValueEditorLabel = "Block message from the following domain:";

            // The domain-and-subdomains editor uses the same captions as the plain domain editor.
            blockedDomainAndSubdomainsEditorControl.AddNewCaption = "Add new domain to block";
            blockedDomainAndSubdomainsEditorControl.EditCaption = "Edit domain";
            blockedDomainAndSubdomainsEditorControl.ValueEditorLabel = "Block message from the following domain:";
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            // Returns the settings object, not the SenderFilter, as this page's owner.
            get { return BlockedSenders; }
        }

        /// <summary>
        /// The hint only goes to the base; every call reloads the flag and all three collections.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            isUpdating = true;

            // Assigning Checked can raise CheckedChanged; isUpdating makes the handler return
            // without writing.
            cbBlockNonGALRecipients.Checked = BlockedSenders.BlockEmptySenders;

            // Each editor receives the collection object held in the settings; no copy is made
            // here.
            blockedSenderEditorControl.Collection = BlockedSenders.BlockedSender;
            blockedDomainEditorControl.Collection = BlockedSenders.BlockedDomain;
            blockedDomainAndSubdomainsEditorControl.Collection = BlockedSenders.BlockedDomainAndSubdomains;

            // Cleared only after all four assignments succeed; if one throws, the flag stays set
            // and the check box handler keeps returning early until a later refresh completes.
            isUpdating = false;
        }

        /// <summary>
        /// Writes the same value the handler already writes on each click, so the stored flag
        /// matches the box even for changes made while isUpdating was set.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            // Only the flag is written back; the three lists are not read from the editors here.
            BlockedSenders.BlockEmptySenders = cbBlockNonGALRecipients.Checked;
        }

        /// <summary>
        /// Attached to CheckedChanged in InitializeComponent.
        /// </summary>
        private void cbBlockNonGALRecipients_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }

            // Outside a refresh, each click writes the new state to the settings at once.
            BlockedSenders.BlockEmptySenders = cbBlockNonGALRecipients.Checked;
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose and only when it has been
        /// assigned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the list sections from y 78 down: each editor is 146 high and sits 21 below its
        /// label, so the sections repeat every 173 pixels (editors at 99, 272, 445) and end at 591,
        /// inside the 619-high page; all list parts start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.blockedSenderHeaderLabel = new IconLabel();
            this.blandSendersHeaderLabel = new IconLabel();
            this.cbBlockNonGALRecipients = new CheckBoxX();
            this.blockedSenderEditorControl = new BlockedSenderEditorControl();
            this.blockedDomainEditorControl = new BlockedDomainEditorControl();
            this.blockedDomainAndSubdomainsEditorControl = new BlockedDomainAndSubdomainsEditorControl();
            this.individualAddressesLabel = new LabelX();
            this.domainsLabel = new LabelX();
            this.domainsAndSubdomainsLabel = new LabelX();
            this.SuspendLayout();
            // 
            // blockedSenderHeaderLabel
            // 
            this.blockedSenderHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockedSenderHeaderLabel.Location = new System.Drawing.Point(3, 54);
            this.blockedSenderHeaderLabel.Name = "blockedSenderHeaderLabel";
            this.blockedSenderHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.blockedSenderHeaderLabel.Size = new System.Drawing.Size(548, 18);
            this.blockedSenderHeaderLabel.TabIndex = 2;
            this.blockedSenderHeaderLabel.Text = "Blocked senders";
            this.blockedSenderHeaderLabel.Visible = false;
            // 
            // blandSendersHeaderLabel
            // 
            this.blandSendersHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blandSendersHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.blandSendersHeaderLabel.Name = "blandSendersHeaderLabel";
            this.blandSendersHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.blandSendersHeaderLabel.Size = new System.Drawing.Size(548, 18);
            this.blandSendersHeaderLabel.TabIndex = 0;
            this.blandSendersHeaderLabel.Text = "Blank Senders";
            // 
            // cbBlockNonGALRecipients
            // 
            this.cbBlockNonGALRecipients.AutoSize = true;
            this.cbBlockNonGALRecipients.Location = new System.Drawing.Point(23, 31);
            this.cbBlockNonGALRecipients.Name = "cbBlockNonGALRecipients";
            this.cbBlockNonGALRecipients.Size = new System.Drawing.Size(199, 15);
            this.cbBlockNonGALRecipients.TabIndex = 1;
            this.cbBlockNonGALRecipients.Text = "Block messages from blank senders";
            this.cbBlockNonGALRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbBlockNonGALRecipients.CheckedChanged += new EventHandler(this.cbBlockNonGALRecipients_CheckedChanged);
            // 
            // blockedSenderEditorControl
            // 
            this.blockedSenderEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockedSenderEditorControl.Location = new System.Drawing.Point(23, 99);
            this.blockedSenderEditorControl.Name = "blockedSenderEditorControl";
            this.blockedSenderEditorControl.Size = new System.Drawing.Size(506, 146);
            this.blockedSenderEditorControl.TabIndex = 4;
            this.blockedSenderEditorControl.Visible = false;
            // 
            // blockedDomainEditorControl
            // 
            this.blockedDomainEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockedDomainEditorControl.Location = new System.Drawing.Point(23, 272);
            this.blockedDomainEditorControl.Name = "blockedDomainEditorControl";
            this.blockedDomainEditorControl.Size = new System.Drawing.Size(506, 146);
            this.blockedDomainEditorControl.TabIndex = 6;
            this.blockedDomainEditorControl.Visible = false;
            // 
            // blockedDomainAndSubdomainsEditorControl
            // 
            this.blockedDomainAndSubdomainsEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockedDomainAndSubdomainsEditorControl.Location = new System.Drawing.Point(23, 445);
            this.blockedDomainAndSubdomainsEditorControl.Name = "blockedDomainAndSubdomainsEditorControl";
            this.blockedDomainAndSubdomainsEditorControl.Size = new System.Drawing.Size(506, 146);
            this.blockedDomainAndSubdomainsEditorControl.TabIndex = 8;
            this.blockedDomainAndSubdomainsEditorControl.Visible = false;
            // 
            // individualAddressesLabel
            // 
            this.individualAddressesLabel.Location = new System.Drawing.Point(23, 78);
            this.individualAddressesLabel.Name = "individualAddressesLabel";
            this.individualAddressesLabel.Size = new System.Drawing.Size(139, 15);
            this.individualAddressesLabel.Style = eDotNetBarStyle.OfficeXP;
            this.individualAddressesLabel.TabIndex = 3;
            this.individualAddressesLabel.Text = "Individual e-mail addresses:";
            this.individualAddressesLabel.Visible = false;
            // 
            // domainsLabel
            // 
            this.domainsLabel.Location = new System.Drawing.Point(23, 251);
            this.domainsLabel.Name = "domainsLabel";
            this.domainsLabel.Size = new System.Drawing.Size(49, 15);
            this.domainsLabel.Style = eDotNetBarStyle.OfficeXP;
            this.domainsLabel.TabIndex = 5;
            this.domainsLabel.Text = "Domains:";
            this.domainsLabel.Visible = false;
            // 
            // domainsAndSubdomainsLabel
            // 
            this.domainsAndSubdomainsLabel.Location = new System.Drawing.Point(23, 424);
            this.domainsAndSubdomainsLabel.Name = "domainsAndSubdomainsLabel";
            this.domainsAndSubdomainsLabel.Size = new System.Drawing.Size(166, 15);
            this.domainsAndSubdomainsLabel.Style = eDotNetBarStyle.OfficeXP;
            this.domainsAndSubdomainsLabel.TabIndex = 7;
            this.domainsAndSubdomainsLabel.Text = "Domain including all subdomains:";
            this.domainsAndSubdomainsLabel.Visible = false;
            // 
            // BlockedSendersEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.domainsAndSubdomainsLabel);
            this.Controls.Add(this.domainsLabel);
            this.Controls.Add(this.individualAddressesLabel);
            this.Controls.Add(this.blockedDomainAndSubdomainsEditorControl);
            this.Controls.Add(this.blockedDomainEditorControl);
            this.Controls.Add(this.blockedSenderEditorControl);
            this.Controls.Add(this.blockedSenderHeaderLabel);
            this.Controls.Add(this.blandSendersHeaderLabel);
            this.Controls.Add(this.cbBlockNonGALRecipients);
            this.Name = "BlockedSendersEditorPanel";
            this.Size = new System.Drawing.Size(554, 619);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
