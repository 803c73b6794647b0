/*
 * Builds the callout for a recipient-replacement step. After the policy name it lists the original
 * To, CC and BCC recipients, then the replacement lists, and optionally a note that read receipts
 * are suppressed. All values are read through a helper that casts the pipeline element to
 * ModifyRecipientElement.
 */
using System;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    class ModifyRecipientShape : ModifyOriginalMessageShape
    {
        #region Helper Properties

        private ModifyRecipientElement ModifyRecipientElement
        {
            get { return Element as ModifyRecipientElement; }
        }

        #endregion

        public ModifyRecipientShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell, element)
        {
        }

        #region Overrides of ModifyOriginalMessageShape
        // Backgroundshape
        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Icons.ModifyRecipientsShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();


            // Add Rule Name to diagram callout
            AddCaption(markup, "Processing Policy:");
            AddValue(markup, PolicyName);

            AddCaption(markup, "Action:");
                        
            // The {0}{0} appends two line breaks, which leaves a blank line between the heading
            // and the lists.
            AddValue(markup, string.Format(
                            "Recipients:{0}{0}",
                            Environment.NewLine));
            // The labels are padded with spaces so the addresses line up across the three fields.
            AddList(markup, "To:  ", ModifyRecipientElement.OldTo);
            AddList(markup, "CC:  ", ModifyRecipientElement.OldCc);
            AddList(markup, "BCC: ", ModifyRecipientElement.OldBcc);

            // An empty value separates the old recipient block from the new one.
            AddValue(markup, string.Empty);

            AddValue(markup, string.Format(
                "Will be replaced with:{0}{0}",
                Environment.NewLine));

            AddList(markup, "To:  ", ModifyRecipientElement.NewTo);
            AddList(markup, "CC:  ", ModifyRecipientElement.NewCc);
            AddList(markup, "BCC: ", ModifyRecipientElement.NewBcc);

            // The note is added only when the element sets SuppressReadReceipts, and it has a line
            // break on each side.
            if (ModifyRecipientElement.SuppressReadReceipts)
            {
                AddValue(markup, string.Format(
                                "{0}Read receipts will be suppressed from these recipients{0}",
                                Environment.NewLine));
            }
            
            return markup.ToString();
        }

        #endregion

    }
}
