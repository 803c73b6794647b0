/*
 * Diagram shape for a step that failed during a test run. Besides its pipeline element, it keeps
 * the ResultAuditItem passed to the constructor. That item's Operation supplies the hover text and
 * the history form opened by the single Show Error action.
 */
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class ErrorShape : FlowShape
    {
        private ResultAuditItem _resultItem;
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8, 2); }
        }

        public override Image BackgroungImage
        {
            get { return Icons.ErrorShape; }
        }

        public ErrorShape(Diagram site, Cell cell, PipelineElement element, ResultAuditItem resultAuditItem)
            : base(site, cell, element)
        {
            // Must not be null, because both the hover text and the error action read its
            // Operation.
            this._resultItem = resultAuditItem;
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // Placed at (7, 2), on the bottom edge one unit from the right for the 8 by 2
                    // size. It is offered whatever the element's details.
                    actions = new List<ShapeAction>(new ShapeAction[]
                    {
                        new ShapeAction(Site, this, new PointF(Size.Width - 1, Size.Height),
                            "Show &Error", 5, OnErrorInvoked, true)
                    });
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);

            // The caption is drawn in red.
            AddCaption(sb, "ERROR:", "#FF0000");
            AddValue(sb, _resultItem.Operation.ToString());
            
            return sb.ToString();
        }

        private void OnErrorInvoked(object sender, EventArgs e)
        {
            // The form is shown modally and disposed by the using block once it closes.
            using (OperationHistoryForm form = new OperationHistoryForm())
            {
                form.Operation = this._resultItem.Operation;
                form.ShowDialog();
            }
        }
    }
}
