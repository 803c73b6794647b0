/*
 * Builds the diagram step shown when a policy test run applied no policies, along with the reasons
 * why. NoPoliciesAppliedElement is the pipeline element that holds the reason strings.
 * NoPoliciesAppliedShape wraps such an element and reads those strings back when it builds its
 * hover text. The shape offers a message preview and, when the element has details, a details
 * view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    /// <summary>
    /// Element that indicates that no policies have been applied
    /// </summary>
    internal class NoPoliciesAppliedElement : PipelineElement
    {
        /// <summary>
        /// Set only through the constructor; the shape enumerates it, so it must not be null when
        /// the shape's text is built.
        /// </summary>
        public string[] Reasons { get; private set; }

        public NoPoliciesAppliedElement(string[] reasons)
        {
            Reasons = reasons;
        }
    }

    /// <summary>
    /// Represents NoPoliciesAppliedShape
    /// </summary>
    internal class NoPoliciesAppliedShape : FlowShape
    {
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8, 2); }
        }

        public override Image BackgroungImage
        {
            get { return Icons.NoPoliciesAppliedShape; }
        }

        public NoPoliciesAppliedShape(Diagram site, Cell cell,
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
                    // Built on first access and cached, so the Details check below runs only once;
                    // details added to the element later add no action.
                    actions = new List<ShapeAction>(new ShapeAction[]
                    {
                        new ShapeAction(Site, this, new PointF(0, 2),
                            "Show &Message", 0, OnActionInvoked)
                    });

                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, 
                            new PointF(7, 2), "Show &Details", 
                            IndexForDetails, OnDetailInvoked, true));
                    }
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Action:");
            
            AddValue(sb, "No policies were applied for the following reason(s):");
            AddValue(sb, Environment.NewLine);

            // Assumes Element is a NoPoliciesAppliedElement. Each reason becomes its own value
            // line under the header, in array order, and an empty array leaves only the header.
            foreach (string reason in (this.Element as NoPoliciesAppliedElement).Reasons)
            {
                AddValue(sb, reason);
            }

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View as it will be delivered to recipient(s).");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after message has been processed");
        }
    }
}
