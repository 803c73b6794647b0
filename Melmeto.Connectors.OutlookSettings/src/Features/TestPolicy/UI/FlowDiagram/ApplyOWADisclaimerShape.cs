/*
 * Diagram shape for a pipeline step that adds a disclaimer to an OWA signature. Built on the OWA
 * signature shape, it keeps the inherited size and actions and swaps the icon. It writes a summary
 * from the element's OWA signature name and the disclaimer template name given at construction.
 */
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using System.Text;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ApplyOWADisclaimerShape : ApplyOWASignatureShape
    {
        /// <summary>
        /// Yields null for any other element type, and ToMiniMarkup then throws on the OWASignature
        /// access.
        /// </summary>
        private ApplyOWADisclaimerElement ApplyOWADisclaimerElement { get { return this.Element as ApplyOWADisclaimerElement; } }

        private string DisclaimerTemplateName { get; set; }

        public ApplyOWADisclaimerShape(Diagram site, Cell cell, PipelineElement element, string disclaimerTemplateName)
            : base(site, cell, element)
        {
            // Held only for the summary; the element itself is not asked for a template name.
            this.DisclaimerTemplateName = disclaimerTemplateName;
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyOWADisclaimerShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("Add disclaimer to the OWA signature '{0}' using Template '{1}'.", this.ApplyOWADisclaimerElement.OWASignature.Options.Name, this.DisclaimerTemplateName));

            return sb.ToString();
        }
    }
}
