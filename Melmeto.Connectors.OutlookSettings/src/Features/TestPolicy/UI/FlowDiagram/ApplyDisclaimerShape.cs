/*
 * Diagram shape for a pipeline step that adds a disclaimer to an Outlook signature. Size, actions
 * and handlers come from the signature shape, and only the icon and the summary change. The
 * summary combines the signature name read from the element with the disclaimer template name
 * passed to the constructor.
 */
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using System.Text;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ApplyDisclaimerShape : ApplySignatureShape
    {
        /// <summary>
        /// Null unless Element is an ApplyDisclaimerElement; ToMiniMarkup then fails when reading
        /// Signature.
        /// </summary>
        private ApplyDisclaimerElement ApplyDisclaimerElement { get { return this.Element as ApplyDisclaimerElement; } }

        private string DisclaimerTemplateName { get; set; }

        public ApplyDisclaimerShape(Diagram site, Cell cell, PipelineElement element, string disclaimerTemplateName)
            : base(site, cell, element)
        {
            // The template name is kept only for the summary text; nothing else in this class
            // reads it.
            this.DisclaimerTemplateName = disclaimerTemplateName;
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyDisclaimerShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("Add disclaimer to the Signature '{0}' using Template '{1}'.", this.ApplyDisclaimerElement.Signature.Options.Name, this.DisclaimerTemplateName));

            return sb.ToString();
        }
    }
}
