/*
 * Draws the fixed 8 by 2 final step, showing the message a group of recipients receives after all
 * policies and features have run. Its callout holds one fixed sentence. Its actions preview that
 * final message and, when the element carries details, show them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class FinishShape : FlowShape
    {
        #region Initialization

        private List<ShapeAction> actions;

        #endregion

        public override SizeF Size
        {
            get
            {
                return new SizeF(8.0f, 2.0f);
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
                // The list is created once. At that moment Element.Details decides whether a
                // details action at (7, 2) is appended after the message action at (0, 2).
                if (actions == null)
                {
                    actions = new List<ShapeAction>(new ShapeAction[] {
                        new ShapeAction(Site, this, new PointF(0.0f, 2.0f), "Show &Message", 0, OnActionInvoked) });


                    if (Element.Details != null)
                    {
                        actions.Add(new ShapeAction(Site, this, new PointF(7.0f, 2.0f), "Show &Details", IndexForDetails, OnDetailInvoked, true));
                    }
                }
                return actions;
            }
        }

        #region Overrides of Shape

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            AddCaption(markup, "Action:");

            // With no format items and no arguments, string.Format returns the text unchanged.
            AddValue(markup, string.Format(
                "This is the final message for this group of recipients after all policies have been processed and all features have been applied."));

            return markup.ToString();
        }

        // Backgroundshape
        public override Image BackgroungImage
        {
            get
            {
                return Icons.MessageShape;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// NoPoliciesAppliedShape uses the same preview title.
        /// </summary>
        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View as it will be delivered to recipient(s).");
        }

        private void OnDetailInvoked(object sender, EventArgs e)
        {
            ShowDetails("Details after message has been processed");
        }

        #endregion
    }
}
