using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.PolicyProcessingEngine.UI
{
    /// <summary>
    /// Wizard Page requesting basic policy meta-data from user.
    /// </summary>
    /// <seealso cref="PolicyWizard"/>
    public partial class PolicyNamePage : TitleWizardPage
    {
        #region Constructors

        /// <summary>
        /// Instantiates a PolicyNamePage ready for the user to create a new policy.
        /// </summary>
        /// <seealso cref="Policy"/>
        public PolicyNamePage()
        {
            InitializeComponent();

            Description = "This wizard will guide you through the steps required to create a new Melmeto policy or modify an existing one.";
        }

        #endregion Constructors

        #region Private fields

        /// <summary>
        /// Held so the page can be bound to an existing or new policy; the controls are filled from
        /// it only when it is assigned.
        /// </summary>
        private Policy _policy;

        #endregion Private fields

        #region Internal Properties

        /// <summary>
        /// Gets or sets the policy of this page.
        /// </summary>
        /// <seealso cref="Policy"/>
        internal Policy Policy
        {
            set
            {
                // Store first: the lines below read back through the getter, so the field must
                // already hold the new value.
                _policy = value;
                txtDescription.Text = this.Policy.GeneralInfo.Description;
                txtName.Text = this.Policy.GeneralInfo.Name;
                cbEnabled.Checked = this.Policy.GeneralInfo.Enabled;
            }
            get
            {
                return _policy;
            }
        }

        #endregion Internal Properties

        #region Overridden methods

        public override void OnValidate(
            object sender,
            WizardNavigateEventArgs e)
        {
            // Validate before the base call so the required-name check runs each time the user
            // tries to leave the page.
            nameValidator.Validate();
            base.OnValidate(sender, e);
            // A missing name cancels navigation whatever the base validation decided.
            e.Cancel = !nameValidator.IsValid;
            // Leaving the page takes its values into the policy.
            if (!e.Cancel)
            {
                Policy.GeneralInfo.Name = txtName.Text;
                Policy.GeneralInfo.Description = txtDescription.Text;
                Policy.GeneralInfo.Enabled = cbEnabled.Checked;
            }
        }
        #endregion Overridden methods
    }
}
