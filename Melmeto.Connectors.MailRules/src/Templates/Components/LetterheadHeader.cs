/*
 * Defines the letterhead header template part for mail rules. It mirrors the footer:
 * LetterheadHeaderBase gets the same imprint, reply-to and block types, and the part is offered
 * with the same category, sort keys and icon. Only the description differs.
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
    [Serializable]
    public class LetterheadHeader : LetterheadHeaderBase, ICopy<LetterheadHeader>
    {
        public LetterheadHeader()
            : base() { }

        /// <summary>
        /// Reached through CreateFragment, which passes this instance as the insertable object.
        /// </summary>
        public LetterheadHeader(IInsertableObject insertableObject, PartBase part) :
            base(insertableObject, part) { }

        public LetterheadHeader(LetterheadHeader other) : base(other) { }

        #region ICopy<LetterheadHeader> Members

        /// <summary>
        /// Because of the as cast, copying from any other type hands null to CopyFrom.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            this.CopyFrom(other as LetterheadHeader);
        }

        public void CopyFrom(LetterheadHeader other)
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
        /// Zero-padded sort strings keep text order equal to number order, so "002" sorts before
        /// "010".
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
            get { return "A Letterhead Header object";}
        }

        public override Icon Icon
        {
            get
            {

                return Icons.SignatureBlock;
            }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LetterheadHeader(this, part);
        }

        public override object Clone()
        {
            return new LetterheadHeader(this);
        }

        #endregion

        /// <summary>
        /// Each Type property tells the base class which concrete class to use for that piece of
        /// the header.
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
    }
}
