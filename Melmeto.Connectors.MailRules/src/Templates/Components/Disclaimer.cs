/*
 * Defines the disclaimer template part for mail rules. DisclaimerBase is given the imprint and
 * reply-to types, plus the names of the company, display name, manager, recipients and sender
 * values it uses. The class also states how the part is grouped, sorted, described and shown when
 * offered for insertion.
 */
using System;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Connectors.MailRules.Properties;
using System.Drawing;
using System.ComponentModel;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    [Serializable]
    public class Disclaimer : DisclaimerBase, ICopy<Disclaimer>
    {
        public Disclaimer()
            : base()
        { }

        public Disclaimer(IInsertableObject insertableObject, PartBase part) :
            base(insertableObject, part) { }

        public Disclaimer(Disclaimer other) : base(other) { }

        #region ICopy<Disclaimer> Members

        /// <summary>
        /// as yields null for any object that is not a Disclaimer, and that null is what CopyFrom
        /// receives.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            this.CopyFrom(other as Disclaimer);
        }

        public void CopyFrom(Disclaimer other)
        {
            base.CopyFrom(other);
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            // This category and the two sort keys below match the business card and letterhead
            // parts.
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
            get { return "A field with pre-defined disclaimer text"; }
        }

        public override Icon Icon
        {
            get { return Icons.Disclaimer; }
        }

        /// <summary>
        /// The new fragment is built from this object as its insertable source, together with the
        /// target part.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new Disclaimer(this, part);
        }

        public override object Clone()
        {
            return new Disclaimer(this);
        }

        #endregion

        /// <summary>
        /// This is the same MailRulesImprint type that the other template parts here use.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// These property names are plain strings handed to the base class, and the compiler does
        /// not check them against any property.
        /// </summary>
        protected override string CompanyNameProp
        {
            get { return "CompanyName"; }
        }

        protected override string DisplayNameProp
        {
            get { return "DisplayName"; }
        }

        protected override string ManagerDisplayNameProp
        {
            get { return "ManagerDisplayName"; }
        }

        protected override string MessageRecipientsProp
        {
            get { return "MessageRecipients"; }
        }

        protected override string MessageSenderProp
        {
            get { return "MessageSender"; }
        }


        protected override Type ReplyToSenderType
        {
            get { return typeof(NewReplyToSender); }
        }       
    }
}
