/*
 * Abstract base for shapes of steps that change the original message, such as AbortDeliveryShape
 * and AddRecipientShape. It fixes the size at 8 by 2 and builds a cached button list: a message
 * preview and, when the element has details, a details button. It also gives subclasses AddList,
 * which writes a labelled recipient line into their hover markup.
 */
namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System.Drawing;
    using System.Collections.Generic;
    using System.Text;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Messaging;

    internal abstract class ModifyOriginalMessageShape : FlowShape
    {
        /// <summary>
        /// Built on the first read of Actions; Details is not checked again after that.
        /// </summary>
        private List<ShapeAction> actions;

        public ModifyOriginalMessageShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override SizeF Size
        {
            get { return new SizeF(8.0F, 2.0F); }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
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

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            ShowMessagePreview("Message view");
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            ShowDetails("Action details");
        }

        /// <summary>
        /// Joins the users as quoted text separated by "; ", puts the label once in front, ends the
        /// line with a newline, and passes it to AddValue. For users A and B with the label "To:
        /// ", the value is To:  'A'; 'B' followed by a newline. An empty list writes nothing, not
        /// even the label, and a null list throws when foreach enumerates it.
        /// </summary>
        protected void AddList(StringBuilder sb, string label, IEnumerable<MailUser> list)
        {
            var first = true;
            var comma = false;
            var sb2 = new StringBuilder();

            foreach (var user in list)
            {
                // The label goes in front of the first user only, so it is never written for an
                // empty list.
                if (first)
                {
                    sb2.Append(label);
                    first = false;
                }

                if (comma)
                {
                    sb2.Append("; ");
                }

                // AppendFormat uses each user's ToString, wrapped in single quotes.
                sb2.AppendFormat("'{0}'", user);
                comma = true;
            }

            // Length is zero only when the list had no users.
            if (sb2.Length > 0)
            {
                sb2.AppendLine();
                AddValue(sb, sb2.ToString());
            }
        }
    }
}
