/*
 * Diagram shape for a pipeline step that adds mail format options. It inherits its size and the
 * Show Data and Show Details actions from the signature shape, and it overrides only the icon and
 * the summary.
 */
using System;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Common.UI.Editors;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using System.Text;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ApplyMailFormatOptionsShape : ApplySignatureShape
    {
        public ApplyMailFormatOptionsShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.ApplyMailFormatOptionsShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            // The action line is fixed text; unlike the sibling shapes, this summary reads nothing
            // from the element.
            AddValue(sb, string.Format("Add Mail Format Options."));

            return sb.ToString();
        }
    }
}
