/*
 * Diagram shape for a pipeline step that adds an Outlook signature, and the base for the campaign,
 * disclaimer, mail format and OWA shapes. It has a fixed size 8 wide and 2 high, and it builds its
 * two actions once, on first request. Its handlers open a data preview of the element's output or
 * a message box with the element's label. The subclasses shown override only the icon and
 * ToMiniMarkup.
 */
namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Melmeto.Common.UI.Editors;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using System.Text;

    using Melmeto.Connectors.OutlookSettings.Resources;

    using Melmeto.PolicyProcessingEngine.PipelineElements;
    using Melmeto.Common.Extensions;

    internal class ApplySignatureShape : FlowShape
    {
        private ApplySignatureElement ApplySignatureElement { get { return this.Element as ApplySignatureElement; } }

        /// <summary>
        /// Built lazily by Actions and then reused, so each shape keeps one list for its lifetime.
        /// </summary>
        private List<ShapeAction> actions;

        public ApplySignatureShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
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
                return Icons.ApplySignatureShape;
            }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // With Size 8 by 2, point (0, 2) is the bottom-left corner and (7, 2) lies one
                    // unit in from the bottom-right. The 3 given to Show Details equals what
                    // IndexForDetails returns when no detail is an Action or a Result, but here it
                    // stays 3 whatever the details hold.
                    this.actions = new List<ShapeAction>(
                      new ShapeAction[] {
                            new ShapeAction(this.Site, this, new PointF(0, 2), "Show D&ata", 0, OnActionInvoked),
                            new ShapeAction(this.Site, this, new PointF(7, 2), "Show &Details", 3, OnShowLabel)});
                }
                return this.actions;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, base.PolicyName);

            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("Add signature using Template '{0}'.", this.ApplySignatureElement.Signature.TemplateName));

            return sb.ToString();
        }

        #region Private Methods

        private void OnActionInvoked(object sender, EventArgs e)
        {
            // If Output is not an OutlookUser, the preview receives null.
            base.ShowDataPreview(this.Element.Output as OutlookUser);
        }

        private void OnShowLabel(object sender, EventArgs e)
        {
            // The element must be an ActionElement; otherwise the cast yields null and reading
            // Label throws.
            System.Windows.Forms.MessageBox
                .Show((this.Element as ActionElement).Label, "Information",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

        }

        #endregion
    }
}
