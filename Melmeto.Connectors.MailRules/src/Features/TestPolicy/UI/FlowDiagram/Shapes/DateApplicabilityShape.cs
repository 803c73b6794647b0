/*
 * Diagram shape for a date and time applicability step, drawn as an 8 by 4 box. Its left, top and
 * bottom anchors match ConditionShape's, and all four anchors are computed from Size on first
 * access and then cached. Its buttons preview the message and show the element's Label in a
 * message box; when the element has details, a third button shows them. The hover markup shows the
 * policy name and the same Label.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine.PipelineElements;
    using Melmeto.PolicyProcessingEngine;

    internal class DateApplicabilityShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private Anchor topAnchor;
        private Anchor bottomAnchor;
        /// <summary>
        /// Built once, on the first read of Actions.
        /// </summary>
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8.0F, 4.0F); }
        }

        /// <summary>
        /// Null for other element types. ToMiniMarkup and OnConditionInvoked read Label from it
        /// directly, so Element must be a DateApplicabilityElement.
        /// </summary>
        public DateApplicabilityElement DateApplicabilityElement
        {
            get { return Element as DateApplicabilityElement; }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                if (this.leftAnchor == null)
                {
                    // (0, 2): the middle of the left edge for a height of 4.
                    this.leftAnchor = new Anchor(new PointF(0.0F, this.Size.Height / 2.0f));
                }

                return this.leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                if (this.rightAnchor == null)
                {
                    // (7.8, 2) and (7.8, 1). Unlike ConditionShape, the second point keeps the
                    // same x, one unit straight above the first.
                    this.rightAnchor = new Anchor(
                        new PointF(this.Size.Width - 0.2F, this.Size.Height / 2.0f),
                        new PointF(this.Size.Width - 0.2F, (this.Size.Height / 2.0f) - 1.0F));
                }

                return this.rightAnchor;
            }
        }

        public override Anchor TopAnchor
        {
            get
            {
                if (this.topAnchor == null)
                {
                    // (3.9, 0): on the top edge, a tenth of a unit left of centre.
                    this.topAnchor = new Anchor(new PointF((this.Size.Width / 2.0f) - 0.1F, 0.0F));
                }

                return this.topAnchor;
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                if (this.bottomAnchor == null)
                {
                    // (3.9, 3.87) and (4.2, 3.74), the same points as ConditionShape's bottom
                    // anchor.
                    this.bottomAnchor = new Anchor(
                        new PointF((this.Size.Width / 2.0f) - 0.1F, this.Size.Height - 0.13f),
                        new PointF((this.Size.Width / 2.0f) + 0.2F, this.Size.Height - 0.26f));
                }

                return this.bottomAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.DatePatternShape; }
        }

        public DateApplicabilityShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // The date pattern button passes 2 where ConditionShape's condition button
                    // passes 1. The buttons sit at (0, 3) and (7, 0), plus (7, 3) when a details
                    // button is added.
                    actions = new List<ShapeAction>(new ShapeAction[]
                                                        {
                                                            new ShapeAction(
                                                                Site,
                                                                this,
                                                                new PointF(0, 3),
                                                                "Show &Message",
                                                                0,
                                                                OnActionInvoked),
                                                            new ShapeAction(
                                                                Site,
                                                                this,
                                                                new PointF(7, 0),
                                                                "Show &Date Pattern",
                                                                2,
                                                                OnConditionInvoked),
                                                        });

                    // Checked only when the list is first built, so details set later add no
                    // button.
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(
                            Site,
                            this,
                            new PointF(7, 3),
                            "Show &Details",
                            IndexForDetails,
                            OnDetailInvoked,
                            true));
                    }
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            var sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Checking Date/Time Applicability:");
            // Label is both the markup value here and the text of the date pattern message box.
            AddValue(sb, DateApplicabilityElement.Label);
            
            return sb.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Date Applicability has been evaluated");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Date Applicability has been evaluated");
        }

        private void OnConditionInvoked(object sender, EventArgs e)
        {
            // The box is titled Condition, like ConditionShape's box, although it shows the date
            // label.
            MessageBox.Show(DateApplicabilityElement.Label, "Condition");
        }
    }
}
