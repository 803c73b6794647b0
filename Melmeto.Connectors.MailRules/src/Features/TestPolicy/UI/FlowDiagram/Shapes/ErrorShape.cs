/*
 * Represents a pipeline element whose processing ended in error as a fixed 8 by 2 flow-diagram
 * shape, keeping the audit result item given at construction. That item's Operation feeds two
 * places: the markup text built by ToMiniMarkup, and the modal history form opened by the shape's
 * only action. The action list is built on first read and then reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.Diagram;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
	class ErrorShape : FlowShape
	{
		#region Private fields
		private ResultAuditItem _resultItem;
		#endregion

		#region Public properties
		private List<ShapeAction> actions;

		public override System.Drawing.SizeF Size
		{
			get
			{
				return new System.Drawing.SizeF(8, 2);
			}
		}

		public override Image BackgroungImage
		{
			get
			{
				return Resources.Icons.ErrorShape;
			}
		}

		#endregion

		#region Constructor

		public ErrorShape(Diagram site, Cell cell, PipelineElement element, ResultAuditItem resultAuditItem) : base(site, cell, element)
		{
			_resultItem = resultAuditItem;
		}

		#endregion

		#region Actions
		public override IList<ShapeAction> Actions
		{
			get
			{
				// Built once and cached, so later reads return the same list instance.
				if (actions == null)
				{
					// With Size fixed at 8 by 2, the action's anchor is (7, 2), one unit in from
					// the bottom-right corner.
					actions = new List<ShapeAction>(new[] {
						new ShapeAction(Site, this, new PointF(Size.Width-1, Size.Height), "Show &Error", 5, OnErrorInvoked, true)
					});
				}

				return actions;
			}
		}
		#endregion

		public override string ToMiniMarkup()
		{
			StringBuilder sb = new StringBuilder();

			// Builds the policy name first, then the error operation under a red caption.
			AddCaption(sb, "Processing Policy:");
			AddValue(sb, this.PolicyName);

			AddCaption(sb, "ERROR:", "#FF0000");
			AddValue(sb, _resultItem.Operation.ToString());

			return sb.ToString();
		}

		#region Private methods
		private void OnErrorInvoked(object sender, EventArgs e)
		{
			// The using block disposes the form once the modal dialog closes.
			using (OperationHistoryForm displayErrorForm = new OperationHistoryForm())
			{
				displayErrorForm.Operation = _resultItem.Operation;
				displayErrorForm.ShowDialog();
			}
		}
		#endregion Private methods
	}
}
