/*
 * Defines the Organization-category palette item for the manager's e-mail as a mailto hyperlink.
 * It uses ReplyToSenderBase, the same base as NewReplyToSender. It differs only in its palette
 * metadata, its default display name and the Signature member names it hands the base:
 * "ManagerEmail" and "ManagerDisplayName" instead of "EmailAddress" and "DisplayName".
 * CreateFragment and Clone follow the same pattern as the other items.
 */
using System;
using System.Drawing;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    [Serializable]
    public class NewReplyToManager : ReplyToSenderBase, ICopy<NewReplyToManager>
    {
        public NewReplyToManager()
        {
        }

        public NewReplyToManager(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject,part)
        {
        }

        public NewReplyToManager(NewReplyToManager other)
            : base(other)
        {
        }

        protected override void InternalCopyFrom(object other)
        {
            // `as` yields null for any other type, including a NewReplyToSender that shares the
            // same base, so CopyFrom then gets null.
            CopyFrom(other as NewReplyToManager);
        }

        public void CopyFrom(NewReplyToManager other)
        {
            base.CopyFrom(other);
        }

        public override string Category
        {
            get { return "Organization"; }
        }

        public override string CategorySort
        {
            // "004" keeps the Organization category apart from the "001" used by General.
            get { return "004"; }
        }

        public override string Sort
        {
            get { return "0046"; }
        }

        public override string Description
        {
            get { return "The Manager's E-mail from the AD including a mailto: hyperlink"; }
        }

        public override Icon Icon
        {
            // This reuses the sender e-mail item's icon, since both insert a mailto link.
            get { return Icons.ReplyToSender; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewReplyToManager(this, part);
        }

        public override object Clone()
        {
            return new NewReplyToManager(this);
        }

        protected override string TheDefaultDisplayName
        {
            get { return "Manager's E-mail (as hyperlink)"; }
        }

        protected override Type ImprintType
        {
            get { return typeof (Signature); }
        }

        protected override string EmailAddressPropName
        {
            get { return "ManagerEmail"; }
        }

        protected override string DisplayNamePropName
        {
            get { return "ManagerDisplayName"; }
        }
    }
}
