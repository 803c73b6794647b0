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
        /// NextPolicy is 3, the same as DateRange combined with Exceptions. A flag test for
        /// DateRange or Exceptions is therefore also true for NextPolicy.
        /// </summary>
        None = 0x00,
        DateRange = 0x01,
        Exceptions = 0x02,
        NextPolicy = 0x3,
    }
}
