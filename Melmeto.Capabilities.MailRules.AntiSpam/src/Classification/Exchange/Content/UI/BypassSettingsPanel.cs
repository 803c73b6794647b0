/*
 * Presents the content filter's exemption lists for recipients, senders and sender domains as one
 * tab page. Initialize builds the controls, maps each setting's full property name to its
 * description label, and gives all three list editors the same icon and captions.
 * UIFromConfiguration then binds each editor to the matching collection on the owner's
 * BypassSettings, which every member reaches through the same cast of Owner. ConfigurationFromUI
 * adds nothing beyond the base call.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console.Elements;
using Melmeto.Console;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    /// <summary>
    /// Whitelist/Bypass settings UI.
    /// </summary>
    public class BypassSettingsPanel : PagePanel<ClassificationProvider>
    {
        public BypassSettingsPanel()
        {
        }

        /// <summary>
        /// Casting through object compiles whatever Owner's declared type is. A page whose Owner is
        /// not a ContentFilter therefore fails with InvalidCastException on first access, not at
        /// build time. The value is read again on every access, never cached.
        /// </summary>
        BypassSettings BypassSettings { get { return ((ContentFilter)(object)Owner).BypassSettings; } }

        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // The keys are plain strings, so they must match the setting names exactly and a typo
            // is not caught by the compiler. The description labels are the mapped controls, not
            // the editors.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedRecipients", recipientsInfoLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedSenders", sendersInfoLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedSenderDomains", senderDomainsInfoLabel);

            recipientsLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
            sendersLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
            senderDomainsLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);

            // The chained assignment gives all three editors identical text, so changing one
            // string changes every section.
            recipientsListEditor.ValueEditorLabel = sendersListEditor.ValueEditorLabel 
                = senderDomainsListEditor.ValueEditorLabel = "Address to exclude:";

            recipientsListEditor.AddNewCaption = sendersListEditor.AddNewCaption = senderDomainsListEditor.AddNewCaption 
                = "Add new address";

            recipientsListEditor.EditCaption = sendersListEditor.EditCaption = senderDomainsListEditor.EditCaption
                = "Edit address";
        }

        #region PagePanel Overrides

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return BypassSettings; }
        }

        public override string TabCaption
        {
            get { return "Exceptions"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Console.Resources.Icons), "Exclusions"))); }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Rebinding on every refresh makes each editor show the collection object the settings
            // hold at that moment, even if it was replaced since the last call.
            recipientsListEditor.Collection = BypassSettings.BypassedRecipients;
            sendersListEditor.Collection = BypassSettings.BypassedSenders;            
            senderDomainsListEditor.Collection = BypassSettings.BypassedSenderDomains;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three identical blocks 201 pixels apart, with headers at 3, 204 and 405. In
        /// each block the editor starts 38 pixels below its header and is 157 high, so it ends 6
        /// pixels above the next header (41 + 157 = 198, next at 204). The anchors make headers and
        /// editors stretch horizontally.
        /// </summary>
        private void InitializeComponent()
        {
            this.recipientsLabel = new Melmeto.Common.UI.IconLabel();
            this.recipientsInfoLabel = new System.Windows.Forms.Label();
            this.recipientsListEditor = new BypassedRecipientEditorControl();
            this.sendersLabel = new Melmeto.Common.UI.IconLabel();
            this.sendersInfoLabel = new System.Windows.Forms.Label();
            this.sendersListEditor = new BypassedSenderEditorControl();
            this.senderDomainsLabel = new Melmeto.Common.UI.IconLabel();
            this.senderDomainsInfoLabel = new System.Windows.Forms.Label();
            this.senderDomainsListEditor = new BypassedSenderDomainEditorControl();
            this.SuspendLayout();

            this.recipientsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.recipientsLabel.Location = new Point(3, 3);
            this.recipientsLabel.Name = "recipientsLabel";
            this.recipientsLabel.Padding = new Padding(20, 0, 0, 0);
            this.recipientsLabel.Size = new Size(544, 18);
            this.recipientsLabel.TabIndex = 0;
            this.recipientsLabel.Text = "Recipients";

            this.recipientsInfoLabel.Location = new Point(29, 25);
            this.recipientsInfoLabel.Name = "recipientsInfoLabel";
            this.recipientsInfoLabel.Size = new Size(283, 13);
            this.recipientsInfoLabel.TabIndex = 1;
            this.recipientsInfoLabel.Text = "Do not filter message addressed to the following recipients:";

            this.recipientsListEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.recipientsListEditor.Location = new Point(32, 41);
            this.recipientsListEditor.Name = "recipientsListEditor";
            this.recipientsListEditor.Size = new Size(492, 157);
            this.recipientsListEditor.TabIndex = 2;

            this.sendersLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sendersLabel.Location = new Point(3, 204);
            this.sendersLabel.Name = "sendersLabel";
            this.sendersLabel.Padding = new Padding(20, 0, 0, 0);
            this.sendersLabel.Size = new Size(544, 18);
            this.sendersLabel.TabIndex = 3;
            this.sendersLabel.Text = "Senders";

            this.sendersInfoLabel.Location = new Point(29, 226);
            this.sendersInfoLabel.Name = "sendersInfoLabel";
            this.sendersInfoLabel.Size = new Size(239, 13);
            this.sendersInfoLabel.TabIndex = 4;
            this.sendersInfoLabel.Text = "Do not filter messages from the following senders:";

            this.sendersListEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sendersListEditor.Location = new Point(32, 242);
            this.sendersListEditor.Name = "sendersListEditor";
            this.sendersListEditor.Size = new Size(492, 157);
            this.sendersListEditor.TabIndex = 5;

            this.senderDomainsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.senderDomainsLabel.Location = new Point(3, 405);
            this.senderDomainsLabel.Name = "senderDomainsLabel";
            this.senderDomainsLabel.Padding = new Padding(20, 0, 0, 0);
            this.senderDomainsLabel.Size = new Size(544, 18);
            this.senderDomainsLabel.TabIndex = 6;
            this.senderDomainsLabel.Text = "Domains";

            this.senderDomainsInfoLabel.Location = new Point(29, 427);
            this.senderDomainsInfoLabel.Name = "senderDomainsInfoLabel";
            this.senderDomainsInfoLabel.Size = new Size(276, 13);
            this.senderDomainsInfoLabel.TabIndex = 7;
            this.senderDomainsInfoLabel.Text = "Do not filter messages from the following sender domains:";

            this.senderDomainsListEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.senderDomainsListEditor.Location = new Point(32, 443);
            this.senderDomainsListEditor.Name = "senderDomainsListEditor";
            this.senderDomainsListEditor.Size = new Size(492, 157);
            this.senderDomainsListEditor.TabIndex = 8;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.senderDomainsListEditor);
            this.Controls.Add(this.sendersListEditor);
            this.Controls.Add(this.recipientsListEditor);
            this.Controls.Add(this.senderDomainsInfoLabel);
            this.Controls.Add(this.sendersInfoLabel);
            this.Controls.Add(this.recipientsInfoLabel);
            this.Controls.Add(this.senderDomainsLabel);
            this.Controls.Add(this.sendersLabel);
            this.Controls.Add(this.recipientsLabel);
            this.Name = "BypassSettingsPanel";
            this.Size = new Size(550, 617);
            this.ResumeLayout(false);
        }

        #endregion

        private Melmeto.Common.UI.IconLabel recipientsLabel;
        private System.Windows.Forms.Label recipientsInfoLabel;
        private BypassedRecipientEditorControl recipientsListEditor;
        private Melmeto.Common.UI.IconLabel sendersLabel;
        private System.Windows.Forms.Label sendersInfoLabel;
        private BypassedSenderEditorControl sendersListEditor;
        private Melmeto.Common.UI.IconLabel senderDomainsLabel;
        private System.Windows.Forms.Label senderDomainsInfoLabel;
        private BypassedSenderDomainEditorControl senderDomainsListEditor;
    }
}
