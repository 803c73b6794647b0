/*
 * Supplies a palette item for a custom AD field of the message sender, listed under "Other AD
 * Fields". CreateFragment turns the palette instance into a fragment bound to a part through the
 * (insertableObject, part) constructor. Clone and CopyFrom duplicate it through the copy
 * constructor and the base copy. FromRef hands the base class the CodeDom expression that names
 * the sender, so this class supplies only metadata and that one expression.
 */
using System;
using System.CodeDom;
using System.Drawing;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    [Serializable]
    public class NewADField : ADFieldBase, ICopy<NewADField>
    {
        public NewADField()
        {
        }

        public NewADField(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject,part)
        {
        }

        public NewADField(NewADField other)
            : base(other)
        {
        }

        public void CopyFrom(NewADField other)
        {
            base.CopyFrom(other);
        }

        protected override void InternalCopyFrom(object other)
        {
            // `as` yields null when other is any other type, so CopyFrom then receives null rather
            // than an exception being thrown here.
            CopyFrom(other as NewADField);
        }

        public override string Category
        {
            get { return "Other AD Fields"; }
        }

        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            // Each placement gets its own new instance built from this palette item and the part,
            // not the palette item itself.
            return new NewADField(this,part);
        }

        public override object Clone()
        {
            return new NewADField(this);
        }

        protected override string TheDefaultDisplayName
        {
            get { return "Sender AD Field"; }
        }
        protected override CodePropertyReferenceExpression FromRef
        {
            get
            {
                // The expression is built innermost first: this, then .Envelope, then .Message,
                // then .From, so the generated code reads this.Envelope.Message.From.
                return new CodePropertyReferenceExpression(
                    new CodePropertyReferenceExpression(
                        new CodePropertyReferenceExpression(
                            new CodeThisReferenceExpression(), "Envelope"), "Message"),
                    "From");
            }
        }
    }
}
