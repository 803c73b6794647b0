/*
 * Diagram shape for an auto response step that reuses InputShape's size, anchors and Show Message
 * action. It supplies its own background image and a mini markup naming the template passed at
 * construction.
 */
using System;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class AutoResponseMessageShape : InputShape
    {
        private readonly string TemplateName;

        public AutoResponseMessageShape(Diagram site, Cell cell, PipelineElement element, string templateName)
            : base(site, cell, element, false)
        {
            TemplateName = templateName;
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.AutoResponseShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();
            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("An Auto Response has been created using Template '{0}'.", TemplateName));
            return sb.ToString();
        }
    }
}
