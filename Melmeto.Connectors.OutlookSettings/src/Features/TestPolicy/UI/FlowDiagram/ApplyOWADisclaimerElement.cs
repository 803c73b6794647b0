/*
 * A flow-diagram action element that records an OWASignature and a disclaimer template name under
 * a label. The constructor stores a clone, so later changes to the passed signature do not reach
 * it. A null signature throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements; 

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyOWADisclaimerElement : ActionElement
    {
        public OWASignature OWASignature
        {
            get;
            private set;
        }

        public String DisclaimerTemplateName
        {
            get;
            private set;
        }

        public ApplyOWADisclaimerElement(OWASignature owaSignature, String disclaimerTemplateName, String label)
            : base(label)
        {
            this.OWASignature = owaSignature.Clone() as OWASignature;
            this.DisclaimerTemplateName = disclaimerTemplateName;
        }
    }
}
