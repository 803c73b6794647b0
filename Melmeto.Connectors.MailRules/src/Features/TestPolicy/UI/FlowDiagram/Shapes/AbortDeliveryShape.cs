/*
 * Diagram shape for a pipeline step that aborts delivery. It reuses the size and the message and
 * details buttons of ModifyOriginalMessageShape and returns true from TerminateFlow. Its hover
 * markup names the policy and states that delivery is aborted.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System;
    using System.Drawing;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;

    internal class AbortDeliveryShape : ModifyOriginalMessageShape
    {
        public AbortDeliveryShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.AbortDeliveryShape; }
        }

        /// <summary>
        /// Always true; none of the other shapes shown here override TerminateFlow.
        /// </summary>
        public override bool TerminateFlow
        {
            get { return true; }
        }

        public override string ToMiniMarkup()
        {
            var sb = new System.Text.StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("Abort delivery of the message."));

            return sb.ToString();
        }
    }
}
