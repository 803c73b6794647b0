/*
 * Defines the letterhead footer template part for mail rules. It plugs the imprint, reply-to,
 * personal, address and contact block types into LetterheadFooterBase. It also gives the category,
 * sort keys, description and icon used when the part is offered for insertion.
 */
using System;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Connectors.MailRules.Properties;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    /// <summary>
    /// Marked for runtime serialization; unlike BusinessCard, it declares no TypeConverter.
    /// </summary>
    [Serializable]
    public class LetterheadFooter : LetterheadFooterBase, ICopy<LetterheadFooter>
    {
        public LetterheadFooter()
            : base() { }

        /// <summary>
        /// CreateFragment uses this constructor, passing this object and the target part.
        /// </summary>
        public LetterheadFooter(IInsertableObject insertableObject, PartBase part) :
            base(insertableObject, part) { }

        public LetterheadFooter(LetterheadFooter other) : base(other) { }

        #region ICopy<LetterheadFooter> Members

        /// <summary>
        /// An argument that is not a LetterheadFooter becomes null through the as cast before
        /// CopyFrom sees it.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            this.CopyFrom(other as LetterheadFooter);
        }

        public void CopyFrom(LetterheadFooter other)
        {
            base.CopyFrom(other);
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            get { return "Message Sender.General"; }
        }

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
            get { return "A Letterhead Footer object"; }
        }

        /// <summary>
        /// This is the same icon as LetterheadHeader; of the insertion properties, only Description
        /// differs between the two parts.
        /// </summary>
        public override Icon Icon
        {
            get
            {

                return Icons.SignatureBlock;
            }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LetterheadFooter(this, part);
        }

        public override object Clone()
        {
            return new LetterheadFooter(this);
        }

        #endregion

        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        protected override Type ReplyToSenderType
        {
            get { return typeof(NewReplyToSender); }
        }


        /// <summary>
        /// The personal, address and contact block types are the same three that BusinessCard
        /// supplies.
        /// </summary>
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
    }
}
