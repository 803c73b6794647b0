/*
 * Lets the administrator pick one of two recipient changes and edit its value, keeping the
 * recipient options of the policy's auto-responder configuration in step with the page. Initialize
 * builds the controls and maps the editors. UpdateUI then disables the editor whose option is
 * unchecked. UIFromConfiguration copies ModifyOption, RedirectAddress and Domain into the
 * controls. Edits flow back through event handlers that write straight onto the same options
 * object. RedirectRecipientWizard turns recipient modification on when its owner is set up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Framework35Compatibility.System.Diagnostics.CodeAnalysis;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Editors.Lightweight_Editors;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "VS Generated, 3.0 upgrade")]
    public partial class RedirectMessagesPage : PagePanel<Policy>, ICustomWizardPageSize
    {
        public RedirectMessagesPage()
        {
        }

        /// <summary>
        /// Casts the owner's configuration, so an owner holding any other configuration type throws
        /// InvalidCastException on first access.
        /// </summary>
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                return (AutoResponderCapabilityConfiguration)Owner.Configuration;
            }
        }

        /// <summary>
        /// Read fresh from the configuration on every access rather than cached; every read and
        /// write on this page goes through it.
        /// </summary>
        private OriginalMessageRecipientOptions TypedPanelOwner
        {
            get
            {
                return TypedConfiguration.OriginalMessageOptions.RecipientOption;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "VS Generated, 3.0 upgrade")]
        public override void Initialize()
        {
            base.Initialize();
            // Controls are created here, after base setup, not in the constructor, so none exist
            // before Initialize runs.
            InitializeComponent();

            // add controls to map
            this.txtRedirectAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

            PropertyControlMap.Add("OriginalMessageRecipientOptions.RedirectAddress", txtRedirectAddress);
            PropertyControlMap.Add("OriginalMessageRecipientOptions.Domain", txtChangeRecipientDomain);

            // Runs before any configuration is loaded, so both editors start disabled because
            // neither option is checked yet.
            UpdateUI();
        }

        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Checking a box raises RecipientOption_CheckedChanged, which writes the same value
            // back to ModifyOption and refreshes which editor is enabled. Unknown matches no case
            // and leaves the boxes as they are.
            switch (this.TypedPanelOwner.ModifyOption)
            {
                case ModifyRecipientOption.RedirectToAddress:
                    cbDifferentRecipient.Checked = true;
                    break;
                case ModifyRecipientOption.UpdateDomain:
                    cbDifferentDomain.Checked = true;
                    break;
            }

            txtRedirectAddress.Text = this.TypedPanelOwner.RedirectAddress;
            txtChangeRecipientDomain.Text = this.TypedPanelOwner.Domain;
        }

        public override PPEObject PanelOwner
        {
            get { return TypedPanelOwner; }
        }

        public override string WizardTitle
        {
            get { return Strings.wizardTitleRedirectRecipients; }
        }

        public override string WizardDescription
        {
            get { return Strings.wizardDescriptionRedirectRecipients; }
        }

        #region Event Handlers

        private void RecipientOption_CheckedChanged(object sender, EventArgs e)
        {
            var senderOption = (CheckBoxX)sender;
            // Only the newly checked option acts; the event from an option being unchecked is
            // ignored, so each switch writes ModifyOption once.
            if (senderOption.Checked)
            {
                // The designer Tags, RedirectToAddress and UpdateDomain, are parsed by name into
                // ModifyRecipientOption; a Tag that is not a member name throws ArgumentException.
                this.TypedPanelOwner.ModifyOption =
                    (ModifyRecipientOption)Enum.Parse(typeof(ModifyRecipientOption),
                        (string)((Control)senderOption).Tag);
                UpdateUI();
            }
        }

        private void txtRedirectAddress_ContentChange(object sender, EventArgs e)
        {
            this.TypedPanelOwner.RedirectAddress = ((Control)sender).Text;
        }

        private void txtChangeRecipientDomain_ContentChange(object sender, EventArgs e)
        {
            this.TypedPanelOwner.Domain = ((Control)sender).Text;
        }

        #endregion

        public Size CustomPageSize
        {
            get
            {
                // A fixed 640 by 480 page size, independent of the 593 by 128 designer size.
                return new Size(640, 480); ;
            }
        }

        /// <summary>
        /// Updates the user interface based upon the selected recipient option
        /// </summary>
        private void UpdateUI()
        {
            // Only the checked option's editor accepts input; the other field keeps its stored
            // value untouched.
            txtRedirectAddress.Enabled = cbDifferentRecipient.Checked;
            txtChangeRecipientDomain.Enabled = cbDifferentDomain.Checked;
        }
    }

    public class RedirectRecipientWizard : AutoResponderScenarioWizard
    {
        public RedirectRecipientWizard(Policy owner)
            : base(owner)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "VS Generated, 3.0 upgrade")]
        public override void InitializeOwner()
        {
            base.InitializeOwner();

            AutoResponderCapabilityConfiguration autoResponderCapabilityConfiguration = (AutoResponderCapabilityConfiguration)Owner.Configuration;
            OriginalMessageRecipientOptions recipientOptions = autoResponderCapabilityConfiguration.OriginalMessageOptions.RecipientOption;
            // Set after base.InitializeOwner, so this scenario always starts with recipient
            // modification on.
            recipientOptions.ModifyRecipients = true;
        }
    }
}
