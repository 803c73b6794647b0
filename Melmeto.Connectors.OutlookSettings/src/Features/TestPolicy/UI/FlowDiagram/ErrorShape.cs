/*
 * Diagram shape for a pipeline step that ended in an error. It keeps the result audit item passed
 * at construction. Its summary gives the policy name and the failed operation under a red ERROR
 * caption, and its one action opens that operation in the history form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using System.Text;
using Melmeto.Common.UI.Editors;
using Melmeto.Diagnostics;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ErrorShape : FlowShape
    {
        /// <summary>
        /// Set once by the constructor; ToMiniMarkup and the error handler both read its Operation,
        /// so it must not be null.
        /// </summary>
        private ResultAuditItem _resultItem;

        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 2);
            }
        }
        public override Image BackgroungImage
        {
            get
            {
                return Icons.ErrorShape;
            }
        }

        public ErrorShape(Diagram site, Cell cell, PipelineElement element, ResultAuditItem resultAuditItem)
            : base(site, cell, element)
        {
            this._resultItem = resultAuditItem;
        }

        private List<ShapeAction> actions;

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // One action only, at (0, 2), the bottom-left corner of the 8 by 2 shape.
                    this.actions = new List<ShapeAction>(
                        new ShapeAction[] { new ShapeAction(this.Site, this, new PointF(0, 2), "Show &Error", 0, OnErrorInvoked)});
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            // The three-argument AddCaption replaces the default caption colour with red.
            AddCaption(sb, "ERROR:", "#FF0000");
            AddValue(sb, this._resultItem.Operation.ToString());

            return sb.ToString();
        }

        #region Private Methods

        private void OnErrorInvoked(object sender, EventArgs e)
        {
            using (OperationHistoryForm ohf = new OperationHistoryForm())
            {
                ohf.Operation = this._resultItem.Operation;
                // Modal; the using block disposes the form once the dialog closes.
                ohf.ShowDialog();
            }
        }

        #endregion
    }
}
