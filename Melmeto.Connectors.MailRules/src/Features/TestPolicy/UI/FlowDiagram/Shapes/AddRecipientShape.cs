/*
 * Diagram shape for a step that adds recipients to the message. It inherits the buttons and size
 * of ModifyOriginalMessageShape and supplies only an icon and markup. The markup names the policy,
 * then lists the added To, CC and BCC users through the inherited AddList, and adds one more
 * sentence when read receipts are suppressed.
 */
using System;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    using System.Drawing;
    using Melmeto.Common.UI.Diagram;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;

    internal class AddRecipientShape : ModifyOriginalMessageShape
    {
        /// <summary>
        /// Null when Element is not an AddRecipientElement, but ToMiniMarkup reads its lists and
        /// flag directly, so Element must be an AddRecipientElement.
        /// </summary>
        private AddRecipientElement AddRecipientElement
        {
            get { return Element as AddRecipientElement; }
        }

        public AddRecipientShape(Diagram site, Cell cell, PipelineElement element) :
            base(site, cell, element)
        {
        }

        public override Image BackgroungImage
        {
            get { return Resources.Icons.AddRecipientsShape; }
        }

        public override string ToMiniMarkup()
        {
            var sb = new System.Text.StringBuilder();

            AddCaption(sb, "Processing Policy:");
            AddValue(sb, PolicyName);
            AddCaption(sb, "Action:");
            AddValue(sb, string.Format("The following recipient(s) will be added to the message.{0}", Environment.NewLine));
            
            // A list line is written only if that list has users, so a step that adds only CC
            // recipients shows just the 'CC:  ' line.
            AddList(sb, "To:  ", AddRecipientElement.DeltaTo);
            AddList(sb, "CC:  ", AddRecipientElement.DeltaCc);
            AddList(sb, "BCC: ", AddRecipientElement.DeltaBcc);

            if (AddRecipientElement.SuppressReadReceipts)
            {
                AddValue(sb,
                    string.Format(
                        "{0}Read receipts will be suppressed from these recipients.{0}",
                        Environment.NewLine));
            }

            return sb.ToString();
        }
    }
}
