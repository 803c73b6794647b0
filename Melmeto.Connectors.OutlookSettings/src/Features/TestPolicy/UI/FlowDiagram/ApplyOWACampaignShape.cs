/*
 * Diagram shape for a pipeline step that adds a campaign to an OWA signature. It derives from the
 * OWA signature shape, so its size and actions are the signature shape's. It replaces that shape's
 * summary with one naming the OWA signature from the element and the campaign template name passed
 * in.
 */
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using System.Text;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ApplyOWACampaignShape : ApplyOWASignatureShape
    {
        /// <summary>
        /// Null unless Element is an ApplyOWACampaignElement; ToMiniMarkup would then throw when it
        /// reads OWASignature.
        /// </summary>
        private ApplyOWACampaignElement ApplyOWACampaignElement { get { return this.Element as ApplyOWACampaignElement; } }

        private string CampaignTemplateName { get; set; }

        public ApplyOWACampaignShape(Diagram site, Cell cell, PipelineElement element, string campaignTemplateName)
            : base(site, cell, element)
        {
            this.CampaignTemplateName = campaignTemplateName;
        }

   
        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyOWACampaignShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            // The signature name comes from OWASignature.Options.Name, not from the template name
            // that the base OWA shape shows.
            AddValue(sb, string.Format("Add campaign to the Signature '{0}' using Template '{1}'.", this.ApplyOWACampaignElement.OWASignature.Options.Name, this.CampaignTemplateName));

            return sb.ToString();
        }
    }
}
