/*
 * Shape for a message entering the test pipeline, sized 8 by 2 with connection anchors on its left
 * and right edges. Its single action opens the element's output message in a preview window. Its
 * mini markup states whether the original or a split message was submitted, depending on the
 * bifurcation flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class InputShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get
            {
                return new SizeF(8F, 2F);
            }
        }

        public MessageElement MessageElement
        {
            get
            {
                // Returns null when the element is not a MessageElement.
                return Element as MessageElement;
            }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                // Created on first use and cached, inset 0.1 from the left edge at half the
                // height, which gives (0.1, 1) for the 8 by 2 size.
                if (leftAnchor == null)
                {
                    leftAnchor = new Anchor(new PointF(0.1F, Size.Height / 2));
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
                    // For the 8 by 2 size this is (7.9, 1).
                    rightAnchor = new Anchor(new PointF(Size.Width - 0.1F, Size.Height / 2));
                }

                return rightAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.InputShape;
            }
        }

        public bool IsBifurcation { get;  private set; }

        public InputShape(Diagram site, Cell cell, PipelineElement element, bool isBifurcation)
            : base(site, cell, element)
        {
            IsBifurcation = isBifurcation;
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Built on first access and then reused, so every caller gets the same list and
                // the same action instance.
                if (actions == null)
                {
                    actions = new List<ShapeAction>
                    {
                        new ShapeAction(Site, this, new PointF(0, 2), "Show &Message", 0, OnActionInvoked)
                    };
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();
            AddCaption(sb, "Action:");
            // The two branches differ only in wording.
            if (!IsBifurcation)
            {
                AddValue(sb, "Submit original message for testing.");
            }
            else
            {
                AddValue(sb, "Submit split message for testing.");
            }
            return sb.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            // The caption is the same whether the message is original or split.
            ShowMessagePreview("Original message view.");
        }
    }
}
