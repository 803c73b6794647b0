/*
 * Draws a fixed 8 by 2 flow step showing that a disclaimer action was skipped. The callout and the
 * details dialog both read the label of the element after casting it to IgnoreActionElement, so
 * the shape expects to be built from that element type. Its two actions are created on the first
 * request and then cached.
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
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    class DoNotApplyDisclaimerShape : FlowShape
    {
        #region Initialization

        /// <summary>
        /// Built lazily by Actions; null until it is first read.
        /// </summary>
        private List<ShapeAction> actions;

        public DoNotApplyDisclaimerShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        #endregion

        public override SizeF Size
        {
            get
            {
                // A new SizeF is returned on each read. The action points below sit on its bottom
                // edge, at x 0 and x 7 of the 8-unit width.
                return new SizeF(8.0f, 2.0f);
            }
        }

        #region Shape overriden Members

        /// <summary>
        /// Gets the shape background <see cref="Image"/>.
        /// </summary>
        /// <value>The background image.</value>
        public override Image BackgroungImage
        {
            get
            {
                return Icons.IgnoreShape;
            }
        }

        /// <summary>
        /// Gets a collection of <see cref="ShapeAction"/> objects associated with the shape.
        /// </summary>
        /// <value>A collection of <see cref="ShapeAction"/> objects associated with the shape.</value>
        public override IList<ShapeAction> Actions
        {
            get
            {
                if (actions == null)
                {
                    // Both actions are always added, with no check of Element.Details. The details
                    // action shows the label in a message box instead of calling ShowDetails.
                    actions = new List<ShapeAction>(new ShapeAction[] { 
                        new ShapeAction(Site, this, new PointF(0.0f, 2.0f), "Show &Message", 0, OnActionInvoked),
                        new ShapeAction(Site, this, new PointF(7.0f, 2.0f), "Show &Details", 3, OnDetailInvoked) });
                }

                return actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);
            AddCaption(markup, "Skipping disclaiming action:");
            // The label is the only element-specific text in the callout, and the same label is
            // shown by OnDetailInvoked.
            AddValue(markup, (Element as IgnoreActionElement).Label);

            return markup.ToString();
        }

        #endregion

        public string Information { get; set; }
        #region Event Handlers

        private void OnActionInvoked(object sender, EventArgs e)
        {
            ShowMessagePreview("Message View after Apply disclaimer action");
        }

        /// <summary>
        /// Opens a modal information box with the element label and returns once the user presses
        /// OK.
        /// </summary>
        private void OnDetailInvoked(object sender, EventArgs e)
        {
            MessageBox.Show(
                (Element as IgnoreActionElement).Label,
                "Information",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        #endregion
    }
}
