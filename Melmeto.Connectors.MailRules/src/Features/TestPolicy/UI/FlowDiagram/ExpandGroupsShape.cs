/*
 * Draws the group expansion step as a fixed 8 by 2 box with its own icon. A message preview action
 * is always offered, and a details action only when the element has details; both are built once,
 * on first read. Its mini markup pairs the policy name with a line describing the expansion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.Recipient;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class ExpandGroupsShape : FlowShape
    {
        private List<ShapeAction> _actions;

        /// <summary>
        /// A new SizeF on each read, so the box is always 8 wide and 2 high; the action points (0,
        /// 2) and (7, 2) use the same units, placing them at the lower left and one unit in from
        /// the lower right.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 2);
            }
        }

        public GroupExpansionFlowElement GroupExpansionFlowElement
        {
            // Null when the element is not a GroupExpansionFlowElement, since the cast uses as.
            get { return Element as GroupExpansionFlowElement; }
        }

        public override Image BackgroungImage
        {
            get
            {
                return Resources.Icons.ExpandGroupsShape;
            }
        }

        public ExpandGroupsShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {

        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Built once; later changes to Element.Details do not change the list.
                if (_actions == null)
                {
                    _actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(
                            Site,
                            this,
                            new PointF(0f, 2f),
                            "Show &Message",
                            0,
                            new EventHandler(OnActionInvoked))
                        });

                    if (Element.Details != null)
                    {
                        _actions.Add(new ShapeAction(
                            Site,
                            this,
                            new PointF(7f, 2f),
                            "Show &Details",
                            IndexForDetails,
                            new EventHandler(OnDetailInvoked), true));
                    }
                }

                return _actions;
            }
        }
        
        /// <summary>
        /// Caption and value pairs are appended in order: the processing policy first, then the
        /// action.
        /// </summary>
        public override string ToMiniMarkup()
        {
            StringBuilder builder = new StringBuilder();
            AddCaption(builder, "Processing Policy:");
            AddValue(builder, PolicyName);
            AddCaption(builder, "Action:");
            AddValue(builder, string.Format("Expand recipients group '{0}'", "<NAME OF THE GROUP>"));
            return builder.ToString();
        }

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Expand Groups action");
        }
        
         private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Expand Groups action has been processed");
        }
    }
}
