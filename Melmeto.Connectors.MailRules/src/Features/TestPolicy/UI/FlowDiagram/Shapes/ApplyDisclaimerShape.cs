/*
 * Diagram shape for a step that adds a disclaimer to the message, drawn as an 8 by 2 box. It
 * derives from FlowShape directly, yet builds the same buttons as ModifyOriginalMessageShape: a
 * message preview button and, when the element carries details, a details button. Its hover markup
 * names the policy and the disclaimer template, and for a vCard element also the name of the
 * attached file.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Text;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;

    internal class ApplyDisclaimerShape : FlowShape
    {
        /// <summary>
        /// Built on the first read of Actions and reused after that.
        /// </summary>
        private List<ShapeAction> actions;

        public ApplyDisclaimerShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        /// <summary>
        /// Null when the element has no policy implementation or the policy's configuration is not
        /// a Disclaimers.Configuration; otherwise the name of the configured template.
        /// </summary>
        private string TemplateName
        {
            get
            {
                if (this.Element.PolicyImplementation != null)
                {
                    var configuration = this.Element.PolicyImplementation.Policy.Configuration as Disclaimers.Configuration;
                    return configuration != null ? configuration.Template.Name : null;
                }
                return null;
            }
        }

        public override SizeF Size
        {
            get { return new SizeF(8F, 2F); }
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.ApplyDisclaimerShape; }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    // Both button offsets use y = 2, the height given by Size; the message button
                    // is at x = 0 and the details button at x = 7.
                    this.actions = new List<ShapeAction>(new ShapeAction[]
                                                     {
                                                         new ShapeAction(
                                                             this.Site,
                                                             this,
                                                             new PointF(0, 2),
                                                             "Show &Message",
                                                             0,
                                                             OnActionInvoked),
                                                     });

                    // Details is checked only when the list is first built, so details set on the
                    // element after the first read of Actions add no button.
                    if (Element.Details != null)
                    {
                        this.actions.Add(new ShapeAction(
                                             this.Site,
                                             this,
                                             new PointF(7, 2),
                                             "Show &Details",
                                             IndexForDetails,
                                             OnDetailInvoked,
                                             true));
                    }
                }

                return this.actions;
            }
        }

        public override string ToMiniMarkup()
        {
            var sb = new StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Action:");
            // A null TemplateName formats as an empty string, which gives Template ''.
            AddValue(sb, String.Format("Add disclaimer to message using Template '{0}'.", TemplateName));

            // Special case for vCard.
            var vCard = Element as vCardActionElement;

            if (vCard != null)
            {
                AddValue(sb, string.Format("Add vCard '{0}'", vCard.Attachment.Filename));
            }
            return sb.ToString();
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
