/*
 * Abstract base shared by OriginalMessage, MessageAboveSeparator and MessageBelowSeparator. It
 * fixes the palette category and sort key, turns off character styling, and answers the smart tag
 * members with false or a thrown exception. Its four constructors and its copy path add no state
 * of their own and forward straight to InsertableComponent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    /// <summary>
    /// Common base for original-message parts: fixed category, no character styling and no smart
    /// tag editing.
    /// </summary>
    [Serializable]
    public abstract class MessagePart : InsertableComponent, IFragmentEditor, ICopy<MessagePart>
    {
        public MessagePart()
        {
        }

        public MessagePart(PartBase part)
            : base(part)
        {
        }

        public MessagePart(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// Copies only what the base copies; a subclass with its own state, such as
        /// MessageBelowSeparator with IncludeReplySeparator, copies that itself.
        /// </summary>
        public MessagePart(MessagePart other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return Localize.MessagePart_Category_Message; }
        }

        public override string CategorySort
        {
            get { return "000"; }
        }

        /// <summary>
        /// Hidden from the property grid and IntelliSense, since IsStyleable is false.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override FragmentStyle CharacterStyle
        {
            // Both accessors pass straight to the base, so the override changes the attributes and
            // not the behavior.
            get { return base.CharacterStyle; }
            set { base.CharacterStyle = value; }
        }

        /// <summary>
        /// A constant false, so XmlIgnore keeps it out of the serialized XML.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsStyleable
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasSmartTag
        {
            // Every MessagePart returns false here, whatever its state.
            get { return false; }
        }

        /// <summary>
        /// False, so callers should not open a smart tag; both ShowSmartTag overloads throw
        /// NotSupportedException.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        /// <summary>
        /// Neither overload reads its arguments; top and left never take effect.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            throw new NotSupportedException();
        }

        public DialogResult ShowSmartTag()
        {
            throw new NotSupportedException();
        }

        #region ICopy<MessagePart> Members
        
        /// <summary>
        /// The as-cast passes null for any non-MessagePart.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as MessagePart);
        }

        /// <summary>
        /// Adds nothing beyond the base copy, so a null from InternalCopyFrom reaches base.CopyFrom
        /// unchanged; subclass CopyFrom methods call this before copying their own fields.
        /// </summary>
        public void CopyFrom(MessagePart other)
        {
            base.CopyFrom(other);
        }

        #endregion
    }
}
