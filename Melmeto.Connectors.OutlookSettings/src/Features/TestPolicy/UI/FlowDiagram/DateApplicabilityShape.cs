/*
 * Diagram shape for a step that checks date and time applicability. Its geometry matches the
 * condition shape: 8 wide, 4 high, with the same four anchors computed from Size and cached on
 * first read. The summary and the Show Date Pattern action both show the element's Label, and Show
 * Data previews the element's output. Show Details appears only when the element already had
 * details when the actions were first built.
 */
namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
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

    internal class DateApplicabilityShape : FlowShape
    {
        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 4);
            }
        }

        /// <summary>
        /// Null for any other element type; ToMiniMarkup and the date pattern handler read Label
        /// through it and would throw.
        /// </summary>
        public DateApplicabilityElement DateApplicabilityElement { get { return this.Element as DateApplicabilityElement; } }

        public override Anchor LeftAnchor
        {
            get
            {
                // (0, 2), the middle of the left edge for the 8 by 4 size.
                if (this.leftAnchor == null)
                    this.leftAnchor = new Anchor(new PointF(0, this.Size.Height / 2));

                return this.leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                // (7.8, 2) and (7.8, 1): the middle of the right edge pulled in by 0.2, and a
                // point one unit above it.
                if (this.rightAnchor == null)
                    this.rightAnchor = new Anchor(new PointF(this.Size.Width - 0.2f, this.Size.Height / 2), new PointF(this.Size.Width - 0.2f, this.Size.Height / 2 - 1));

                return this.rightAnchor;
            }
        }

        public override Anchor TopAnchor
        {
            get
            {
                // (3.9, 0), the top centre shifted 0.1 to the left.
                if (this.topAnchor == null)
                    this.topAnchor = new Anchor(new PointF(this.Size.Width / 2 - 0.1f, 0));

                return this.topAnchor;
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                // (3.9, 3.8) and (4.2, 4), both near the bottom centre.
                if (this.bottomAnchor == null)
                    this.bottomAnchor = new Anchor(new PointF(this.Size.Width / 2 - 0.1f, this.Size.Height - 0.2f), new PointF(this.Size.Width / 2 + 0.2f, this.Size.Height));

                return this.bottomAnchor;
            }
        }

        /// <summary>
        /// Each stays null until the matching anchor property is first read.
        /// </summary>
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private Anchor topAnchor;
        private Anchor bottomAnchor;

        public override Image BackgroungImage
        {
            get
            {
                return Icons.DatePatternShape;
            }
        }

        public DateApplicabilityShape(Diagram site, Cell cell, PipelineElement element)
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
                    // Same positions and numbers as the condition shape's actions: data at (0, 3),
                    // date pattern at (7, 0).
                    this.actions = new List<ShapeAction>(
                        new ShapeAction[] { 
                            new ShapeAction(this.Site, this, new PointF(0, 3), "Show D&ata", 0, OnActionInvoked),
                            new ShapeAction(this.Site, this, new PointF(7, 0), "Show &Date Pattern", 2, OnConditionInvoked)});
                    // Evaluated once, when the list is built; the details action's number comes
                    // from IndexForDetails and is 3, 4 or 5 depending on the detail types.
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

            AddCaption(sb, "Checking Date/Time Applicability:");
            // Label carries the whole applicability description, and AddValue HTML-encodes it.
            AddValue(sb, this.DateApplicabilityElement.Label);

            return sb.ToString();
        }

        #region Private Methods

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            base.ShowDataPreview(this.Element.Output as OutlookUser);
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            base.ShowDetails("Details after Date Applicability has been evaluated");
        }

        private void OnConditionInvoked(object sender, System.EventArgs e)
        {
            // Plain message box with the label, titled Condition, with default buttons and no
            // icon.
            System.Windows.Forms.MessageBox
                .Show(this.DateApplicabilityElement.Label, "Condition");

        }

        #endregion
    }
}
