/*
 * Lets the user choose who an automatic reply appears to come from: the original recipient of the
 * message, or an address typed into the editor. The two radio-style check boxes carry enum names
 * in their Tag strings, and the checked one writes the parsed value to the sender options held in
 * the capability configuration. The address editor writes its text to Sender. UIFromConfiguration
 * copies the stored option and address back into the controls, and UpdateUI enables the editor
 * only while "This email address" is selected.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Editors.Lightweight_Editors;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.DirectoryServices;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public partial class AutomaticReplySenderPage : PagePanel<Policy>, ICustomWizardPageSize
    {
        public AutomaticReplySenderPage()
        {
        }

        private void SenderOption_CheckedChanged(
            object sender, EventArgs e)
        {
            CheckBoxX checkBox = (CheckBoxX)sender;

            // CheckedChanged also fires for the box being cleared, so only the newly checked box
            // writes the option; otherwise the cleared box's Tag would overwrite the choice.
            if (checkBox.Checked == true)
            {
                // The Tag must exactly match an AutoReplySenderOption member name, otherwise
                // Enum.Parse throws; for example "SpecifiedAddress" becomes
                // AutoReplySenderOption.SpecifiedAddress.
                TypedPanelOwner.SenderOption = (AutoReplySenderOption)Enum.Parse(
                    typeof(AutoReplySenderOption), 
                    (string)checkBox.Tag);

                UpdateUI();
            }
        }

        private void txtSenderAddress_ContentChange(
            object sender, EventArgs args)
        {
            Control control = (Control)sender;

            // The text is stored whichever option is selected, so an address typed earlier stays
            // in the configuration after switching back to the original recipient.
            TypedPanelOwner.Sender = control.Text;
        }

        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                return (AutoResponderCapabilityConfiguration)Owner.Configuration;
            }
        }

        private AutoReplySenderOptions TypedPanelOwner
        {
            get
            {
                return TypedConfiguration.AutoReplyOptions.SenderOption;
            }
        }

        private void UpdateUI()
        {
            txtSenderAddress.Enabled = cbThisAddress.Checked;
        }

        public override void Initialize()
        {
            InitializeComponent();
            // InitializeComponent runs first so the designer controls exist before base
            // initialization and the property mapping below use them.
            base.Initialize();

            txtSenderAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

            PropertyControlMap.Add(
                "AutoReplySenderOptions.Sender",
                txtSenderAddress);
          
            UpdateUI();
        }

        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Setting Checked raises SenderOption_CheckedChanged, which writes the same option
            // back and refreshes the editor's enabled state. Any other option value leaves both
            // boxes as they are.
            switch (TypedPanelOwner.SenderOption)
            {
                case AutoReplySenderOption.OriginalMessageRecipient:
                    cbOriginalRecipient.Checked = true;
                    break;
                case AutoReplySenderOption.SpecifiedAddress:
                    cbThisAddress.Checked = true;
                    break;
            }

            txtSenderAddress.Text = TypedPanelOwner.Sender;
        }

        public override PPEObject PanelOwner
        {
            get
            {
                return TypedPanelOwner;
            }
        }

        public override string WizardTitle
        {
            get
            {
                return Resources.Strings.wizardTitleAutomaticReplySender;
            }
        }

        public override string WizardDescription
        {
            get
            {
                return Resources.Strings.wizardDescriptionAutomaticReplySender;
            }
        }

        public System.Drawing.Size CustomPageSize
        {
            // The wizard is asked for a fixed 640 by 480 page, independent of the 553 by 56
            // designer size.
            get { return new System.Drawing.Size(640, 480); }
        }
    }
} 
