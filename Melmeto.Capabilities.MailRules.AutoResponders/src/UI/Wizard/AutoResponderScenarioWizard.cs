/*
 * Serves as the common base for the auto-responder scenario wizards. When the wizard's owner is
 * initialized, it takes the policy's auto-responder configuration and copies the properties of a
 * newly constructed AutoReplyOptions and OriginalMessageOptions into the configuration's existing
 * instances. Subclasses run this first and then set their scenario-specific flags.
 */
using Melmeto.Connectors.MailRules.UI.Wizard;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    /// <summary>
    /// This class provides the base wizard that each concrete Auto Responder scenario wizard shall inherit from.
    /// </summary>
    public abstract class AutoResponderScenarioWizard : CapabilityScenarioWizard
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoResponderScenarioWizard"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        protected AutoResponderScenarioWizard(Policy owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes the wizard's owner object in-line with the set template.
        /// </summary>
        public override void InitializeOwner()
        {
            base.InitializeOwner();

            AutoResponderCapabilityConfiguration configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;

            AutoReplyOptions autoReplyOptions = new AutoReplyOptions();
            // The configuration keeps its existing options instance as the copy target instead of
            // having it replaced, so the pages that later reach it through Owner.Configuration
            // work on that same object.
            autoReplyOptions.CopyPropsTo(configuration.AutoReplyOptions);

            OriginalMessageOptions originalMessageOptions = new OriginalMessageOptions();
            originalMessageOptions.CopyPropsTo(configuration.OriginalMessageOptions);
        }
    }
}
