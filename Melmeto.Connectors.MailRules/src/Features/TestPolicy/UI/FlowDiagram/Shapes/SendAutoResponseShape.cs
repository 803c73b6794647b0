/*
 * Draws an auto-response step, a message-generating shape whose callout names the policy and the
 * template used. Its right-hand connection point is anchored just inside the right edge.
 */
using System;
using System.Drawing;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class SendAutoResponseShape : GenerateMessageShape
    {
        #region Public Properties
        /// <summary>
        /// Because of the as cast, this is null when the element is of another type.
        /// </summary>
        private SendAutoResponseElement SendAutoResponseElement
        {
            get { return Element as SendAutoResponseElement; }
        }

        public override Anchor RightAnchor
        {
            get
            {
                // The anchor is computed anew on every read and is not cached. For a width of 8
                // and a height of 2 it is (7.9, 1).
                SizeF size = Size;

                return new Anchor(new System.Drawing.PointF(size.Width - 0.1f, Size.Height / 2));
            }

        }

        #endregion


        public SendAutoResponseShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        #region Overrides of GenerateMessageShape

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Icons.SendAutoResponseShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            // Add Rule Name to diagram callout
            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);

            AddCaption(markup, "Action:");

            // The template name is inserted inside single quotes exactly as the element reports
            // it.
            AddValue(markup, string.Format(
                "An Auto Response will be created using Template '{0}'.",
                SendAutoResponseElement.TemplateName));

            return markup.ToString();
        }

        #endregion

    }
}
