/*
 * Builds the callout for a sender-change step and describes only what actually differs. It writes
 * a sender sentence when the old and new sender are unequal, and a reply-to sentence when the
 * reply-to address is replaced or newly set. When both sentences are written, a line break
 * separates them.
 */
using System;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class ModifySenderShape : ModifyOriginalMessageShape
    {
        #region Helper Properties

        private ModifySenderElement ModifySenderElement
        {
            get { return Element as ModifySenderElement; }
        }

        #endregion

        public ModifySenderShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        #region Overrides of ModifyOriginalMessageShape

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Icons.ModifySenderShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            // Add Rule Name to diagram callout
            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);

            AddCaption(markup, "Action:");

            // Records whether the sender sentence was written, so the reply-to branches know to
            // insert a separating line break.
            bool hasSenderChanged = false;

            // If neither the sender nor the reply-to changes, the callout ends after the Action
            // caption.
            if (!ModifySenderElement.OldSender.Equals(ModifySenderElement.NewSender))
            {
                AddValue(markup, string.Format(
                "Sender '{0}' will be replaced with '{1}'.",
                    ModifySenderElement.OldSender,
                    ModifySenderElement.NewSender));

                hasSenderChanged = true;
            }

            // An existing reply-to that differs from the new one is reported as replaced. When
            // there is no old reply-to but there is a new one, the address is reported as set. If
            // both are null, or the old one equals the new one, no reply-to text is added.
            if (ModifySenderElement.OldReplyTo != null)
            {
                if (!ModifySenderElement.OldReplyTo.Equals(ModifySenderElement.NewReplyTo))
                {
                    if (hasSenderChanged)
                    {
                        AddValue(markup, Environment.NewLine);
                    }

                    AddValue(markup, string.Format(
                         "Reply-to address '{0}' will be replaced with '{1}'.",
                         ModifySenderElement.OldReplyTo,
                         ModifySenderElement.NewReplyTo));
                }
            }
            else if (ModifySenderElement.NewReplyTo != null)
            {
                if (hasSenderChanged)
                {
                    AddValue(markup, Environment.NewLine);
                }

                AddValue(markup, string.Format(
                     "Reply-to address will be set to '{0}'.",
                     ModifySenderElement.NewReplyTo));
            }

            return markup.ToString();
        }

        #endregion

    }
}
