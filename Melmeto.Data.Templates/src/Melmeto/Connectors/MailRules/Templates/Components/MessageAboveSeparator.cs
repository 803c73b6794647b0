/*
 * Defines a template component that writes the imprint's "MessageAboveSeparator" value, taken from
 * the "MessageBody" source, into output. It takes part in three steps. PreRenderFinal registers
 * that property with the imprint. RenderFinal asks the imprint for a format writer for the same
 * name and source and copies it into HTML, RTF or plain-text output. Compile emits code that
 * writes a property of that name. The name and source must match across all three steps for
 * registration, lookup and compiled code to agree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    [Serializable]
    [InsertableComponent("MessageAboveSeparator", "Melmeto.Connectors.MailRules.Templates.Components.MessageAboveSeparator")]
    [SupportedProducts(SupportedProductFlags.OutlookEnterprise)]
    public class MessageAboveSeparator : MessagePart, ICopy<MessageAboveSeparator>
    {
        /// <summary>
        /// Serves as the AdFieldPropertyInfo name, as its UserProperty, and as the property name
        /// referenced in compiled code, so renaming it changes all three together.
        /// </summary>
        private const string UserPropertyName = "MessageAboveSeparator";
        
        /// <summary>
        /// This is the UserPropertySource paired with the name in both PreRenderFinal and
        /// RenderFinal.
        /// </summary>
        private const string SourceName = "MessageBody";

        /// <summary>
        /// This is a readonly instance field rather than a const because its value comes from a
        /// resource lookup. The LocalizedDefaultValue attribute on DisplayName refers to the same
        /// resource by its key string, so the two are linked only by that text.
        /// </summary>
        private readonly string DefaultDisplayName = Localize.MessageAboveSeparator_DefaultDisplayName_Original_Message_Above_Reply_Separator;

        public MessageAboveSeparator()
        {
            DisplayName = DefaultDisplayName;
        }

        public MessageAboveSeparator(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        public MessageAboveSeparator(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// The copy constructor does not assign DisplayName, because the getter returns
        /// DefaultDisplayName regardless of what was stored.
        /// </summary>
        public MessageAboveSeparator(MessageAboveSeparator other)
            : base(other)
        {
        }

        [LocalizedDefaultValue(typeof(MessageAboveSeparator), "MessageAboveSeparator_DefaultDisplayName_Original_Message_Above_Reply_Separator")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return DefaultDisplayName; }
        }

        public override string Description
        {
            get
            {
                return
                    Localize.MessageAboveSeparator_Description_Content_of_the_original_message_above_reply_separator;
            }
        }

        public override Icon Icon
        {
            get { return Icons.AboveSeparator; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new MessageAboveSeparator(part);
        }

        public override object Clone()
        {
            return new MessageAboveSeparator(this);
        }

        /// <summary>
        /// Adds the property to imprint.UsedProperties. RenderFinal later builds an equal
        /// AdFieldPropertyInfo to request its writer, so a change to the name or source here must
        /// be made there as well.
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            var propInfo = new AdFieldPropertyInfo(UserPropertyName)
                               {
                                   UserProperty = UserPropertyName,
                                   UserPropertySource = SourceName
                               };
           
            imprint.UsedProperties.Add(propInfo);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // Design mode hands rendering to MessagePart and returns before any writer is
            // requested, so message content is only written in other modes.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                base.RenderFinal(writer, imprint);
                return;
            }

            // This is a new info object with the same values that PreRenderFinal registered. If
            // the imprint returns null, every branch below is skipped and nothing is written.
            var formatWriter =
                imprint.GetFormatWriter(new AdFieldPropertyInfo(UserPropertyName)
                    {
                        UserProperty = UserPropertyName,
                        UserPropertySource = SourceName
                    });

            // The writer is tried as HTML, then RTF, then plain text, and the first matching type
            // writes and returns. A writer of any other type gets no output at all.
            var htmlWriter = writer as HtmlTextWriter;

            if (htmlWriter != null && formatWriter != null)
            {
                htmlWriter.Write(formatWriter);
                return;
            }

            var rtfWriter = writer as RtfTextWriter;

            if (rtfWriter != null && formatWriter != null)
            {
                rtfWriter.Write(formatWriter);
                return;
            }

            var plainWriter = writer as PlainTextWriter;

            if (plainWriter != null && formatWriter != null)
            {
                plainWriter.Write(formatWriter);
            }
        }

        /// <summary>
        /// Compiled templates write the imprint's MessageAboveSeparator here: output.Write(this.MessageAboveSeparator).
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            compiler.Comment("Output the original message above the reply here");
            // Builds the CodeDOM call compiler.OutputName.Write(...), which is appended to
            // compiler.Statements after the comment so the two appear together in generated code.
            System.CodeDom.CodeMethodInvokeExpression statement = new System.CodeDom.CodeMethodInvokeExpression(
                new System.CodeDom.CodeVariableReferenceExpression(compiler.OutputName), "Write");
            // The argument is a property reference on this, so the generated code only compiles if
            // the generated type has a member named by UserPropertyName.
            statement.Parameters.Add(
                new System.CodeDom.CodePropertyReferenceExpression(new System.CodeDom.CodeThisReferenceExpression(), UserPropertyName));
            compiler.Statements.Add(statement);
        }

        #region ICopy<MessageAboveSeparator> Members

        protected override void InternalCopyFrom(object other)
        {
            // The as-cast turns a mismatched type into null, which is then passed to
            // base.CopyFrom.
            CopyFrom(other as MessageAboveSeparator);
        }

        public void CopyFrom(MessageAboveSeparator other)
        {
            base.CopyFrom(other);
        }

        #endregion
    }
}
