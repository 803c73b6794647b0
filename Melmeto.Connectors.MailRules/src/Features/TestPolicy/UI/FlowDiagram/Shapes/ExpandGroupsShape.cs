/*
 * Draws the recipient-group expansion step of the test-policy flow diagram as a fixed 8 by 2 box
 * with its own icon, clickable actions and a hover callout. The Actions getter builds the action
 * list once and keeps it, and each action's handler opens either the message preview or the
 * details view with a fixed title. ToMiniMarkup builds the callout text from the policy name and
 * one fixed action line.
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
    /// <summary>
    /// Shape for the step that expands recipient groups, drawn as an 8 by 2 box.
    /// </summary>
    class ExpandGroupsShape : FlowShape
    {
        #region Initialization

        /// <summary>
        /// Null until Actions is first read, and from then on it holds the cached list.
        /// </summary>
        private List<ShapeAction> actions;

        #endregion

        public override SizeF Size
        {
            get
            {
                // The action points at y 2, with x 0 and x 7, sit on the bottom edge of this box.
                return new SizeF(8.0f, 2.0f);
            }
        }

        /// <summary>
        /// Returns null when the element is not a GroupExpansionFlowElement.
        /// </summary>
        public GroupExpansionFlowElement GroupExpansionFlowElement
        {
            get { return Element as GroupExpansionFlowElement; }
        }

        public ExpandGroupsShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        #region Overrides of Shape

        // Backgroundshape
        public override Image BackgroungImage
        {
            get
            {
                return Icons.ExpandGroupsShape;
            }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {

                // Cached after the first read. Show Details appears only if Element.Details was
                // non-null at that time.
                if (actions == null)
                {
                    // Show Message is always present, at the bottom-left corner, with index 0.
                    actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(Site, this, new PointF(0.0f, 2.0f), "Show &Message", 0, OnActionInvoked) });


                    if (Element.Details != null)
                    {
                        // Show Details sits at the bottom-right corner, (7, 2), opposite Show
                        // Message.
                        actions.Add(new ShapeAction(Site, this, new PointF(7.0f, 2.0f), "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }
                return actions;
            }
        }

        /// <summary>
        /// The callout has the policy name followed by a single action line.
        /// </summary>
        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);

            AddCaption(markup, "Action:");

            // The group name in this line is the fixed text given as the second argument, so every
            // shape of this kind shows the same line.
            AddValue(markup, string.Format(
                "Expand recipients group '{0}'", "<NAME OF THE GROUP>"));

            return markup.ToString();
        }

        #endregion

        #region Event Handlers

        private void OnActionInvoked(object sender, EventArgs e)
        {
            // This title is the caption of the preview window that opens from Show Message.
            ShowMessagePreview("Message View after Expand Groups action");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Expand Groups action has been processed");
        }

        #endregion
    }
}
