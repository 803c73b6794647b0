/*
 * Diagram shape for an exception test. It is a condition shape with its own icon and its own
 * action list, whose second action is labelled Show Exception. Its handlers use a message box
 * title and a details message that name the exclusion. Size, anchors and the summary come from the
 * condition shape unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ExclusionShape : ConditionShape
    {
        public override Image BackgroungImage
        {
            get
            {
                return Icons.ExcludeShape;
            }
        }

        public ExclusionShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        /// <summary>
        /// Separate from the base class's private list; this class's Actions reads only this one,
        /// so the base list is never built for an exclusion shape.
        /// </summary>
        private List<ShapeAction> actions;

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // Positions and numbers match the condition shape; only the second label and
                    // the handlers differ.
                    this.actions = new List<ShapeAction>(
                        new ShapeAction[] { 
                            new ShapeAction(this.Site, this, new PointF(0, 3), "Show D&ata", 0, OnActionInvoked),
                            new ShapeAction(this.Site, this, new PointF(7, 0), "Show &Exception", 2, OnConditionInvoked)});
                    // Checked once, on the first build of the list; details that appear later do
                    // not add the action.
                    if (this.Element.Details != null)
                        this.actions.Add(new ShapeAction(this.Site, this, new PointF(7, 3), "Show &Details", this.IndexForDetails, OnDetailInvoked, true));
                }

                return this.actions;
            }
        }

        #region Private Methods

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            base.ShowDataPreview(Element.Output as OutlookUser);
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {

            base.ShowDetails("Details after Exclusion has been processed");
        }

        private void OnConditionInvoked(object sender, System.EventArgs e)
        {
            // Same configuration text as the condition shape, shown under the title Exception.
            System.Windows.Forms.MessageBox
                .Show(this.DecisionElement.ConditionImplementation.Configuration.ToString(), "Exception",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

        }

        #endregion


    }
}
