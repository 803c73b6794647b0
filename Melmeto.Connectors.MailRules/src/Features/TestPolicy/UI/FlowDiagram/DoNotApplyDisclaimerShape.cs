/*
 * Diagram shape for a disclaimer action that was skipped. It wraps an IgnoreActionElement whose
 * Label becomes both the hover text and the text of its information box. Unlike the other shapes,
 * it always offers both the message and details actions, whether or not the element has details.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class DoNotApplyDisclaimerShape : FlowShape
    {
        private List<ShapeAction> actions;

        public DoNotApplyDisclaimerShape(Diagram site, Cell cell, PipelineElement element)
            : base (site, cell, element)
        {
        }

        public override SizeF Size
        {
            get { return new SizeF(8, 2); }
        }

        public override Image BackgroungImage
        {
            get { return Icons.IgnoreShape; }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // Details uses index 3 and no trailing flag here, and it opens a message box
                    // rather than the shared details view.
                    actions = new List<ShapeAction>(new ShapeAction[]
                    {
                        new ShapeAction(Site, this, new PointF(0, 2),
                            "Show &Message", 0, OnActionInvoked),
                        new ShapeAction(Site, this, new PointF(7, 2),
                            "Show &Details", 3, OnDetailInvoked),
                    });
                    
                }

                return actions;
            }
        }
        
        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);

            AddCaption(sb, "Skipping disclaiming action:");
            // Assumes Element is an IgnoreActionElement; any other type leaves the cast null.
            AddValue(sb, (this.Element as IgnoreActionElement).Label);            

            return sb.ToString();
        }

        public string Information { get; set; }
        
        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Apply disclaimer action");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            // Shows the skip reason from Label in an information box with an OK button.
            MessageBox.Show((this.Element as IgnoreActionElement).Label, "Information",
                MessageBoxButtons.OK, MessageBoxIcon.Information);            
        }
    }
}
