/*
 * Builds the callout for a subject-replacement step. After the policy name it quotes the old and
 * new subjects, read from the element cast to ReplaceSubjectElement.
 */
using System;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal class ModifySubjectShape : ModifyOriginalMessageShape
    {
        private ReplaceSubjectElement ReplaceSubjectElement
        {
            get { return Element as ReplaceSubjectElement; }
        }

        public ModifySubjectShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        #region Overrides of ModifyOriginalMessageShape

        /// <summary>
        /// Only the icon and the callout differ from the base shape.
        /// </summary>
        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Icons.ModifySubjectShape;
            }
        }

        public override string ToMiniMarkup()
        {
            StringBuilder markup = new StringBuilder();

            AddCaption(markup, "Processing Policy:");

            AddValue(markup, PolicyName);

            AddCaption(markup, "Action:");

            // Both subjects are inserted as they are, inside single quotes. No comparison is made,
            // so the sentence appears whatever their values.
            AddValue(markup, string.Format(
                "Subject '{0}' will be replaced with '{1}'.",
                    ReplaceSubjectElement.OldSubject,
                    ReplaceSubjectElement.NewSubject));

            return markup.ToString();
        }

        #endregion

    }
}
