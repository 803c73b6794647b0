/*
 * Wizard panel where the administrator picks the mailbox stored as the configuration's
 * AdminContact.Mailbox, using a directory entry resolver. Initialize must run before the load and
 * save methods, because it creates the resolver, sets its filter and hooks its status event. The
 * value moves both ways. UIFromConfiguration copies the stored mailbox into the resolver, and
 * ConfigurationFromUI copies it back. The status handler also writes it back each time the
 * resolution status changes to anything other than NotResolved.
 */
using System;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;
using Melmeto.Console.Elements;
using Melmeto.Console;
using Melmeto.DirectoryServices;



namespace Melmeto.Connectors.OutlookSettings.FirstUseWizard
{
	/// <summary>
    /// Panel for the admin contact email address
	/// </summary>
    public class AdministratorMailboxPanel : MelmetoConfigurationPagePanel
	{
        #region Constructors and destructors

		/// <summary>
        /// Instantiates an instance of <see cref="AdministratorMailboxPanel"/>
		/// </summary>
        public AdministratorMailboxPanel()
		{
        }

        #endregion

        #region Properties

		/// <summary>
        /// Override PanelOwner
		/// </summary>
        public override PPEObject PanelOwner
        {
            // Returns the AdminContact object itself, not its mailbox, as the object this panel
            // edits.
            get { return this.Owner.ConfigurationSettings.AdminContact; }
        }

    
		#endregion

        #region Instance methods

		/// <summary>
        /// Load the edited settings from the Configuration object into the screen
		/// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            this.drAdmin.DirectoryEntryResolution.SelectedItem = this.Owner.ConfigurationSettings.AdminContact.Mailbox;
        }

		/// <summary>
        /// Loads the UI from the Configuration object.  Normally called from the parent after a configuration load so all the wizard's pages
        /// can load a new configuration from the UI at once.
		/// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            this.Owner.ConfigurationSettings.AdminContact.Mailbox = this.drAdmin.DirectoryEntryResolution.SelectedItem;
        }

		/// <summary>
        /// Sets up the binding
		/// </summary>
        public override void Initialize()
        {
            // InitializeComponent must come first: drAdmin is null until it runs, and the filter
            // assignment and event hookup below dereference it.
            this.InitializeComponent();
            this.drAdmin.DirectoryEntryResolution.Filter =  StandardQueries.MailEnabled;
			this.drAdmin.DirectoryEntryResolution.ResolutionStatusChange += new DirectoryEntryResolution.ResolutionStatusChangeHandler(Recipient_ResolutionStatusChange);
            base.Initialize();

            // The AdminContactMailbox property name is linked to drAdmin only after
            // base.Initialize has run.
            base.SetControlProperty(drAdmin, AdminContact.PropertyNames.AdminContactMailbox);
        }

		private void Recipient_ResolutionStatusChange(object sender, EventArgs recipientArgs)
		{
			// Writes the selection through at once, so the setting follows the resolver even if
			// ConfigurationFromUI is never called. While the entry is NotResolved, the previously
			// stored mailbox is kept.
			if (this.drAdmin.DirectoryEntryResolution.ResolutionStatus != ResolutionStatus.NotResolved)
			{
				this.Owner.ConfigurationSettings.AdminContact.Mailbox = this.drAdmin.DirectoryEntryResolution.SelectedItem;
			}
		}

    

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private DirectoryEntryResolver drAdmin;
        private Label lblMailbox;
        private Label label1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.drAdmin = new DirectoryEntryResolver();
            this.lblMailbox = new Label();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // drAdmin
            // 
            this.drAdmin.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.drAdmin.Border.Class = "TextBoxBorder";
            this.drAdmin.ButtonCustom.Visible = true;
            this.drAdmin.Location = new System.Drawing.Point(18, 95);
            this.drAdmin.Name = "drAdmin";
            this.drAdmin.Size = new System.Drawing.Size(415, 20);
            this.drAdmin.TabIndex = 27;
            // 
            // lblMailbox
            // 
            this.lblMailbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMailbox.Location = new System.Drawing.Point(15, 15);
            this.lblMailbox.Name = "lblMailbox";
            this.lblMailbox.Size = new System.Drawing.Size(426, 47);
            this.lblMailbox.TabIndex = 26;
            this.lblMailbox.Text = "Melmeto Signature Manager will send messages to the mailbox specified below if a warning or error situation is encountered.  License expiry notifications are also sent to this mailbox.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Mailbox:";
            // 
            // AdministratorMailboxPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.drAdmin);
            this.Controls.Add(this.lblMailbox);
            this.Name = "AdministratorMailboxPanel";
            this.Size = new System.Drawing.Size(456, 369);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
