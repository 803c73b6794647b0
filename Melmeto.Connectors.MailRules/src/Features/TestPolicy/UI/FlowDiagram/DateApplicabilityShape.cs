/*
 * Diagram shape for the check of whether a policy's date and time pattern applies to the message
 * under test. It wraps a DateApplicabilityElement whose Label serves as both the hover text and
 * the text of the date pattern action. It also offers a message preview and, when details exist, a
 * details view. Its anchors are computed lazily from the fixed 8 by 4 size and cached; they match
 * ConditionShape except for the right anchor's second point.
 */
using Melmeto.PolicyProcessingEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Common.UI.Diagram;
using System.Drawing;
using Melmeto.Connectors.MailRules.Resources;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class DateApplicabilityShape : FlowShape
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
                     
        public DateApplicabilityElement DateApplicabilityElement
        {
            get
            {
                // Null for any other element type. The hover text and the date pattern action both
                // read Label through it, so the shape must wrap a DateApplicabilityElement.
                return this.Element as DateApplicabilityElement;
            }
        }

        public override Anchor LeftAnchor
        {
            get
            {
                if (leftAnchor == null)
                {
                    // (0, 2) for the 8 by 4 size.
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
                    // Both points share the same x: (7.8, 2) and (7.8, 1).
                    rightAnchor = new Anchor(new PointF(Size.Width - 0.2f, Size.Height / 2),
                        new PointF(Size.Width - 0.2f, Size.Height / 2 - 1));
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
            get { return Icons.DatePatternShape; }
        }                     

        public DateApplicabilityShape(Diagram site, Cell cell, PipelineElement element)
            : base (site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // Show Date Pattern uses 2, which keeps it distinct from the 1 that Show
                    // Condition uses on ConditionShape.
                    actions = new List<ShapeAction>(new ShapeAction[]
                    {
                        new ShapeAction(Site, this, new PointF(0, 3),
                            "Show &Message", 0, OnActionInvoked),
                        new ShapeAction(Site, this, new PointF(7, 0),
                            "Show &Date Pattern", 2, OnConditionInvoked)
                    });

                    // Evaluated once, when the cached list is first built.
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

            AddCaption(sb, "Checking Date/Time Applicability:");
            // Label is shown unchanged after the policy name.
            AddValue(sb, DateApplicabilityElement.Label);            

            return sb.ToString();
        }                                

        /// <summary>
        /// Opens the shared message preview, captioned for the state after the date check.
        /// </summary>
        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Date Applicablity has been evaluated");
        }

        /// <summary>
        /// Opens the shared details view, captioned for the state after the date check.
        /// </summary>
        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Date Applicability has been evaluated");
        }

        private void OnConditionInvoked(object sender, EventArgs e)
        {
            // Shows the same Label as the hover text, in a box titled Condition.
            MessageBox.Show(DateApplicabilityElement.Label, "Condition");
        }
    }
}
