/*
 * A flow-diagram action element that records an OWASignature and a campaign template name under a
 * label. The constructor stores a clone, so later changes to the passed signature do not reach it.
 * A null signature throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyOWACampaignElement : ActionElement
    {
        public OWASignature OWASignature
        {
            get;
            private set;
        }

        public String CampaignTemplateName
        {
            get;
            private set;
        }

        public ApplyOWACampaignElement(OWASignature owaSignature, String campaignTemplateName, String label)
            : base(label)
        {
            this.OWASignature = owaSignature.Clone() as OWASignature;
            this.CampaignTemplateName = campaignTemplateName;
        }
    }
}
