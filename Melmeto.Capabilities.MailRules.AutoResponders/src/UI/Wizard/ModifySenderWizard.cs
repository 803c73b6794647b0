/*
 * Sets up the wizard for an auto-responder policy that rewrites the sender of outgoing mail. After
 * the base defaults are in place, it only switches on the sender-modification options, and the
 * address or domain is then chosen on the modify-sender page.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    /// <summary>Describes the wizard used to edit a policy of AutoResponderCapability type that implements the Modify Sender scenario.</summary>
    public class ModifySenderWizard : AutoResponderScenarioWizard
    {
        /// <summary>Initializes a new instance of the ModifySenderWizard class for the specified policy.</summary>
        /// <param name="owner">The policy.</param>
        public ModifySenderWizard(Policy owner)
            : base(owner)
        {
        }

        /// <summary>
        /// This runs when a new policy is set up and relies on the base call to create the
        /// configuration first.
        /// </summary>
        public override void InitializeOwner()
        {
            // Do not forget to call base.
            base.InitializeOwner();

            AutoResponderCapabilityConfiguration configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;

            // Configure sender options
            OriginalMessageSenderOptions senderOptions = configuration.OriginalMessageOptions.SenderOption;
            // Turning this on activates the sender rewrite. How the sender is changed is left to
            // the option chosen on the page.
            senderOptions.Enabled = true;
        }
        
        
    }
}
