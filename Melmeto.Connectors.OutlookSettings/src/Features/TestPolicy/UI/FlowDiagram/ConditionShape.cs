/*
 * Diagram shape for a decision step that tests a policy's conditions, and the base of the
 * exclusion shape. It is 8 wide and 4 high, with four anchors that are computed from Size and
 * cached on first read, and its two or three actions are built once. The summary reports whether
 * exceptions or conditions were tested, then the decision's text and its result. The handlers show
 * the step's output, the condition configuration or the collected details.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using Melmeto.Common.Extensions;
using System.Text;
using Melmeto.Common.UI.Editors;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class ConditionShape : FlowShape
    {
        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 4);
            }
        }

        /// <summary>
        /// Null when Element is not a DecisionElement; ToMiniMarkup and the Show Condition handler
        /// both read through it.
        /// </summary>
        public DecisionElement DecisionElement { get { return this.Element as DecisionElement; } }

        public override Anchor LeftAnchor
        {
            get {
                // With Size 8 by 4 this anchor sits at (0, 2), the middle of the left edge.
                if (this.leftAnchor == null)
                    this.leftAnchor = new Anchor(new PointF(0, this.Size.Height / 2));

                return this.leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                // Gives (7.8, 2) and (7.8, 1): the middle of the right edge pulled 0.2 inward,
                // plus a second point one unit higher.
                if (this.rightAnchor == null)
                    this.rightAnchor = new Anchor(new PointF(this.Size.Width - 0.2f, this.Size.Height / 2), new PointF(this.Size.Width - 0.2f, this.Size.Height / 2 - 1));

                return this.rightAnchor;
            }
        }

        public override Anchor TopAnchor
        {
            get
            {
                // Gives (3.9, 0), the top centre shifted 0.1 to the left.
                if (this.topAnchor == null)
                    this.topAnchor = new Anchor(new PointF(this.Size.Width / 2 - 0.1f, 0));

                return this.topAnchor;
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                // Gives (3.9, 3.8) and (4.2, 4), two points near the bottom centre.
                if (this.bottomAnchor == null)
                    this.bottomAnchor = new Anchor(new PointF(this.Size.Width / 2 - 0.1f, this.Size.Height - 0.2f), new PointF(this.Size.Width / 2 + 0.2f, this.Size.Height));

                return this.bottomAnchor;
            }
        }

        /// <summary>
        /// Caches for the anchor properties; each stays null until its property is first read, and
        /// because Size is constant the cached points match it.
        /// </summary>
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private Anchor topAnchor;
        private Anchor bottomAnchor;

        public override Image BackgroungImage
        {
            get
            {
                return Icons.IncludeShape;
            }
        }

        public ConditionShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        private List<ShapeAction> actions;

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // Show Data sits at (0, 3), near the bottom-left, and Show Condition at (7,
                    // 0), near the top-right.
                    this.actions = new List<ShapeAction>(
                        new ShapeAction[] { 
                            new ShapeAction(this.Site, this, new PointF(0, 3), "Show D&ata", 0, OnActionInvoked),
                            new ShapeAction(this.Site, this, new PointF(7, 0), "Show &Condition", 2, OnConditionInvoked)});
                    // Details is checked only when the list is first built, so details that appear
                    // later do not add Show Details. That action's number comes from
                    // IndexForDetails and so follows the detail types present.
                    if (this.Element.Details != null)
                        this.actions.Add(new ShapeAction(this.Site, this, new PointF(7, 3), "Show &Details", this.IndexForDetails, OnDetailInvoked, true));
                }

                return this.actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            // Exception picks the word: true gives 'Test Exception to see if:', false gives 'Test
            // Conditions to see if:'.
            AddCaption(sb, String.Format("Test {0} to see if:", this.DecisionElement.Exception ? "Exception".HtmlEncode() : "Conditions".HtmlEncode()));
            AddValue(sb, DecisionElement.ToString());

            AddCaption(sb, "Result:");
            AddValue(sb, this.DecisionElement.ResultText);

            return sb.ToString();
        }

        #region Private Methods

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            base.ShowDataPreview(this.Element.Output as OutlookUser);
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            base.ShowDetails("Details after Condition has been processed");
        }

        private void OnConditionInvoked(object sender, System.EventArgs e)
        {
            // Shows the configuration's ToString text in an information box titled Condition.
            System.Windows.Forms.MessageBox
                .Show(this.DecisionElement.ConditionImplementation.Configuration.ToString(), "Condition",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

        }

        #endregion
    }
}
