/*
 * Defines a template component that writes the "OriginalMessage" property from the "MessageBody"
 * source into output. It carries both the OutlookEnterprise and MessagingInterface product flags.
 * It follows the same three steps as the separator components. PreRenderFinal registers the
 * property with the imprint, RenderFinal fetches a writer for the same name and source and copies
 * it into HTML, RTF or plain-text output, and Compile emits code writing the property. It keeps no
 * extra settings, so copying and cloning defer to MessagePart.
 */
using System;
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
    [InsertableComponent("OriginalMessage", "Melmeto.Connectors.MailRules.Templates.Components.OriginalMessage")]
    [SupportedProducts(SupportedProductFlags.OutlookEnterprise | SupportedProductFlags.MessagingInterface)]
    public class OriginalMessage : MessagePart, ICopy<OriginalMessage>
    {
        /// <summary>
        /// Used as the info name, its UserProperty and the compiled property name; all three must
        /// stay equal for registration, writer lookup and generated code to agree.
        /// </summary>
        private const string PropertyName = "OriginalMessage";

        private const string SourceName = "MessageBody";

        /// <summary>
        /// This is a readonly instance field filled from a resource at construction, and is
        /// returned by the DisplayName getter.
        /// </summary>
        private readonly string DefaultDisplayName = Localize.OriginalMessage_DefaultDisplayName_Original_Message;

        public OriginalMessage()
        {
            DisplayName = DefaultDisplayName;
        }

        public OriginalMessage(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Unlike the separator components, this class has no IInsertableObject constructor, and
        /// the copy constructor leaves DisplayName to the overridden getter.
        /// </summary>
        public OriginalMessage(OriginalMessage other)
            : base(other)
        {
        }

        /// <summary>
        /// The key string here matches the Localize member behind DefaultDisplayName, and the two
        /// are tied only by this text.
        /// </summary>
        [LocalizedDefaultValue(typeof(OriginalMessage), "OriginalMessage_DefaultDisplayName_Original_Message")]
        [System.ComponentModel.Browsable(false)]
        public override string DisplayName
        {
            get { return DefaultDisplayName; }
        }

        public override string Description
        {
            get
            {
                return
                    Localize.OriginalMessage_Description_Content_of_the_original_message;
            }
        }

        public override Icon Icon
        {
            get { return Icons.OriginalText; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new OriginalMessage(part);
        }

        public override object Clone()
        {
            return new OriginalMessage(this);
        }

        /// <summary>
        /// This registers the same name and source that RenderFinal later rebuilds to request its
        /// writer, so the two methods must change together.
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            var propInfo = new AdFieldPropertyInfo(PropertyName)
                               {
                                   UserProperty = PropertyName,
                                   UserPropertySource = SourceName
                               };
           
            imprint.UsedProperties.Add(propInfo);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // In design mode rendering is left to MessagePart and no writer is requested from the
            // imprint.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                base.RenderFinal(writer, imprint);
                return;
            }

            // A null writer from the imprint makes every branch below false, so nothing is
            // written.
            var formatWriter =
                imprint.GetFormatWriter(new AdFieldPropertyInfo(PropertyName)
                    {
                        UserProperty = PropertyName,
                        UserPropertySource = SourceName
                    });

            // Writers are checked as HTML, then RTF, then plain text, and the first match writes
            // and returns. A writer of any other type produces no output.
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
        /// Compiled templates write the imprint's OriginalMessage here: output.Write(this.OriginalMessage).
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            compiler.Comment("Output the original message body here");
            // The call targets the variable named by compiler.OutputName, and its single argument
            // is this.OriginalMessage, so the generated class must expose that property.
            System.CodeDom.CodeMethodInvokeExpression statement = new System.CodeDom.CodeMethodInvokeExpression(
                new System.CodeDom.CodeVariableReferenceExpression(compiler.OutputName), "Write");
            statement.Parameters.Add(
                new System.CodeDom.CodePropertyReferenceExpression(new System.CodeDom.CodeThisReferenceExpression(), PropertyName));
            compiler.Statements.Add(statement);
        }

        #region ICopy<OriginalMessage> Members

        protected override void InternalCopyFrom(object other)
        {
            // The as-cast yields null for any other type, and that null is handed to
            // base.CopyFrom.
            CopyFrom(other as OriginalMessage);
        }

        public void CopyFrom(OriginalMessage other)
        {
            base.CopyFrom(other);
        }

        #endregion
    }
}
