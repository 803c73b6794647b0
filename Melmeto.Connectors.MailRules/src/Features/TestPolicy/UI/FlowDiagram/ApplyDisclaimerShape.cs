/*
 * Draws the disclaimer step as a fixed 8 by 2 box with its own icon. The template name is read
 * from the policy's configuration, and the mini markup joins it with the policy name. A message
 * preview action is always offered, and a details action only when the element has details; both
 * are built once, on first read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Disclaimers;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyDisclaimerShape : FlowShape
    {
        private List<ShapeAction> _actions;

        public ApplyDisclaimerShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {

        }

        /// <summary>
        /// Null when the element has no policy implementation or when the policy's configuration is
        /// not of the Configuration type.
        /// </summary>
        private string TemplateName
        {
            get
            {
                if (Element.PolicyImplementation != null)
                {
                    Configuration configuration = Element.PolicyImplementation.Policy.Configuration as Configuration;
                    if (configuration != null)
                        return configuration.Template.Name;
                }

                return null;
            }
        }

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
                return Resources.Icons.ApplyDisclaimerShape;
            }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Built once and reused on later reads.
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

                    // Checked only at the first read of Actions.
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
        
        public override string ToMiniMarkup()
        {
            StringBuilder builder = new StringBuilder();
            AddCaption(builder, "Processing Policy:");
            AddValue(builder,PolicyName);
            AddCaption(builder, "Action:");
            // string.Format writes a null TemplateName as an empty string, so with no template the
            // line ends in Template ''.
            AddValue(builder,string.Format("Add disclaimer to message using Template '{0}'.", TemplateName));
            return builder.ToString();
        }
        
        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Apply disclaimer action");
        }
        
         private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after Apply disclaimer action");
        }
    }
}
