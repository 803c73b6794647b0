/*
 * Draws the first box of a flow, where the message enters testing. The box is a fixed 8 by 2, with
 * anchors 0.1 in from the left and right edges at mid-height. It offers only a message preview
 * action. Its mini markup says whether the message is the original or a split one, as chosen by
 * the flag given to the constructor.
 */
using System;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using System.Collections.Generic;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class InputShape : FlowShape
    {
        /// <summary>
        /// Both anchors are built on first read and kept.
        /// </summary>
        private Anchor _leftAnchor;
        private Anchor _rightAnchor;
        private List<ShapeAction> _actions;

        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 2);
            }
        }

        public MessageElement MessageElement
        {
            get { return Element as MessageElement; }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                // With the 8 by 2 size, the left anchor sits at (0.1, 1) and the right one at
                // (7.9, 1).
                if (_leftAnchor == null)
                    _leftAnchor = new Anchor(
                        new PointF(
                            0.1f,
                            Size.Height / 2));

                return _leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                if (_rightAnchor == null)
                    _rightAnchor = new Anchor(
                        new PointF(
                            Size.Width - 0.1f,
                            Size.Height / 2));

                return _rightAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get
            {
                return Resources.Icons.InputShape;
            }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public bool IsBifurcation { get; private set; }

        public InputShape(Diagram site, Cell cell, PipelineElement element, bool isBifurcation)
            : base(site, cell, element)
        {
            IsBifurcation = isBifurcation;
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Unlike the other step boxes, no details action is added, whatever the element
                // holds.
                if (_actions == null)
                {
                    _actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(
                            Site,
                            this,
                            new PointF(0f, 2f),
                            "Show &Message",
                            0,
                            new EventHandler(OnActionInvoked))
                        });
                }

                return _actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder builder = new StringBuilder();
            AddCaption(builder, "Action:");
            // A false flag gives the original-message text, and a true one the split-message text.
            if (!IsBifurcation)
            {
                AddValue(builder, "Submit original message for testing.");
            }
            else
            {
                AddValue(builder, "Submit split message for testing.");
            }
            return builder.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Original message view.");
        }
    }
}
