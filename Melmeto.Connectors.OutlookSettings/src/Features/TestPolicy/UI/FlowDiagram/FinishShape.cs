#region FinishShape

using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using System;
using Melmeto.PolicyProcessingEngine;

#endregion

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    /// <summary>
    /// Definition of shape / stencil at the end of the flow-chart for template tester.
    /// </summary>
    /// <remarks>
    /// Can't see why this class would ever be inherited.
    /// </remarks>
    internal class FinishShape : FlowShape
    {
        #region Fields

        private List<ShapeAction> actions;

        #endregion


        #region Properties

        public override SizeF Size
        {
            // Eight units wide by two high; the action points at y 2 sit on the bottom edge.
            get { return new SizeF(8, 2); }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.OutlookUserShape; }
        }

        #endregion


        #region Constructors

        public FinishShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        #endregion


        #region IDrawingSupport override

        public override IList<ShapeAction> Actions
        {
            get
            {
                // The action list is built once, on first read, and then reused; Element.Details
                // is checked only at that moment, so details that appear later add no Show Details
                // action.
                if (actions == null)
                {
                    // Show Data is always present and takes index 0.
                    actions = new List<ShapeAction>(new ShapeAction[] 
                        {
                            new ShapeAction(Site, this, new PointF(0, 2), "Show D&ata", 0, OnActionInvoked )
                        });

                    if (Element.Details != null)
                    { 
                        // Placed at x 7 of the 8-unit width, at the opposite corner to Show Data
                        // at x 0, both on the bottom edge at y 2.
                        actions.Add(new ShapeAction(Site, this, new PointF(7, 2), "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }
                return actions;
            }
        }

        #endregion


        #region FlowShape overriden

        /// <summary>
        /// Generates the mini markup for the flowchart label.
        /// </summary>
        public override string ToMiniMarkup()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // The label is one caption followed by one fixed description, with no values from the
            // element.
            AddCaption(builder, "Action:");
            AddValue(builder, "This is the final data view for selected Outlook User after all policies have been processed and all templates applied.");

            return builder.ToString();
        }

        #endregion

        #region Handling Events

        /// <summary>
        /// Handles a click on the 'Show Data' action, displays the data being passed to the PR.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnActionInvoked(object sender, EventArgs e)
        {
            // The output is cast with "as", so an output that is not an OutlookUser reaches
            // ShowDataPreview as null rather than throwing here.
            ShowDataPreview(Element.Output as OutlookUser);
        }

        /// <summary>
        /// Handles a click on the 'Show Details' action, displays a form which shows details about this shape and the events which have occured whilst it has been the active shape. 
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after message has been processed");
        } 
        
        #endregion

    }
}
