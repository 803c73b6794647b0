/*
 * Diagram shape for a step where a copy of the message is made for the recipients that failed an
 * earlier condition, so that the copy is evaluated on its own. It is an 8 by 2 box with cached
 * left and right anchors at mid height. Unlike the message-changing shapes, it has no message
 * preview button: a details button appears only when the element has details. Its hover markup is
 * a fixed explanation under the policy name.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;

    internal class BifurcateShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        /// <summary>
        /// Built once by Actions; it stays empty when the element has no details.
        /// </summary>
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8.0F, 2.0F); }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                if (leftAnchor == null)
                {
                    // With a Height of 2 this is (0, 1), the middle of the left edge, computed
                    // once and cached.
                    leftAnchor = new Anchor(new PointF(0.0F, Size.Height / 2.0f));
                }

                return leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                if (rightAnchor == null)
                {
                    // With a Size of 8 by 2 this is (7.9, 1): mid height, a tenth of a unit in
                    // from the right edge.
                    rightAnchor = new Anchor(new PointF(Size.Width - 0.1f, Size.Height / 2.0f));
                }

                return rightAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.BifurcateShape; }
        }

        public BifurcateShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // When Element.Details is null at the first read, the list stays empty for the
                    // life of the shape, and the shape offers no buttons.
                    this.actions = new List<ShapeAction>();

                    if (Element.Details != null)
                    {
                        this.actions.Add(new ShapeAction(
                                             this.Site,
                                             this,
                                             new PointF(7, 2),
                                             "Show &Details",
                                             IndexForDetails,
                                             OnDetailInvoked,
                                             true));
                    }
                }

                return this.actions;
            }
        }

        public override string ToMiniMarkup()
        {
            var sb = new System.Text.StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Action:");
            // The text is fixed and does not depend on the element, only on the policy name shown
            // above it.
            AddValue(sb, "A copy of the message has been created for recipients that failed the previous condition test to avoid them getting the same disclaimer as the recipients who passed that test. This message and its recipients will now be evaluated independently from the original message.");

            return sb.ToString();
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Bifurcate action");
        }
    }
}
