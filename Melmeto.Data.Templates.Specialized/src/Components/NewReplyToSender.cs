/*
 * Defines the General-category palette item that shows the sender's e-mail as a mailto hyperlink.
 * The two name overrides make the base read "EmailAddress" and "DisplayName" from Signature.
 * NewReplyToManager reuses the same base with manager members instead. NewContactBlock names this
 * type as its ReplyToSenderType.
 */
using System;
using System.Drawing;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    [Serializable]
    public class NewReplyToSender : ReplyToSenderBase , ICopy<NewReplyToSender >
    {
        public NewReplyToSender()
        {
        }

        public NewReplyToSender(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject,part)
        {
        }

        public NewReplyToSender(NewReplyToSender other)
            : base(other)
        {
        }

        protected override void InternalCopyFrom(object other)
        {
            // `as` turns a wrong type into null, so CopyFrom gets null and no exception comes from
            // here.
            CopyFrom(other as NewReplyToSender);
        }

        public void CopyFrom(NewReplyToSender other)
        {
            base.CopyFrom(other);
        }

        public override string Category
        {
            get { return "General"; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Sort
        {
            // "0085" sits between the contact block's "0000" and the home page's "0095" within
            // category "001".
            get { return "0085"; }
        }

        public override string Description
        {
            get { return "The E-mail from the AD including a mailto: hyperlink"; }
        }

        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            // This returns a new instance bound to the part rather than this palette instance, so
            // each placement has its own object.
            return new NewReplyToSender(this, part);
        }

        public override object Clone()
        {
            return new NewReplyToSender(this);
        }

        protected override string TheDefaultDisplayName
        {
            get { return "E-mail (as hyperlink)"; }
        }

        protected override Type ImprintType
        {
            get { return typeof(Signature); }
        }

        protected override string EmailAddressPropName
        {
            get { return "EmailAddress"; }
        }

        protected override string DisplayNamePropName
        {
            get { return "DisplayName"; }
        }
    }
}
