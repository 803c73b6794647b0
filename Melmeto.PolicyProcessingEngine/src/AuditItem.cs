/*
 * Pairs a policy implementation with a list of pipeline elements that starts empty and is handed
 * out by reference, so callers add to the trail directly.
 */
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine
{
    public class AuditItem
    {
        private List<PipelineElement> _policyTrail;

        public PolicyImplementation PolicyImplementation { get; private set; }

        public AuditItem(PolicyImplementation policyImplementation)
        {
            this.PolicyImplementation = policyImplementation;
            _policyTrail = new List<PipelineElement>();
        }

        public List<PipelineElement> PolicyAuditTrail
        {
            get
            {
                return _policyTrail;
            }
        }
    
    }
}
