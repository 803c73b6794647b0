/*
 * A flow-diagram action element that records a signature and a campaign template name under a
 * label. The constructor stores a clone, so later changes to the passed signature do not show
 * here. A null signature throws.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyCampaignElement : ActionElement
    {
        public Signature Signature
        {
            get;
            private set;
        }

        public String CampaignTemplateName
        {
            get;
            private set;
        }

        public ApplyCampaignElement(Signature signature, String campaignTemplateName, String label)
            : base(label)
        {
            this.Signature = signature.Clone() as Signature;
            this.CampaignTemplateName = campaignTemplateName;
        }
    }
}
