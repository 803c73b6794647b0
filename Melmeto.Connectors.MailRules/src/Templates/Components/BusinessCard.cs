/*
 * Defines the business card template part for mail rules. It plugs concrete sub-block types, an
 * imprint type and an email property name into BusinessCardBase. It also supplies the category,
 * sort keys, description and icon under which the part is offered for insertion.
 */
using System;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Connectors.MailRules.Properties;
using System.Drawing;
using Melmeto.Connectors.MailRules.Resources;
using System.ComponentModel;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show this object as an expandable node of its
    /// own properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class BusinessCard : BusinessCardBase, ICopy<BusinessCard>
    {
        public BusinessCard()
            : base()
        { }

        /// <summary>
        /// CreateFragment calls this constructor with itself as the insertable object and the
        /// target part.
        /// </summary>
        public BusinessCard(IInsertableObject insertableObject, PartBase part) :
            base(insertableObject, part) { }

        public BusinessCard(BusinessCard other)
            : base(other) { }

        #region ICopy<BusinessCard> Members

        /// <summary>
        /// The untyped argument is narrowed with as, so an object of another type reaches CopyFrom
        /// as null.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            this.CopyFrom(other as BusinessCard);
        }

        public void CopyFrom(BusinessCard other)
        {
            base.CopyFrom(other);
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// The sort keys are zero-padded text, so comparing them as strings keeps numeric order,
        /// for example "0001" before "0010".
        /// </summary>
        public override string CategorySort
        {
            get { return "002"; }
        }

        public override string Sort
        {
            get { return "0001"; }
        }

        public override string Description
        {
            get { return "A structured layout field containing a business card"; }
        }

        public override Icon Icon
        {
            get { return Icons.BusinessCard; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new BusinessCard(this, part);
        }

        public override object Clone()
        {
            return new BusinessCard(this);
        }

        #endregion

        /// <summary>
        /// These Type values tell the base class which concrete classes to use for the imprint and
        /// for each sub-block.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        protected override Type ReplyToSenderType
        {
            get { return typeof(NewReplyToSender); }
        }

        protected override Type PersonalBlockType
        {
            get { return typeof(PersonalBlock); }
        }

        protected override Type AddressBlockType
        {
            get { return typeof(NewAddressBlock); }
        }

        protected override Type ContactBlockType
        {
            get { return typeof(NewContactBlock); }
        }

        protected override string EmailPropName
        {
            // The name is given as a string, so the compiler does not check it against any
            // property.
            get { return "EmailAddress"; }
        }
    }
}
