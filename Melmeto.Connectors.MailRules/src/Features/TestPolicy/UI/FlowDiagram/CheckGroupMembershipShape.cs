/*
 * Diagram shape for the step where an address is checked against a group's membership. It wraps a
 * CheckGroupMembershipFlowElement and offers a details view only when the element has details. Its
 * hover text names the policy and describes the check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.Recipient;


namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class CheckGroupMembershipShape : FlowShape
    {
        private List<ShapeAction> actions;

        /// <summary>
        /// 8 by 2, like the other action shapes here; the condition and date shapes are 8 by 4.
        /// </summary>
        public override SizeF Size
        {
            get { return new SizeF(8, 2); }
        }

        public CheckGroupMembershipFlowElement GroupExpansionFlowElement
        {
            get
            {
                // Null when the shape was built for an element of another type.
                return this.Element as CheckGroupMembershipFlowElement;
            }
        }

        public override Image BackgroungImage
        {
            get { return Icons.CheckGroupMembershipShape; }
        }

        public CheckGroupMembershipShape(Diagram site, Cell cell,
            PipelineElement element)
            : base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Built on first access and cached; when the element has no details the list is
                // empty.
                if (actions == null)
                {
                    actions = new List<ShapeAction>();

                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7, 2),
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
            AddValue(sb, this.PolicyName);

            AddCaption(sb, "Action:");
            
            var addresses = "<Address>";
            var groupAddress = "<Group>";
            AddValue(sb, string.Format("Checking if address '{0}' is a member of the group '{1}'.", addresses, groupAddress));

            return sb.ToString();            
        }

        /// <summary>
        /// Opens the shared details view with a caption for this step.
        /// </summary>
        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Check For Group Membership action has been processed");
        }
    }
}
