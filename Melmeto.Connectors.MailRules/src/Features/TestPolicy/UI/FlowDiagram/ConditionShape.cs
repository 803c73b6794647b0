/*
 * Diagram shape for one condition or exception test in a policy run. It reads its DecisionElement
 * to build hover text from the policy name, the condition description and the result text. Its
 * actions preview the message, show the condition's configuration and, when details exist, show
 * details. Its four connection anchors are computed lazily from the fixed 8 by 4 size and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class ConditionShape : FlowShape
    {
        private Anchor leftAnchor;
        private Anchor rightAnchor;
        private Anchor topAnchor;
        private Anchor bottomAnchor;
        private List<ShapeAction> actions;          

        public override SizeF Size
        {
            get { return new SizeF(8, 4); }
        }                     

        public DecisionElement DecisionElement
        {
            get
            {
                // Null when the element is not a DecisionElement. The hover text and the condition
                // action both dereference it, so this shape must be built for a DecisionElement.
                return this.Element as DecisionElement;
            }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                if (leftAnchor == null)
                {
                    // Left edge at half the height, (0, 2).
                    leftAnchor = new Anchor(new PointF(0, Size.Height / 2));
                }

                return leftAnchor;
            }
        }

        public override Anchor RightAnchor
        {
            get
            {
                if (rightAnchor == null)
                {
                    // For the 8 by 4 size, the two points are (7.8, 2) and (7.45, 1).
                    rightAnchor = new Anchor(new PointF(Size.Width - 0.2f, Size.Height / 2),
                        new PointF(Size.Width - 0.55f, Size.Height / 2 - 1));
                }

                return rightAnchor;
            }  
        }

        public override Anchor TopAnchor
        {
            get
            {
                if (topAnchor == null)
                {
                    // Near the top centre, at (3.9, 0).
                    topAnchor = new Anchor(new PointF(Size.Width / 2 - 0.1f, 0));
                }

                return topAnchor;                
            }
        }

        public override Anchor BottomAnchor
        {
            get
            {
                if (bottomAnchor == null)
                {
                    // For the 8 by 4 size, the two points are (3.9, 3.87) and (4.2, 3.74).
                    bottomAnchor = new Anchor(new PointF(Size.Width / 2 - 0.1f, Size.Height - 0.13f),
                        new PointF(Size.Width / 2 + 0.2f, Size.Height - 0.26f));
                }

                return bottomAnchor;
            }
        }

        public override Image BackgroungImage
        {
            get { return Icons.IncludeShape; }
        }

        public ConditionShape(Diagram site, Cell cell, 
            PipelineElement element)
            : base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // Each action kind keeps its own integer across these shapes: 0 for Show
                    // Message, 1 for Show Condition, 2 for Show Date Pattern, 3 for the
                    // skipped-action details and 5 for Show Error.
                    actions = new List<ShapeAction>(new ShapeAction[]
                    {
                        new ShapeAction(Site, this, new PointF(0, 3),
                            "Show &Message", 0, OnActionInvoked),
                        new ShapeAction(Site, this, new PointF(7, 0),
                            "Show &Condition", 1, OnConditionInvoked)
                    }); ;

                    // Checked only when the cached list is first built.
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7, 3),
                            "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);

            // The caption says "Exception" for an exception test and "Conditions" otherwise, for
            // example "Test Exception to see if:".
            AddCaption(sb, string.Format("Test {0} to see if:", DecisionElement.Exception ? "Exception".HtmlEncode() : "Conditions".HtmlEncode()));
            AddValue(sb, DecisionElement.ToString());

            AddCaption(sb, "Result:");
            // For a RecipientDecisionElement, this is its events joined with blank lines between
            // them.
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
            // Shows the configuration's ToString text in a plain message box.
            MessageBox.Show(DecisionElement.ConditionImplementation.Configuration.ToString(), "Condition");
        }
    }
}
