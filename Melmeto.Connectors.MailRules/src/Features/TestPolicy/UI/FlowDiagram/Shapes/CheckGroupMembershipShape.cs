/*
 * Diagram shape for a group membership check step, drawn as an 8 by 2 box. Its hover markup shows
 * the policy name and uses the element's Information text as the action. It offers only a details
 * button, which is added when the element has details at the first read of Actions.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;

    internal class CheckGroupMembershipShape : FlowShape
    {
        private List<ShapeAction> actions;

        public override SizeF Size
        {
            get { return new SizeF(8.0F, 2.0F); }
        }
        
        /// <summary>
        /// Casts Element to CheckGroupMembershipFlowElement under this name. ToMiniMarkup reads
        /// Information from the result directly, so Element must be of that type.
        /// </summary>
        public CheckGroupMembershipFlowElement GroupExpansionFlowElement
        {
            get { return Element as CheckGroupMembershipFlowElement; }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.CheckGroupMembershipShape; }
        }

        public CheckGroupMembershipShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Cached after the first read; Details is not checked again later.
                if (actions == null)
                {
                    actions = new List<ShapeAction>();
                    
                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(
                            Site,
                            this,
                            new PointF(7, 2),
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
            var sb = new System.Text.StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Action:");
            // The element supplies the whole action sentence; this shape adds no wording of its
            // own.
            AddValue(sb, GroupExpansionFlowElement.Information);

            return sb.ToString();
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Check For Group Membership action has been processed");
        }
    }
}
