/*
 * Abstract base for the runtime side of a capability. It holds the owning Policy, and subclasses
 * override hooks that run before and after a submitted pipeline object is processed, with the post
 * hook also receiving an exception.
 */
using System;

namespace Melmeto.PolicyProcessingEngine
{
    public abstract class CapabilityImplementation : PPEObject
    {
        private Policy _policy;
       
        public Policy Policy
        {
            get { return _policy; }
            internal set { _policy = value; }
        }
        public virtual void Initialize()
        {
        }
        public virtual bool ApplyWrappingPolicyToWrappedMessage
        {
            get { return false; }
        }
        public virtual void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
        {
        }
        public virtual void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, Exception e)
        {
        }
    }
}
