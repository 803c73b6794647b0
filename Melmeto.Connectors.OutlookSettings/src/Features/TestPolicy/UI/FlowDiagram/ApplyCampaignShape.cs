/*
 * Diagram shape for a pipeline step that adds a campaign to an Outlook signature. It keeps the
 * signature shape's size, actions and handlers, and changes only the icon and the summary markup.
 * The summary names the signature read from the step's element and the campaign template name
 * given at construction.
 */
namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    using System;
    using System.Drawing;
    using Melmeto.Common.UI.Editors;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Connectors.OutlookSettings.Resources;
    using Melmeto.PolicyProcessingEngine.PipelineElements;
    using System.Text;

    internal class ApplyCampaignShape : ApplySignatureShape
    {
        /// <summary>
        /// Null when Element is not an ApplyCampaignElement; ToMiniMarkup then throws when it reads
        /// Signature.
        /// </summary>
        private ApplyCampaignElement ApplyCampaignElement { get { return this.Element as ApplyCampaignElement; } }

        private string CampaignTemplateName { get; set; }

        public ApplyCampaignShape(Diagram site, Cell cell, PipelineElement element, string campaignTemplateName)
            : base(site, cell, element)
        {
            this.CampaignTemplateName = campaignTemplateName;
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyCampaignShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            // The whole sentence goes through the two-argument AddValue, so quotes or angle
            // brackets in either name are HTML-encoded.
            AddValue(sb, string.Format("Add campaign to the signature '{0}' using Template '{1}'.", this.ApplyCampaignElement.Signature.Options.Name, this.CampaignTemplateName));

            return sb.ToString();
        }
    }
}
