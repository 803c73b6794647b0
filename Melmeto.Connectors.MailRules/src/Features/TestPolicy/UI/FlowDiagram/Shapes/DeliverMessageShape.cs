/*
 * Renders the diagram callout for a delivery step where the policy changed nothing. The callout
 * names the processing policy and states that neither message modification nor auto response was
 * configured, using the base shape's caption and value helpers.
 */
using System;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    class DeliverMessageShape : ModifyOriginalMessageShape
    {
        public DeliverMessageShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        #region Overrides of ShapeBox

        /// <summary>
        /// Selects the delivery icon; all other behaviour comes from ModifyOriginalMessageShape.
        /// </summary>
        public override System.Drawing.Image BackgroungImage
        {
            get
            {

                return Icons.DeliverMessageShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();


            // Add Rule Name to diagram callout
            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);

            AddCaption(markup, "No action taken:");

            // Environment.NewLine is formatted in between, so the two statements appear on
            // separate lines within one value entry.
            AddValue(markup, string.Format(
                            "No modification options have been configured for the original message.{0}" +
                            "No auto response options have been configured.",
                            Environment.NewLine));

            return markup.ToString();
        }

        #endregion

    }
}
