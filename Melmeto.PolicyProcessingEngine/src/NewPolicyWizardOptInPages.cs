using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Features of the ClientConfigurationManager that deal with control of the wizard page
    /// when creating a new policy.  Some UI elements should not allow the creation of policies
    /// and non were in place that could do that from the new policy event platform.
    /// </summary>
    [Flags]
    public enum NewPolicyWizardOptInPages
    {
        /// <summary>
        /// Each page has its own bit, so a flag test for one page is not true for another.
        /// </summary>
        None = 0x00,
        DateRange = 0x01,
        Exceptions = 0x02,
        NextPolicy = 0x04,
    }
}
