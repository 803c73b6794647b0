/*
 * Binds the administrator contact's mailbox in the shared configuration to a directory lookup
 * control on a wizard page. Initialize builds the controls, limits lookups to mail-enabled entries
 * and subscribes to resolution changes before base setup runs. UIFromConfiguration copies the
 * stored mailbox into the control, and the selection is written back both by ConfigurationFromUI
 * and on every resolution change that is not Disabled.
 */
using System;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard
{
	public partial class AdministratorMailboxPanel : PagePanel<MelmetoConfiguration>
	{
		// Methods
		public AdministratorMailboxPanel()
		{
		}

		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();
			Owner.ConfigurationSettings.AdminContact.Mailbox = drAdmin.DirectoryEntryResolution.SelectedItem;
		}

        private void Recipient_ResolutionStatusChange(object sender, EventArgs args)
        {
            // Changes raised while the resolver is Disabled are ignored, so the stored mailbox
            // keeps its last value.
            if (drAdmin.DirectoryEntryResolution.ResolutionStatus != ResolutionStatus.Disabled)
            {
                Owner.ConfigurationSettings.AdminContact.Mailbox = drAdmin.DirectoryEntryResolution.SelectedItem;
            }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            drAdmin.DirectoryEntryResolution.SelectedItem = Owner.ConfigurationSettings.AdminContact.Mailbox;
        }

        // Properties
        public override PPEObject PanelOwner
        {
            get
            {
                // The panel's owner is the AdminContact object, not the whole configuration.
                return Owner.ConfigurationSettings.AdminContact;
            }
        }

        public override void Initialize()
        {
            // Must run first: drAdmin is only created here, and the next lines dereference it.
            InitializeComponent();
            drAdmin.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            drAdmin.DirectoryEntryResolution.ResolutionStatusChange += Recipient_ResolutionStatusChange;
            base.Initialize();
            base.SetControlProperty(drAdmin, PolicyProcessingEngine.AdminContact.PropertyNames.AdminContactMailbox);
        }

        private void lblMailbox_Click(object sender, EventArgs e)
        {
        }
    }
}
