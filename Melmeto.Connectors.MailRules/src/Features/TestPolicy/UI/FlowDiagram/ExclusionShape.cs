/*
 * Draws an exclusion box as a condition shape with its own icon and a bottom anchor set just off
 * the centre line near its lower edge. Its clickable actions are built once, on first read. They
 * are a message preview, a message box with the condition's configuration text, and a details view
 * that appears only when the element carries details. Each action points to a private handler that
 * passes a fixed caption to the base class's preview or details display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Exclusions;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class ExclusionShape : ConditionShape
    {
        /// <summary>
        /// Built on the first read of BottomAnchor and kept, so later changes to Size do not move
        /// it.
        /// </summary>
        private Anchor _bottomAnchor;
        private List<ShapeAction> _actions;

        public override Image BackgroungImage
        {
            get
            {
                return Resources.Icons.ExcludeShape;
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                // The two points sit 0.1 left and 0.2 right of the middle, and 0.18 and 0.26 above
                // the bottom; a width of 8 and height of 3 would give (3.9, 2.82) and (4.2, 2.74).
                if (_bottomAnchor == null)
                    _bottomAnchor = new Anchor(new PointF(Size.Width / 2 - 0.1f, Size.Height - 0.18f),
                        new PointF(Size.Width / 2 + 0.2f, Size.Height - 0.26f));

                return _bottomAnchor;
            }
        }

        public ExclusionShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {

        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (_actions == null)
                {
                    _actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(
                            Site,
                            this,
                            new PointF(0f, 3f),
                            "Show &Message",
                            0,
                            new EventHandler(OnActionInvoked)),
                       new ShapeAction(
                            Site,
                            this,
                            new PointF(7f, 0f),
                            "Show &Exception",
                            2,
                            new EventHandler(OnConditionInvoked))
                        });

                    // Checked only when the list is first built, so details that appear later add
                    // no action.
                    if (Element.Details != null)
                    {
                        _actions.Add(new ShapeAction(
                            Site,
                            this,
                            new PointF(7f, 3f),
                            "Show &Details",
                            IndexForDetails,
                            new EventHandler(OnDetailInvoked), true));
                    }
                }

                return _actions;
            }
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Exclusion has been processed");
        }
        
        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Exclusion has been processed");
        }

        private void OnConditionInvoked(object sender, EventArgs e)
        {
            MessageBox.Show(
                DecisionElement.ConditionImplementation.Configuration.ToString(), 
                "Exception");
        }
    }
}
