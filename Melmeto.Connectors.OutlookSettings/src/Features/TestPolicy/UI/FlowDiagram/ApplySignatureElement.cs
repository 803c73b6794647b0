/*
 * A flow-diagram action element that records a signature under a label. It stores a clone, so
 * later changes to the passed object do not reach it, and null throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements; 

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplySignatureElement : ActionElement
    {
        public Signature Signature
        {
            get;
            private set;
        }

        public ApplySignatureElement(Signature signature, String label)
            : base(label)
        {
            this.Signature = signature.Clone() as Signature;
        }
    }
}
