/*
 * Binds the administrator contact's mailbox in the configuration to a directory entry resolver
 * control on a wizard page. Initialize builds the controls, limits the resolver to mail-enabled
 * entries and hooks its status event, then calls the base and registers the control against the
 * admin mailbox property. UIFromConfiguration copies the stored mailbox into the resolver and
 * ConfigurationFromUI copies it back. The status handler also writes back on each non-ambiguous
 * resolution, so the configuration follows the control between those calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
	public class AdministratorMailboxPanel : PagePanel<MelmetoConfiguration>
	{
		private System.ComponentModel.IContainer components;
		private DirectoryEntryResolver drAdmin;
		private IconLabel generalLabel;
		private Label lblMailbox;


		public AdministratorMailboxPanel()
		{
		}


		/// <summary>
		/// The page is tied to the admin contact object rather than to the whole configuration.
		/// </summary>
		public override PPEObject PanelOwner
		{
			get
			{
				return Owner.ConfigurationSettings.AdminContact;
			}
		}

		public override void UIFromConfiguration(Console.UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			drAdmin.DirectoryEntryResolution.SelectedItem = Owner.ConfigurationSettings.AdminContact.Mailbox;
		}


		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();
            
			Owner.ConfigurationSettings.AdminContact.Mailbox = drAdmin.DirectoryEntryResolution.SelectedItem;
		}

        public override void Initialize()
        {
            // Controls are built here, not in the empty constructor, so drAdmin is null until
            // Initialize has run.
            InitializeComponent();

            drAdmin.DirectoryEntryResolution.Filter = Melmeto.DirectoryServices.StandardQueries.MailEnabled;
            drAdmin.DirectoryEntryResolution.ResolutionStatusChange += Recipient_ResolutionStatusChange;

            base.Initialize();

            SetControlProperty(drAdmin, AdminContact.PropertyNames.AdminContactMailbox);
        }

        private void Recipient_ResolutionStatusChange(object sender, EventArgs args)
        {
            // An ambiguous result leaves the stored mailbox as it was; every other status writes
            // SelectedItem as it stands.
            if (this.drAdmin.DirectoryEntryResolution.ResolutionStatus != ResolutionStatus.Ambiguous)
            {
                this.Owner.ConfigurationSettings.AdminContact.Mailbox = this.drAdmin.DirectoryEntryResolution.SelectedItem;
            }
        }


        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void lblMailbox_Click(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.drAdmin = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.generalLabel = new Melmeto.Common.UI.IconLabel();
            this.lblMailbox = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // drAdmin
            this.drAdmin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drAdmin.Border.Class = "TextBoxBorder";
            this.drAdmin.ButtonCustom.Visible = true;
            this.drAdmin.Location = new System.Drawing.Point(3, 58);
            this.drAdmin.Name = "drAdmin";
            this.drAdmin.Size = new System.Drawing.Size(428, 20);
            this.drAdmin.TabIndex = 24;
            // generalLabel
            this.generalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.generalLabel.Location = new System.Drawing.Point(3, 34);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(413, 18);
            this.generalLabel.TabIndex = 22;
            this.generalLabel.Text = "Administrator Mailbox:";
            // lblMailbox
            this.lblMailbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMailbox.Location = new System.Drawing.Point(0, 0);
            this.lblMailbox.Name = "lblMailbox";
            this.lblMailbox.Size = new System.Drawing.Size(450, 31);
            this.lblMailbox.TabIndex = 23;
            this.lblMailbox.Text = "Messages will be sent to the mailbox specified below if a warning or error situat" +
                "ion is encountered.  License expiry notifications are also sent to this mailbox." +
                "";
            this.lblMailbox.Click += new System.EventHandler(this.lblMailbox_Click);
            // AdministratorMailboxPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.drAdmin);
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.lblMailbox);
            this.Name = "AdministratorMailboxPanel";
            this.Size = new System.Drawing.Size(456, 369);
            this.ResumeLayout(false);
        }
	}
}
