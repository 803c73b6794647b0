using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Console
{
    /// <summary>
    /// Creates a new policy of a capability through the host's new-policy wizard, with a title and icon of the
    /// caller's and a preset applied to the policy before the wizard shows it.
    /// </summary>
    public static class PolicyCreator
    {
        public static Policy CreatePolicy(IPPEUIController host, Capability capability, string policyName, Icon policyIcon,
            System.Action<Policy> initializePolicy)
        {
            return capability.Settings.CreatePolicy(host, policyName, policyIcon,
                new InitializingPolicyWizardFactory(new StandardPolicyWizardFactory(host), initializePolicy));
        }

        private sealed class InitializingPolicyWizardFactory : IPolicyWizardFactory
        {
            private readonly IPolicyWizardFactory m_Inner;
            private readonly System.Action<Policy> m_InitializePolicy;

            public InitializingPolicyWizardFactory(IPolicyWizardFactory inner, System.Action<Policy> initializePolicy)
            {
                m_Inner = inner;
                m_InitializePolicy = initializePolicy;
            }

            public IPolicyWizard Create(Policy newPolicy, string title, Icon policyIcon)
            {
                if (m_InitializePolicy != null)
                {
                    m_InitializePolicy(newPolicy);
                }
                return m_Inner.Create(newPolicy, title, policyIcon);
            }
        }
    }
}
