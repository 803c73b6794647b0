/*
 * Drives the add-recipients scenario. After the base pass writes fresh option values, it turns on
 * AddRecipients on the original-message recipient options that AddRecipientsPage then edits.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    /// <summary>
    /// Wizard that controls the process of adding recipients as part of a Auto Responder rule.
    /// </summary>
    public class AddRecipientsWizard : AutoResponderScenarioWizard
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddRecipientsWizard"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public AddRecipientsWizard(Policy owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes the wizard's owner object in-line with the set template.
        /// </summary>
        public override void InitializeOwner()
        {
            // Runs first because the base pass copies new OriginalMessageOptions values into the
            // configuration, and setting the flag before that call could have it overwritten.
            base.InitializeOwner();

            AutoResponderCapabilityConfiguration configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;
			OriginalMessageRecipientOptions originalMessageRecipientOptions = configuration.OriginalMessageOptions.RecipientOption;		
			originalMessageRecipientOptions.AddRecipients = true;
        }
    }
}
