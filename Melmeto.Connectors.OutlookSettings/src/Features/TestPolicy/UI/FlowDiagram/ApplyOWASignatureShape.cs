/*
 * Diagram shape for a pipeline step that adds an OWA signature, and the base of the OWA campaign
 * and disclaimer shapes. It reuses the Outlook signature shape's size, actions and handlers. Its
 * summary names the template taken from the element's OWASignature.
 */
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using System.Text;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ApplyOWASignatureShape : ApplySignatureShape
    {
        /// <summary>
        /// Null unless Element is an ApplyOWASignatureElement; the subclasses hold other element
        /// types but replace ToMiniMarkup, the only reader of this property.
        /// </summary>
        private ApplyOWASignatureElement ApplyOWASignatureElement { get { return this.Element as ApplyOWASignatureElement; } }

        public ApplyOWASignatureShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }
 
        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyOWASignatureShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("Add OWA signature using Template '{0}'.", this.ApplyOWASignatureElement.OWASignature.TemplateName));

            return sb.ToString();
        }
    }
}
