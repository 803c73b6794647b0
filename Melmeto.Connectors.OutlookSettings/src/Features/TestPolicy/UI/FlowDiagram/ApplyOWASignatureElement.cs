/*
 * A flow-diagram action element that records an OWASignature under a label. It stores a clone, so
 * later changes to the passed object do not reach it, and a null signature throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements; 

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyOWASignatureElement : ActionElement
    {
        public OWASignature OWASignature
        {
            get;
            private set;
        }

        public ApplyOWASignatureElement(OWASignature owaSignature, String label)
            : base(label)
        {
            this.OWASignature = owaSignature.Clone() as OWASignature;
        }
    }
}
