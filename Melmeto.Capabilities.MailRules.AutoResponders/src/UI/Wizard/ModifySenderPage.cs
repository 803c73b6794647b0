/*
 * Provides a wizard page for choosing how the sender of the original message is changed: replace
 * the whole address, or replace only its domain. Two radio-style check boxes carry the option
 * names in their Tag values, and a shared handler parses the tag into the configuration's
 * ModifySenderOption. Each choice enables the editor panel that belongs to it. Initialize maps the
 * address and domain properties to their editors, and UIFromConfiguration loads the stored option
 * and texts back into the controls. The editors write each change straight into the sender
 * options.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    /// <summary>Provides a panel that edits the ModifySender capability settings.</summary>
    public partial class ModifySenderPage : PagePanel<Policy>, ICustomWizardPageSize
    {
        /// <summary>Gets the configuration for this capability.</summary>
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            // The cast assumes the policy this page edits has an
            // AutoResponderCapabilityConfiguration.
            get { return (AutoResponderCapabilityConfiguration)Owner.Configuration; }
        }

        /// <summary>Gets the panel owner as the ModifySender capability settings.</summary>
        private OriginalMessageSenderOptions TypedPanelOwner
        {
            // Every read walks from the configuration down to the sender options, so edits always
            // land in the policy's current object.
            get { return TypedConfiguration.OriginalMessageOptions.SenderOption; }
        }

        /// <summary>Instantiates an instance of a ModifySenderPage.</summary>
        public ModifySenderPage()
        {
        }        

        /// <summary>Initiaizes the panel from the designer component.</summary>
        public override void Initialize()
        {
            // Required for Windows Forms generated designer support
            InitializeComponent();

            // InitializeComponent has to run before this call and before the lines below, because
            // they use the controls it creates.
            base.Initialize();

            // initialise the directory resolution options          
            txtDifferentSender.DirectoryEntryResolution.Filter = DirectoryServices.StandardQueries.MailEnabled;

            // Map the configuration properties onto the controls so that we can get databinding when we
            // call UIFromConfiguration
            base.PropertyControlMap.Add("OriginalMessageSenderOptions.SenderAddress", txtDifferentSender);
            // The keys are property paths on the sender options, and each is tied to the editor
            // that shows that value.
            base.PropertyControlMap.Add("OriginalMessageSenderOptions.SenderDomain", txtChangeSenderDomain);
            
            // Enables or disables the two panels to match the check boxes' state at this point.
            UpdateUI();
        }

        /// <summary>Raises the event containing the radio button checked item.</summary>
        private void SenderOption_CheckedChanged( object sender, EventArgs e )
        {
            // Both option check boxes use this handler, so the sender is cast to find out which
            // one fired.
            CheckBoxX radioButton = (CheckBoxX)sender;

            // Checking one box raises a change event on the other box as it clears. Acting only on
            // the checked box means the option is written once, for the new choice.
            if (radioButton.Checked)
            {
                // Use reflection to convert the tag to one its defined possible elements
                TypedPanelOwner.ModifySenderOption = (ModifySenderOption)Enum.Parse(typeof(ModifySenderOption), (string)radioButton.Tag);
                // Enum.Parse needs the Tag string to match a ModifySenderOption member name
                // exactly, such as "SpecifiedAddress" or "UpdateDomain". Any other Tag throws an
                // exception.
                UpdateUI();
            }
        }

        /// <summary>Raises the event containing the value when the sender address changes.</summary>
        private void txtSenderAddress_ContentChange(object sender, EventArgs e)
        {
            // Every edit is copied into the configuration at once, whether or not its panel is
            // enabled.
            TypedPanelOwner.SenderAddress = ((Control) sender).Text;
        }

        /// <summary>Raises the event containing the value when the sender domain changes.</summary>
        private void txtSenderDomain_ContentChange(object sender, EventArgs e)
        {
            // The domain text is stored as typed. Nothing here checks its format.
            TypedPanelOwner.SenderDomain = ((Control) sender).Text;
        }
        
        /// <summary>Updates the UI by enabling or disabling GUI elements at runtime.</summary>
        private void UpdateUI()
        {
            // Each editor panel is enabled only while its own option is checked.
            pnlDifferentSender.Enabled = cbDifferentSender.Checked;
            pnlChangeSenderDomain.Enabled = cbDifferentDomain.Checked;
        }

        /// <summary>Initializes the UI based on the configuration settings.</summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            // The base call runs first, and then the option and the texts are set by hand.
            base.UIFromConfiguration(hint);
            
            // Checking a box raises SenderOption_CheckedChanged, which writes the option back and
            // updates the panels. Any other option value leaves both boxes as they are.
            switch (TypedPanelOwner.ModifySenderOption)
            {
                case ModifySenderOption.SpecifiedAddress :
                    cbDifferentSender.Checked = true;
                    break;
                    
                case ModifySenderOption.UpdateDomain :
                    cbDifferentDomain.Checked = true;
                    break;
            }
         
            // Bind intial data
            txtDifferentSender.Text = TypedPanelOwner.SenderAddress;
            // The texts are loaded after the option, so both editors show their stored values even
            // when their panel is disabled.
            txtChangeSenderDomain.Text = TypedPanelOwner.SenderDomain;
        }

        /// <summary>Panel owner</summary>
        public override PPEObject PanelOwner
        {
            // The sender options, not the whole policy, are given as this page's owner object.
            get { return TypedPanelOwner; }
        }

        /// <summary>Gets the wizard page title</summary>
        public override string WizardTitle
        {
            get { return Strings.wizardTitleModifySender; }
        }

        /// <summary>Gets the wizard page description</summary>
        public override string WizardDescription
        {
            get { return Strings.wizardDescriptionModifySender; }
        }

        #region ICustomWizardPageSize Members

        /// <summary>
        /// Gets a value indicating the preferred form size
        /// </summary>
        public Size CustomPageSize
        {
            get
            {
                // The page asks for a fixed size of 640 by 480, whatever the size of its own
                // layout.
                return new Size( 640, 480 );
            }
        }        
        #endregion
    }
}
