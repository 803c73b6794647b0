/*
 * Draws an exclusion decision point, a ConditionShape variant with its own icon, bottom anchor and
 * action set. The Exception action shows the configuration of the decision's condition
 * implementation as text. The message and details actions defer to the base shape's preview
 * helpers. The anchor and the actions list are both computed on first access and then cached for
 * the shape's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    /// <summary>
    /// Represents a decision point in the flow diagram for the 'Exclude if' shapes.
    /// </summary>
    internal class ExclusionShape : ConditionShape
    {
        #region Fields

        private Anchor bottomAnchor;

        private List<ShapeAction> actions;

        #endregion

        #region Shape overrides

        public override Image BackgroungImage
        {
            get
            {
                return Icons.ExcludeShape;
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                if (bottomAnchor == null)
                {
                    // Two points near the horizontal centre, just above the bottom edge, taken
                    // from Size at first access. For an 8 by 3 size they are (3.9, 2.82) and (4.2,
                    // 2.74). Later changes to Size are not reflected, because the result is
                    // cached.
                    bottomAnchor = new Anchor(
                        new PointF(this.Size.Width / 2.0f - 0.1f, this.Size.Height - 0.18f),
                        new PointF(this.Size.Width / 2.0f + 0.2f, this.Size.Height - 0.26f));
                }
                return bottomAnchor;
            }
        }

        public ExclusionShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(Site, this, new PointF(0.0f, 3.0f), "Show &Message", 0, OnActionInvoked),
                        new ShapeAction(Site, this, new PointF(7.0f, 0.0f), "Show &Exception", 2, OnConditionInvoked)});


                    // Details is checked only once, when the list is first built, so details that
                    // appear later do not add this action.
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7.0f, 3.0f), "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }
                return actions;
            }
        }

        #endregion

        #region Event Handlers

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
            // The configuration object is turned into text with ToString and shown in a plain
            // message box titled Exception.
            MessageBox.Show(DecisionElement.ConditionImplementation.Configuration.ToString(), "Exception");
        }

        #endregion
    }
}
