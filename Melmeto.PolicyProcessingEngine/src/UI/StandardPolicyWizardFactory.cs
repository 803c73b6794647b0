/*
 * Creates policy wizards by handing each request to the UI controller given at construction.
 * Create passes the policy, title and icon through unchanged and returns whatever the controller
 * builds.
 */
using System;
using System.Drawing;

namespace Melmeto.PolicyProcessingEngine.UI
{
    public class StandardPolicyWizardFactory : IPolicyWizardFactory
    {
        private readonly IPPEUIController m_Host;

        #region Constructors

        /// <summary>
        /// A null host is rejected here so Create never has to check it.
        /// </summary>
        public StandardPolicyWizardFactory(IPPEUIController host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host", "host is null.");
            }

            m_Host = host;
        }

        #endregion Constructors

        #region Properties

        public IPPEUIController Host { get { return m_Host; } }

        #endregion Properties

        #region IPolicyWizardFactory Members

        public IPolicyWizard Create(Policy newPolicy, string title, Icon policyIcon)
        {
            return m_Host.CreateStandardPolicyWizard(newPolicy, title, policyIcon);
        }

        #endregion IPolicyWizardFactory Members
    }
}
