/*
 * Defines the mail-rules set of sender components for the signature designer: address, contact and
 * personal blocks, a signature, a web page link, sender and manager mailto links, and a directory
 * field. None of the classes declares fields of its own. Each one fixes constants (category, sort
 * keys, description, icon, default display name) and gives its base class property names as
 * strings and concrete component types. The classes refer to each other through these Type
 * overrides, and every class except NewADField reports MailRulesImprint as its imprint type.
 * Copying runs from Clone or InternalCopyFrom, through the typed CopyFrom, down to the base.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.CodeDom;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Connectors.MailRules.Resources;

#endregion

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    #region NewAddressBlock

    /// <summary>
    /// A compound field containing address information.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NewAddressBlock : AddressBlockBase, ICopy<NewAddressBlock>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewAddressBlock()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewAddressBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewAddressBlock(NewAddressBlock other)
            : base(other)
        {
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            // Every Category in this set starts with "Message Sender." followed by a group name.
            // The address block is alone in "Address", while the contact block, home page, sender
            // link, signature and personal block all share "General".
            get { return "Message Sender.Address"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            // CategorySort and Sort are zero-padded strings, so sorting them as text keeps their
            // numeric order. Here "002" comes after the contact block's "001", and "0000" comes
            // before any larger four-digit key such as the home page's "0095".
            get { return "002"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            get { return "0000"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "A compound field containing address information"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.AddressBlock; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // Passes this instance as the insertable object, together with the target part. Each
            // call therefore builds a new NewAddressBlock bound to that part, and no instance is
            // shared between parts.
            return new NewAddressBlock(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the result holds whatever the base copy
            // constructor copies and has the derived type NewAddressBlock.
            return new NewAddressBlock(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            // Only a Type is reported here; this class never creates or reads a MailRulesImprint
            // itself.
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type HomePageType
        {
            // Names the same home page type as NewContactBlock does, so both blocks report one
            // shared web page component type.
            get { return typeof(NewHomePage); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string StreetAddressPropName
        {
            // The property names are plain strings, not member references. Each must match its
            // target name exactly, case included, and renaming the target elsewhere is not flagged
            // at compile time.
            get { return "StreetAddress"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string CityPropName
        {
            get { return "City"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string StatePropName
        {
            get { return "State"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string ZipPropName
        {
            get { return "Zip"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string CountryStringPropName
        {
            get { return "CountryString"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string CompanyPropName
        {
            // The same string as PersonalBlock's CompanyNameProp, so the address block and the
            // personal block name one company value.
            get { return "CompanyName"; }
        }

        #endregion

        #region ICopy<NewAddressBlock> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewAddressBlock other)
        {
            // Forwards straight to the base copy, because this class declares no fields of its own
            // to copy. The typed overload is here to satisfy ICopy<NewAddressBlock>.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // The as operator turns an object of any other type into null. That null is passed on
            // to the typed CopyFrom, so no cast exception is raised at this point.
            CopyFrom(other as NewAddressBlock);
        }

        #endregion
    }

    #endregion

    #region NewADField

    /// <summary>
    /// Represents custom field from the AD.
    /// </summary>
    [Serializable]
    public class NewADField : ADFieldBase, ICopy<NewADField>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewADField()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewADField(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewADField(NewADField other)
            : base(other)
        {
        }

        #endregion

        #region ICopy<NewADField> Members
        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewADField other)
        {
            // Nothing is added to the base copy; this class has no fields of its own.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden ICopy Members


        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // As in NewAddressBlock, an argument of the wrong type arrives in CopyFrom as null
            // rather than raising an exception here.
            CopyFrom(other as NewADField);
        }

        #endregion
        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            // A group of its own, separate from the General, Address and Organization groups used
            // by the other components in this set.
            get { return "Message Sender.Other AD Fields"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // Follows the same pattern as the other components: the new fragment is built from
            // this instance and the given part.
            return new NewADField(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            // The copy constructor gives a NewADField, not an ADFieldBase, so callers can cast the
            // clone back to this type.
            return new NewADField(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override string TheDefaultDisplayName
        {
            // This is the default display name text for the field. The ReplyTo classes supply
            // theirs through the same override.
            get { return "Sender AD Field"; }
        }


        /// <summary>
        /// See base.
        /// </summary>
        protected override CodePropertyReferenceExpression FromRef
        {
            get
            {
                // Builds the CodeDOM expression this.Envelope.Message.From from the inside out:
                // the this reference, then Envelope, then Message, then From. Only a description
                // of code is produced here, so the member path is checked only when code generated
                // from it is compiled.
                return new CodePropertyReferenceExpression(
                    new CodePropertyReferenceExpression(
                    new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Envelope"), "Message"), "From");
            }
        }

        #endregion
    }

    #endregion

    #region NewContactBlock

    /// <summary>
    /// A compound field containing contact information..
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NewContactBlock : ContactBlockBase, ICopy<NewContactBlock>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewContactBlock()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewContactBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewContactBlock(NewContactBlock other)
            : base(other)
        {
        }

        #endregion


        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // This is a direct cast, not the as operator used in most classes here. A non-null
            // object of another type throws InvalidCastException, while null still passes through
            // as null.
            CopyFrom((NewContactBlock)other);
        }

        #endregion

        #region ICopy<NewContactBlock> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewContactBlock other)
        {
            // Forwards to the base copy; this class has no state of its own.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            // Shares the "General" group with the home page, the sender link, the signature and
            // the personal block.
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            // Sorted as text within CategorySort "001", the keys in this set run "0000" for this
            // block, then "0085" for the sender e-mail link, then "0095" for the home page.
            get { return "0000"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "Smart Table containing contact numbers and email address with labels and several layout options."; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // A new NewContactBlock bound to the given part, created the same way as the other
            // components.
            return new NewContactBlock(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            // The clone is made by the copy constructor and keeps the derived type.
            return new NewContactBlock(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            // The same imprint type that every component in this set except NewADField reports.
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string TelephonePropName
        {
            // The five contact property names are strings. EmailAddress is also NewReplyToSender's
            // address name, WebPage is also NewHomePage's, and Mobile is also PersonalBlock's
            // MobileProp, so these classes name the same values.
            get { return "Telephone"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string FaxPropName
        {
            get { return "Fax"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string MobilePropName
        {
            get { return "Mobile"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string EmailPropName
        {
            get { return "EmailAddress"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string WebPagePropName
        {
            get { return "WebPage"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ReplyToSenderType
        {
            // Points the block's e-mail at NewReplyToSender, the sender's mailto link type.
            // Signature and PersonalBlock report this same type.
            get { return typeof(NewReplyToSender); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type HomePageType
        {
            // The same home page type that NewAddressBlock reports.
            get { return typeof(NewHomePage); }
        }

        #endregion
    }

    #endregion

    #region NewHomePage

    /// <summary>
    /// The Web page from the AD including a hyperlink.
    /// </summary>
    [Serializable]
    public class NewHomePage : HomePageBase, ICopy<NewHomePage>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewHomePage()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewHomePage(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewHomePage(NewHomePage other)
            : base(other)
        {
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // A direct cast, as in NewContactBlock: a non-null argument of another type throws
            // here instead of reaching CopyFrom as null.
            CopyFrom((NewHomePage)other);
        }

        #endregion

        #region ICopy<NewHomePage> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewHomePage other)
        {
            // Forwards to the base copy; this class has no fields to add.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            // "0095" is larger than the sender link's "0085" in the same "001" set, so the home
            // page follows it when sorted as text.
            get { return "0095"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "The Web page from the AD including a hyperlink"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.HomePage; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // Builds a NewHomePage bound to the given part from this instance.
            return new NewHomePage(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            return new NewHomePage(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string WebPagePropName
        {
            // The same name as the contact block's WebPagePropName, so both name one web page
            // value.
            get { return "WebPage"; }
        }

        #endregion
    }

    #endregion

    #region NewReplyToManager

    /// <summary>
    /// The Manager's E-mail from the AD including a mailto: hyperlink.
    /// </summary>
    [Serializable]
    public class NewReplyToManager : ReplyToSenderBase, ICopy<NewReplyToManager>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToManager()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToManager(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToManager(NewReplyToManager other)
            : base(other)
        {
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // The as operator passes an argument of another type on to CopyFrom as null.
            CopyFrom(other as NewReplyToManager);
        }

        #endregion

        #region ICopy<NewReplyToManager> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewReplyToManager other)
        {
            // Nothing to add to the base copy.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            // The manager link sits in "Organization" with CategorySort "004". The sender's own
            // link is in "General" with "001".
            get { return "Message Sender.Organization"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            get { return "004"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            // A four-digit, zero-padded key, so it keeps its rank among the other keys when
            // compared as text. For example, "0046" is less than "0085" as text, just as 46 is
            // less than 85.
            get { return "0046"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "The Manager's E-mail from the AD including a mailto: hyperlink"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // A new NewReplyToManager bound to the given part, built the same way as the other
            // components.
            return new NewReplyToManager(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            return new NewReplyToManager(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override string TheDefaultDisplayName
        {
            // Neither MailRulesDesignVariantWriter's sample table nor its switch uses this text as
            // a key, whereas both use the sender link's "E-mail (as hyperlink)".
            get { return "Manager's E-mail (as hyperlink)"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override string EmailAddressPropName
        {
            // Together with DisplayNamePropName below, these names set this class apart from
            // NewReplyToSender, which uses the same base class with "EmailAddress" and
            // "DisplayName". Apart from these two names, the differences are only in display text,
            // category and sort keys.
            get { return "ManagerEmail"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string DisplayNamePropName
        {
            get { return "ManagerDisplayName"; }
        }

        #endregion
    }

    #endregion

    #region NewReplyToSender

    /// <summary>
    /// The E-mail from the AD including a mailto: hyperlink.
    /// </summary>
    [Serializable]
    public class NewReplyToSender : ReplyToSenderBase, ICopy<NewReplyToSender>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToSender()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToSender(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public NewReplyToSender(NewReplyToSender other)
            : base(other)
        {
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // As elsewhere, the as operator turns an argument of another type into null before it
            // reaches CopyFrom.
            CopyFrom(other as NewReplyToSender);
        }
        #endregion

        #region ICopy<NewReplyToSender> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(NewReplyToSender other)
        {
            // Forwards to the base copy; this class declares no fields.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            // "0085" places the sender link before the home page's "0095" within General's "001"
            // set when sorted as text.
            get { return "0085"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "The E-mail from the AD including a mailto: hyperlink"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // Builds a new NewReplyToSender bound to the given part from this instance.
            return new NewReplyToSender(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            return new NewReplyToSender(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override string TheDefaultDisplayName
        {
            // The same text as the key that MailRulesDesignVariantWriter fills with a sample
            // address and names as a case in its WriteFieldValue switch.
            get { return "E-mail (as hyperlink)"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override string EmailAddressPropName
        {
            // These are the sender's own names, shared with NewContactBlock's EmailPropName and
            // PersonalBlock's DisplayNameProp. NewReplyToManager overrides the same pair with
            // ManagerEmail and ManagerDisplayName.
            get { return "EmailAddress"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string DisplayNamePropName
        {
            get { return "DisplayName"; }
        }

        #endregion
    }

    #endregion

    #region Signature

    /// <summary>
    /// A signature object.
    /// </summary>
    [Serializable]
    public class Signature : SignatureBase, ICopy<Signature>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public Signature()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public Signature(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public Signature(Signature other)
            : base(other)
        {
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // An argument of another type becomes null through the as operator and is passed on to
            // CopyFrom.
            CopyFrom(other as Signature);
        }

        #endregion

        #region ICopy<Signature> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(Signature other)
        {
            // Forwards to the base copy, because this class adds no fields.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            // The signature and the personal block share the Category, CategorySort "002", Sort
            // "0001" and the SignatureBlock icon. These keys alone therefore do not tell the two
            // apart in an ordering.
            get { return "002"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            get { return "0001"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "A signature object"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.SignatureBlock; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // A new Signature bound to the given part, built from this instance.
            return new Signature(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            return new Signature(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            // The same MailRulesImprint type that the blocks below it report.
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ReplyToSenderType
        {
            // These four Type overrides give the signature this set's own sender link, personal,
            // address and contact classes. Each block reports its own types separately, so
            // changing one here does not change what those blocks report.
            get { return typeof(NewReplyToSender); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type PersonalBlockType
        {
            get { return typeof(PersonalBlock); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type AddressBlockType
        {
            get { return typeof(NewAddressBlock); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ContactBlockType
        {
            get { return typeof(NewContactBlock); }
        }

        #endregion
    }

    #endregion

    #region PersonalBlock

    /// <summary>
    /// A compound field containing personal information.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PersonalBlock : PersonalBlockBase, ICopy<PersonalBlock>
    {
        #region Constructors

        /// <summary>
        /// See base.
        /// </summary>
        public PersonalBlock()
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public PersonalBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// See base.
        /// </summary>
        public PersonalBlock(PersonalBlock other)
            : base(other)
        {
        }

        #endregion

        #region Overridden ICopy Members

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            // The as operator lets an argument of another type reach CopyFrom as null.
            CopyFrom(other as PersonalBlock);
        }

        #endregion

        #region ICopy<PersonalBlock> Members

        /// <summary>
        /// See base.
        /// </summary>
        public void CopyFrom(PersonalBlock other)
        {
            // Forwards to the base copy; this class declares no fields.
            base.CopyFrom(other);
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// See base.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string CategorySort
        {
            get { return "002"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Sort
        {
            get { return "0001"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override string Description
        {
            get { return "A compound field containing personal information"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.SignatureBlock; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// See base.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // Builds a new PersonalBlock bound to the given part from this instance.
            return new PersonalBlock(this, part);
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override object Clone()
        {
            return new PersonalBlock(this);
        }

        #endregion

        #region Overridden protected properties

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ImprintType
        {
            get { return typeof(MailRulesImprint); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ReplyToSenderType
        {
            // The same sender link type as NewContactBlock and Signature.
            get { return typeof(NewReplyToSender); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override Type ADFieldType
        {
            // PersonalBlock is the only class here that names NewADField, the component whose
            // sender reference is built from this.Envelope.Message.From.
            get { return typeof(NewADField); }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string DisplayNameProp
        {
            // The personal property names are plain strings that must match their targets exactly.
            // DisplayName is shared with NewReplyToSender and CompanyName with NewAddressBlock.
            get { return "DisplayName"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string FirstNameProp
        {
            get { return "FirstName"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string InitialsProp
        {
            get { return "Initials"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string LastNameProp
        {
            get { return "LastName"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string CompanyNameProp
        {
            get { return "CompanyName"; }
        }
    
        /// <summary>
        /// See base.
        /// </summary>
        protected override string JobTitleProp
        {
            get { return "JobTitle"; }
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override string MobileProp
        {
            // Also named by NewContactBlock's MobilePropName, so both blocks refer to one mobile
            // value.
            get { return "Mobile"; }
        }

        #endregion
    }

    #endregion
}
