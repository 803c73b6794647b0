/*
 * Draws the last box of a flow, which shows the message as it will reach its recipients. It has a
 * fixed 8 by 2 size and the message icon. It builds its actions once, adding a details action only
 * when the element has details. Its mini markup is a fixed explanation, not data taken from the
 * element.
 */
using System;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using System.Collections.Generic;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class FinishShape : FlowShape
    {
        private List<ShapeAction> _actions;

        /// <summary>
        /// Same 8 by 2 size as the other step boxes, which keeps the action points (0, 2) and (7,
        /// 2) on its lower edge.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                return new SizeF(8, 2);
            }
        }

        public override Image BackgroungImage
        {
            get
            {
                return Resources.Icons.MessageShape;
            }
        }

        public FinishShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {

        }

        public override IList<ShapeAction> Actions
        {
            get
            {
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

                    // Evaluated only on the first read of Actions, so the list keeps whatever
                    // Details held then.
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
        /// Only one caption and value pair, with no policy name, unlike the step boxes.
        /// </summary>
        public override string ToMiniMarkup()
        {
            StringBuilder builder = new StringBuilder();
            AddCaption(builder, "Action:");
            AddValue(builder,"This is the final message for this group of recipients "+
                "after all policies have been processed and all templates applied.");
            return builder.ToString();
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
