/*
 * Edits one sender-list entry through two radio-style choices: a single email address, or a domain
 * with an option to include its subdomains. UIFromConfiguration copies the entry's AddressType and
 * Address into the controls while the isUpdating guard is set. The change handlers then copy each
 * user edit straight back into Owner as it happens, so there is no separate save step. UpdateUI
 * enables only the editor that belongs to the checked choice. Subclasses supply the label text and
 * can hide the subdomain option.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    /// <summary>
    /// Page bound to a SenderListAccount, which is reached through Owner; it is abstract because
    /// the label text must come from a subclass.
    /// </summary>
    public abstract class SenderListAccountEditor : PagePanel<SenderListAccount>
    {
        // a flag to indicate whether UI is being updated or not.
        bool isUpdating;

        #region Constructors...
        public SenderListAccountEditor()
        {
            
        }
        #endregion Constructors...

        #region Properties...
        /// <summary>
        /// Text placed in infoLabel during Initialize, replacing the designer's default text.
        /// </summary>
        protected abstract string LabelText { get; }
        /// <summary>
        /// When overridden to return false, Initialize hides the subdomain box; the box's Checked
        /// state is still read by the domain handler.
        /// </summary>
        protected virtual bool AllowSubDomains { get{ return true; } }

        /// <summary>
        /// Exposes the edited entry as the page's owning object.
        /// </summary>
        public override PPEObject PanelOwner { get { return Owner; }  }

        #endregion Properties...

        #region Methods...

        /// <summary>
        /// Initialises the control.
        /// </summary>
        public override void Initialize()
        {
            // Controls are built first so that infoLabel exists when it is mapped below.
            InitializeComponent();
            base.Initialize();

            PropertyControlMap.Add(SenderListAccount.PropertyNames.Address, infoLabel);
            cbIncludeSubDomains.Visible = AllowSubDomains;
            infoLabel.Text = LabelText;
        }

        #region Database Settings Management..

        /// <summary>
        /// Updates the UI based on the current configuration.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            // Setting Checked and Text below fires the change handlers; without the flag,
            // assigning emailAddressEditor.Text would reset Owner.AddressType and Owner.Address
            // while they are still being read.
            isUpdating = true;
            switch (Owner.AddressType)
            {
                case Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.AddressType.EmailAddress:
                    senderAddressRadio.Checked = true;
                    senderDomainRadio.Checked = false;
                    emailAddressEditor.Text = Owner.Address;
                    cbIncludeSubDomains.Checked = false;
                    break;
                case Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.AddressType.Domain:
                    senderAddressRadio.Checked = false;
                    senderDomainRadio.Checked = true;
                    domainNameEditor.Text = Owner.Address;
                    cbIncludeSubDomains.Checked = false;
                    break;
                case Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.AddressType.DomainWithSubdomains:
                    senderAddressRadio.Checked = false;
                    senderDomainRadio.Checked = true;
                    domainNameEditor.Text = Owner.Address;
                    cbIncludeSubDomains.Checked = true;
                    break;
                // An unrecognised type leaves the controls as they were.
                default:
                    break;
            }
            isUpdating = false;
            // Called after the flag is cleared so that enabling follows the radios just set.
            UpdateUI();
        }


        #endregion Database Settings Management...

        /// <summary>
        /// Updates the Sender from emailAddressEditor.
        /// </summary>
        private void emailAddressEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            Owner.AddressType = AddressType.EmailAddress;
            Owner.Address = emailAddressEditor.Text;
        }

        /// <summary>
        /// Updates the Sender from domainNameEditor.
        /// </summary>
        private void domainNameEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            // This is also the handler for cbIncludeSubDomains.CheckedChanged, so ticking the box
            // with 'example.com' entered stores DomainWithSubdomains and stores the address again.
            Owner.AddressType = (!cbIncludeSubDomains.Checked) ? AddressType.Domain : AddressType.DomainWithSubdomains;
            Owner.Address = domainNameEditor.Text;
        }

        /// <summary>
        /// Occurs when Address check box changes.
        /// </summary>
        private void senderAddressRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            Owner.AddressType = AddressType.EmailAddress;            
            // Enables the address editor and disables the domain editor and the subdomain box.
            UpdateUI();
        }

        /// <summary>
        /// Occurs when domain check box changes.
        /// </summary>
        private void senderDomainRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            Owner.AddressType = AddressType.Domain;
            UpdateUI();
        }        

        /// <summary>
        /// Each editor is enabled only while its own choice is checked; the subdomain box follows
        /// the domain editor.
        /// </summary>
        void UpdateUI()
        {
            emailAddressEditor.Enabled = senderAddressRadio.Checked;
            domainNameEditor.Enabled = senderDomainRadio.Checked;
            cbIncludeSubDomains.Enabled = domainNameEditor.Enabled;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it exists and the call comes from Dispose rather
            // than from a finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.infoLabel = new System.Windows.Forms.Label();
            this.senderAddressRadio = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.senderDomainRadio = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.emailAddressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.domainNameEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.cbIncludeSubDomains = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.Location = new System.Drawing.Point(3, 7);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(138, 13);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = "Add sender to the block list:";
            // 
            // senderAddressRadio
            // 
            this.senderAddressRadio.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.senderAddressRadio.Checked = true;
            this.senderAddressRadio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.senderAddressRadio.CheckValue = "Y";
            this.senderAddressRadio.Location = new System.Drawing.Point(6, 29);
            this.senderAddressRadio.Name = "senderAddressRadio";
            this.senderAddressRadio.Size = new System.Drawing.Size(102, 23);
            this.senderAddressRadio.TabIndex = 1;
            this.senderAddressRadio.Text = "Email Address";
            this.senderAddressRadio.TextColor = System.Drawing.SystemColors.WindowText;
            this.senderAddressRadio.CheckedChanged += new System.EventHandler(this.senderAddressRadio_CheckedChanged);
            // 
            // senderDomainRadio
            // 
            this.senderDomainRadio.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.senderDomainRadio.Location = new System.Drawing.Point(6, 85);
            this.senderDomainRadio.Name = "senderDomainRadio";
            this.senderDomainRadio.Size = new System.Drawing.Size(102, 23);
            this.senderDomainRadio.TabIndex = 3;
            this.senderDomainRadio.Text = "Sender Domain";
            this.senderDomainRadio.TextColor = System.Drawing.SystemColors.WindowText;
            this.senderDomainRadio.CheckedChanged += new System.EventHandler(this.senderDomainRadio_CheckedChanged);
            // 
            // emailAddressEditor
            // 
            this.emailAddressEditor.Border.Class = "TextBoxBorder";
            this.emailAddressEditor.Location = new System.Drawing.Point(27, 59);
            this.emailAddressEditor.Name = "emailAddressEditor";
            this.emailAddressEditor.Size = new System.Drawing.Size(429, 20);
            this.emailAddressEditor.TabIndex = 2;
            this.emailAddressEditor.TextChanged += new System.EventHandler(this.emailAddressEditor_TextChanged);
            // 
            // domainNameEditor
            // 
            this.domainNameEditor.Border.Class = "TextBoxBorder";
            this.domainNameEditor.Location = new System.Drawing.Point(27, 114);
            this.domainNameEditor.Name = "domainNameEditor";
            this.domainNameEditor.Size = new System.Drawing.Size(429, 20);
            this.domainNameEditor.TabIndex = 4;
            this.domainNameEditor.TextChanged += new System.EventHandler(this.domainNameEditor_TextChanged);
            // 
            // cbIncludeSubDomains
            // 
            this.cbIncludeSubDomains.Location = new System.Drawing.Point(27, 137);
            this.cbIncludeSubDomains.Name = "cbIncludeSubDomains";
            this.cbIncludeSubDomains.Size = new System.Drawing.Size(138, 23);
            this.cbIncludeSubDomains.TabIndex = 5;
            this.cbIncludeSubDomains.Text = "Include sub domains";
            this.cbIncludeSubDomains.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbIncludeSubDomains.CheckedChanged += new System.EventHandler(this.domainNameEditor_TextChanged);
            // 
            // SenderListAccountEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbIncludeSubDomains);
            this.Controls.Add(this.domainNameEditor);
            this.Controls.Add(this.emailAddressEditor);
            this.Controls.Add(this.senderDomainRadio);
            this.Controls.Add(this.senderAddressRadio);
            this.Controls.Add(this.infoLabel);
            this.Name = "SenderListAccountEditor";
            this.Size = new System.Drawing.Size(479, 163);
            this.ResumeLayout(false);
        }
		private System.Windows.Forms.Label infoLabel;
        #endregion
        private CheckBoxX senderAddressRadio;
        private CheckBoxX senderDomainRadio;
        private TextBoxX emailAddressEditor;
        private TextBoxX domainNameEditor;
        private IContainer components;
        private CheckBoxX cbIncludeSubDomains;

        #endregion Methods...
    }
}
