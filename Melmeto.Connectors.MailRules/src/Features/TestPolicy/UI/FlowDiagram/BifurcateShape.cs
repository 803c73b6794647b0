/*
 * Diagram shape for the step where the message is split, so that recipients who failed a condition
 * continue as a separate copy. Its left and right anchors are created lazily from the fixed 8 by 2
 * size and cached. Its hover text names the policy and explains the split. Its only action is a
 * details view, offered when the element has details.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class BifurcateShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8, 2); }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                if (leftAnchor == null)
                {
                    // Left edge at half the height, which is (0, 1) for the 8 by 2 size.
                    leftAnchor = new Anchor(new PointF(0, Size.Height / 2));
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
                    // Just inside the right edge, at (7.9, 1) for the 8 by 2 size.
                    rightAnchor = new Anchor(new PointF(Size.Width - 0.1f, Size.Height / 2));
                }

                return rightAnchor;
            }            
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.BifurcateShape; }
        }

        public BifurcateShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Built once. When the element has no details the list stays empty, so the shape
                // shows no actions.
                if (actions == null)
                {
                    actions = new List<ShapeAction>();

                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7, 2),
                            "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }

                return actions;
            }
        }

        /// <summary>
        /// The policy name comes first, followed by a fixed explanation that does not depend on the
        /// element.
        /// </summary>
        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, this.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, "A copy of the message has been created for recipients that failed the previous condition test " +
                    "to avoid them getting the same disclaimer as the recipients who passed that test. This message and " +
                    "its recipients will now be evaluated independently from the original message.");

            return sb.ToString();
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Bifurcate action");
        }
    }
}
