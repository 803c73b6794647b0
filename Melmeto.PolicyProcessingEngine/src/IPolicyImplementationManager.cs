using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// this interface identifies a service that manages the domain of policy
    /// implementations
    /// </summary>
    public interface IPolicyImplementationManager
    {
        /// <summary>
        /// Gets the policy implementations.
        /// </summary>
        /// <value>The policy implementations.</value>
        List<PolicyImplementation> PolicyImplementations { get; }
        /// <summary>
        /// Finds the policy implementation.
        /// </summary>
        /// <param name="policyId">The policy id.</param>
        /// <returns></returns>
        PolicyImplementation FindPolicyImplementation(Guid policyId);
    }
}
