/*
 * Keeps per-bifurcation state for the pipeline. NextBifurcationInstance hands out instance
 * numbers. Bifurcate stores the message's current policy and a copy of its applied policies under
 * such a number. Both dictionaries are exposed directly, so callers can read the stored entries
 * for an instance.
 */
using System.Collections.Generic;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using System.Threading;

namespace Melmeto.Connectors.MailRules.Transport
{
    class PipelineConsumer : IPipelineConsumer
    {
        #region Bifurcation Tracking
        long _bifurcationInstanceBase = 0L;
        Dictionary<long, PolicyImplementation> _policyImplementations = new Dictionary<long, PolicyImplementation>();
        Dictionary<long, List<Policy>> _appliedPolicies = new Dictionary<long, List<Policy>>();

        internal Dictionary<long, List<Policy>> AppliedPolicies
        {
            get
            {
                return _appliedPolicies;
            }
        }

        internal Dictionary<long, PolicyImplementation> PolicyImplementations
        {
            get
            {
                return _policyImplementations;
            }
        }

        #endregion
        public void ExpandRecipient(PipelineSubmittedMessage message, MailUser originalRecipient, IEnumerable<MailUser> expandedList)
        {
            //Do not need this method here as it is handled in ManageRecipients
        }

        /// <summary>
        /// Overwrites any earlier entry for the same instance. The applied list is a new copy, so
        /// later changes to message.PoliciesApplied don't affect it.
        /// </summary>
        public void Bifurcate(PipelineSubmittedMessage message, IEnumerable<MailUser> retainedRecipients, long bifurcationInstance)
        {
            lock (_policyImplementations)
            {
                PolicyImplementations[bifurcationInstance] = message.CurrentPolicy;

                AppliedPolicies[bifurcationInstance] = new List<Policy>();
                foreach (Policy policy in message.PoliciesApplied)
                {
                    AppliedPolicies[bifurcationInstance].Add(policy);
                }
            }
        }

        public long NextBifurcationInstance
        {
            get
            {
                // The increment is atomic, so concurrent callers get distinct values, and the
                // first value returned is 1.
                return Interlocked.Increment(ref _bifurcationInstanceBase);
            }
        }
    }
}
