/*
 * Draws the fixed 8 by 2 step shown when no policy applied to the message, and lists the reasons
 * in its callout. The reasons come from the element cast to NoPoliciesAppliedElement. The preview
 * and details actions behave like those of FinishShape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    class NoPoliciesAppliedShape : FlowShape
    {
        #region Initialization

        private List<ShapeAction> actions;

        #endregion

        public override SizeF Size
        {
            get
            {
                // This is the same fixed size as FinishShape, so the action points at (0, 2) and
                // (7, 2) sit on the bottom edge.
                return new SizeF(8.0f, 2.0f);
            }
        }

        public override Image BackgroungImage
        {
            get
            {
                return Icons.NoPoliciesAppliedShape;
            }
        }

        public NoPoliciesAppliedShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(Site, this, new PointF(0.0f, 2.0f), "Show &Message", 0, OnActionInvoked) });


                    // Details is checked once, when the list is first built; only at that point
                    // can the details action be added.
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7.0f, 2.0f), "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }
                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            AddCaption(markup, "Action:");

            // With no arguments, string.Format leaves this text unchanged.
            AddValue(markup, string.Format("No policies were applied for the following reason(s):"));
            // A separate line-break value puts the reasons below the heading sentence.
            AddValue(markup, Environment.NewLine);

            NoPoliciesAppliedElement noPoliciesAppliedElement = Element as NoPoliciesAppliedElement;

            // Each reason becomes its own value, in the order the element yields them. With no
            // reasons, only the heading remains.
            foreach (string reason in noPoliciesAppliedElement.Reasons)
            {
                AddValue(markup, reason);
            }

            return markup.ToString();
        }

        #region Event Handlers

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View as it will be delivered to recipient(s).");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after message has been processed");
        }

        #endregion
    }
}
