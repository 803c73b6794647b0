/*
 * A flow-diagram action element that records a signature and a disclaimer template name under a
 * label. The constructor stores a clone, so later changes to the passed signature do not reach it.
 * A null signature throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements; 

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyDisclaimerElement : ActionElement
    {
        public Signature Signature
        {
            get;
            private set;
        }

        public String DisclaimerTemplateName
        {
            get;
            private set;
        }

        public ApplyDisclaimerElement(Signature signature, String disclaimerTemplateName, String label)
            : base(label)
        {
            this.Signature = signature.Clone() as Signature;
            this.DisclaimerTemplateName = disclaimerTemplateName;
        }
    }
}
