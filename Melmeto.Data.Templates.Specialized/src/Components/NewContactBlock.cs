/*
 * Defines the General-category palette item for a compound contact block. The property-name
 * overrides tell the base class which members of the ImprintType, Signature, supply telephone,
 * fax, mobile, e-mail and web page. The two Type overrides point it at NewReplyToSender and
 * NewHomePage for the e-mail and web page parts. CreateFragment binds a new copy to a part, and
 * Clone goes through the copy constructor.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NewContactBlock : ContactBlockBase, ICopy<NewContactBlock>
    {
        public NewContactBlock()
        {
        }

        public NewContactBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            
        }

        public NewContactBlock(NewContactBlock other)
            : base(other)
        {
        }

        protected override void InternalCopyFrom(object other)
        {
            // The direct cast throws InvalidCastException when other is not a NewContactBlock,
            // while a null other passes through as null.
            CopyFrom((NewContactBlock)other);
        }

        public void CopyFrom(NewContactBlock other)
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
            // "0000" is the lowest four-digit key, so within category "001" it comes before the
            // "0085" and "0095" of the sender e-mail and home page items.
            get { return "0000"; }
        }

        public override string Description
        {
            get { return "A compound field containing contact numbers and email address with labels"; }
        }

        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewContactBlock(this, part);
        }

        public override object Clone()
        {
            return new NewContactBlock(this);
        }

        protected override Type ImprintType
        {
            get { return typeof(Signature); }
        }

        protected override string TelephonePropName
        {
            get { return "Telephone"; }
        }

        protected override string FaxPropName
        {
            get { return "Fax"; }
        }

        protected override string MobilePropName
        {
            get { return "Mobile"; }
        }

        /// <summary>
        /// These names match those used by NewReplyToSender and NewHomePage, so the block and those
        /// items read the same Signature members.
        /// </summary>
        protected override string EmailPropName
        {
            get { return "EmailAddress"; }
        }

        protected override string WebPagePropName
        {
            get { return "WebPage"; }
        }

        protected override Type ReplyToSenderType
        {
            get { return typeof(NewReplyToSender); }
        }

        protected override Type HomePageType
        {
            get { return typeof(NewHomePage); }
        }
    }
}
