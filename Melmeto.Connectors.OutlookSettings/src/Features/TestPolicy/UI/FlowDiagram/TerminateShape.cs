/*
 * Marks a policy whose options are not applied because a later policy overrides them. It is drawn
 * as a 2 by 2 shape with its own icon and no actions, and its mini markup names the policy and
 * states that its options will be skipped.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class TerminateShape : FlowShape
    {
        public TerminateShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        #region 'Sizes'

        public override SizeF Size
        {
            get
            {
                return new SizeF(
                    2,
                    2);
            }
        }

        #endregion

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Resources.Icons.TerminateShape;
            }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // A new empty list is returned on every read, so anything added to it is lost on
                // the next call.
                return new List<ShapeAction>();
            }
        }

        /// <summary>
        /// Formats the shape as mini markup.
        /// </summary>
        /// <returns>Ouputs mini markup text for flow diagram shape.</returns>
        public override string ToMiniMarkup()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            AddCaption(sb, "Processing Policy:");
            // Unlike the other shapes there is no final-state branch; PolicyName is written as it
            // is, even when empty.
            AddValue(sb, this.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, "The options for this policy will not be applied as a subsequent policy will override its settings.");

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            MessageBox.Show((this.Element as ActionElement).Label);
        }
    }
}
