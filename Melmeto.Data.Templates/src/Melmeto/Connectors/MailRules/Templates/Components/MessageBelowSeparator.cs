/*
 * Defines a template component that writes a value from the "MessageBody" source into output,
 * choosing between two properties with IncludeReplySeparator. When the flag is true the property
 * is "MessageBelowSeparatorWithReply", and when false it is "MessageBelowSeparator". The same
 * choice is repeated in three places. PreRenderFinal registers the property with the imprint,
 * RenderFinal fetches a writer for it and copies it into HTML, RTF or plain-text output, and
 * Compile emits code writing that property. The flag starts as true in every constructor that
 * builds a fresh component and is carried over by the copy constructor and CopyFrom.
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
    [InsertableComponent("MessageBelowSeparator", "Melmeto.Connectors.MailRules.Templates.Components.MessageBelowSeparator")]
    [SupportedProducts(SupportedProductFlags.OutlookEnterprise)]
    public class MessageBelowSeparator : MessagePart, ICopy<MessageBelowSeparator>
    {
        /// <summary>
        /// This is always the AdFieldPropertyInfo constructor argument, even when UserProperty is
        /// set to the WithReply name. It is used as the user property only when
        /// IncludeReplySeparator is false.
        /// </summary>
        private const string UserPropertyName = "MessageBelowSeparator";

        /// <summary>
        /// This is selected as UserProperty and as the compiled property name whenever
        /// IncludeReplySeparator is true.
        /// </summary>
        private const string WithReplyUserPropertyName = "MessageBelowSeparatorWithReply";
        
        private const string SourceName = "MessageBody";

        /// <summary>
        /// A bool field starts out false, so each non-copy constructor sets the property to true to
        /// match the DefaultValue(true) attribute.
        /// </summary>
        private bool _includeReplySeparator;

        /// <summary>
        /// DefaultValue(true) only tells the component model which value counts as unchanged; the
        /// actual starting value comes from the constructor assignments.
        /// </summary>
        [LocalizedDescription(typeof(MessageBelowSeparator), "MessageBelowSeparator_IncludeReplySeparator_Description")]
        [LocalizedCategory(typeof(MessageBelowSeparator), "MessageBelowSeparator_IncludeReplySeparator_Category")]
        [LocalizedDisplayName(typeof(MessageBelowSeparator), "MessageBelowSeparator_IncludeReplySeparator_DisplayName")]
        [DefaultValue(true)]
        public bool IncludeReplySeparator
        {
            get { return _includeReplySeparator; }
            set { _includeReplySeparator = value; }
        }

        /// <summary>
        /// This readonly instance field holds a resource string. Its key is repeated as text in the
        /// LocalizedDefaultValue attribute on DisplayName.
        /// </summary>
        private readonly string DefaultDisplayName = Localize.MessageBelowSeparator_DefaultDisplayName_Original_Message_Below_Reply;

        public MessageBelowSeparator()
        {
            DisplayName = DefaultDisplayName;
            // Without this line the flag would stay false, and the plain "MessageBelowSeparator"
            // property would be chosen instead of the WithReply one.
            IncludeReplySeparator = true;
        }

        public MessageBelowSeparator(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
            IncludeReplySeparator = true;
        }

        public MessageBelowSeparator(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
            IncludeReplySeparator = true;
        }

        /// <summary>
        /// Copies the flag explicitly here, alongside the base state copied by the base
        /// constructor.
        /// </summary>
        public MessageBelowSeparator(MessageBelowSeparator other)
            : base(other)
        {
            // This line reads other.IncludeReplySeparator directly, so other must be non-null
            // here, unlike CopyFrom, which checks for null.
            IncludeReplySeparator = other.IncludeReplySeparator;
        }

        [LocalizedDefaultValue(typeof(MessageBelowSeparator), "MessageBelowSeparator_DefaultDisplayName_Original_Message_Below_Reply")]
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
                    Localize.MessageBelowSeparator_Description_Content_of_the_original_message_below_reply;
            }
        }


        public override Icon Icon
        {
            get { return Icons.BelowSeparator; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new MessageBelowSeparator(part);
        }

        public override object Clone()
        {
            return new MessageBelowSeparator(this);
        }

        public override void PreRenderFinal(RenderedImprint imprint)
        {
            // For example, with the flag true the info is named "MessageBelowSeparator" but has
            // UserProperty "MessageBelowSeparatorWithReply"; with the flag false both are
            // "MessageBelowSeparator".
            var propInfo = new AdFieldPropertyInfo(UserPropertyName)
                               {
                                   UserProperty = IncludeReplySeparator ? WithReplyUserPropertyName : UserPropertyName,
                                   UserPropertySource = SourceName
                               };
          
            imprint.UsedProperties.Add(propInfo);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // Design mode defers to MessagePart rendering and never asks the imprint for a writer.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                base.RenderFinal(writer, imprint);
                return;
            }

            // This repeats the ternary from PreRenderFinal. If the flag changed between the two
            // calls, the writer requested here would be for a different property than the one
            // registered, and a null result means nothing is written.
            var formatWriter =
                imprint.GetFormatWriter(new AdFieldPropertyInfo(UserPropertyName)
                    {
                        UserProperty = IncludeReplySeparator ? WithReplyUserPropertyName : UserPropertyName,
                        UserPropertySource = SourceName
                    });

            // The output type is tried as HTML, then RTF, then plain text, and the first match
            // writes and returns. Any other writer type receives nothing.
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
        /// Compiled templates write the imprint's MessageBelowSeparatorWithReply here, or
        /// MessageBelowSeparator when the reply separator is left out.
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            // The flag is read while compiling, so the generated code is fixed to one property
            // name, and changing the flag afterwards only affects compiled output once Compile
            // runs again.
            compiler.Comment(IncludeReplySeparator
                ? "Output the original message below the reply, including the separator here"
                : "Output the original message below the reply here");
            // This emits compiler.OutputName.Write(this.<property>), with the property name chosen
            // by the same flag test as the comment above.
            System.CodeDom.CodeMethodInvokeExpression statement = new System.CodeDom.CodeMethodInvokeExpression(
                new System.CodeDom.CodeVariableReferenceExpression(compiler.OutputName), "Write");
            statement.Parameters.Add(
                new System.CodeDom.CodePropertyReferenceExpression(new System.CodeDom.CodeThisReferenceExpression(),
                    IncludeReplySeparator ? WithReplyUserPropertyName : UserPropertyName));
            compiler.Statements.Add(statement);
        }

        #region ICopy<MessageBelowSeparator> Members
        
        /// <summary>
        /// The as-cast passes null for any other type, and CopyFrom then leaves the flag untouched.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as MessageBelowSeparator);
        }

        /// <summary>
        /// Copies base state and IncludeReplySeparator.
        /// </summary>
        public void CopyFrom(MessageBelowSeparator other)
        {
            // base.CopyFrom runs first whatever the argument is. The flag is taken only from a
            // non-null other, so a null argument keeps the current IncludeReplySeparator value.
            base.CopyFrom(other);
            if (other != null)
                IncludeReplySeparator = other.IncludeReplySeparator;
        }

        #endregion
    }
}
