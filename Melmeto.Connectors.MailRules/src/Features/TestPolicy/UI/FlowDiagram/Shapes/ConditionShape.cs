/*
 * Diagram shape for a decision step that tests a policy's conditions or exceptions, drawn as an 8
 * by 4 box with four cached anchors. Each anchor is computed from Size on first access and then
 * kept, so the coordinates below follow from the 8 by 4 size. Its buttons preview the message and
 * show the condition configuration in a message box; when the element has details, a third button
 * shows them. Its hover markup shows the policy, what is tested, the decision element's text and
 * its result text.
 */
using System;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using System.Drawing;
    using Melmeto.Common.Extensions;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine.PipelineElements;
    using Melmeto.PolicyProcessingEngine;

    internal class ConditionShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private Anchor topAnchor;
        private Anchor bottomAnchor;
        /// <summary>
        /// Built once by Actions. The message button sits at (0, 3) and the condition button at (7,
        /// 0); with details, a third button sits at (7, 3).
        /// </summary>
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8.0F, 4.0F); }
        }

        /// <summary>
        /// Null when Element is not a DecisionElement. ToMiniMarkup and OnConditionInvoked use it
        /// directly, so this shape must wrap a DecisionElement.
        /// </summary>
        public DecisionElement DecisionElement
        {
            get { return Element as DecisionElement; }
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
                    // Two points: (7.8, 2), just inside the right edge at mid height, and (7.45,
                    // 1), one unit higher and 0.35 further in.
                    this.rightAnchor = new Anchor(
                        new PointF(this.Size.Width - 0.2F, this.Size.Height / 2.0f),
                        new PointF(this.Size.Width - 0.55F, (this.Size.Height / 2.0f) - 1.0F));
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
                    // (3.9, 3.87) and (4.2, 3.74): just above the bottom edge, with the second
                    // point 0.3 to the right of the first and 0.13 higher.
                    this.bottomAnchor = new Anchor(
                        new PointF((this.Size.Width / 2.0f) - 0.1F, this.Size.Height - 0.13f),
                        new PointF((this.Size.Width / 2.0f) + 0.2F, this.Size.Height - 0.26f));
                }

                return this.bottomAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.IncludeShape; }
        }

        public ConditionShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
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
                                                                "Show &Condition",
                                                                1,
                                                                OnConditionInvoked),
                                                        });

                    // Checked only when the list is first built, so details added later give no
                    // button.
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(
                            this.Site,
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
            // The caption reads "Test Exception to see if:" when the element tests an exception,
            // and "Test Conditions to see if:" otherwise.
            AddCaption(sb, string.Format("Test {0} to see if:", DecisionElement.Exception ? "Exception".HtmlEncode() : "Conditions".HtmlEncode()));
            // The decision element's own ToString supplies the text of what is tested.
            AddValue(sb, DecisionElement.ToString());
            AddCaption(sb, "Result:");
            AddValue(sb, DecisionElement.ResultText);

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Condition has been processed");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Condition has been processed");
        }

        private void OnConditionInvoked(object sender, EventArgs e)
        {
            // Shows the condition's configuration text in a plain message box titled Condition;
            // ConditionImplementation and its Configuration must both be set.
            MessageBox.Show(DecisionElement.ConditionImplementation.Configuration.ToString(), "Condition");
        }
    }
}
