/*
 * Keeps an ordered list of labelled contact entries: telephone, fax, mobile, e-mail and web.
 * Subclasses decide what each entry binds to. Telephone, fax and mobile are bound by ImprintType
 * plus a property name, and e-mail and web by a component type alone. The same abstract values are
 * used both to add an entry and to find it again in Fields, so each adder and its lookup always
 * agree.
 */
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Converters;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    /// <summary>
    /// The XML type and root names differ from the class name, and it is these names that
    /// serialized documents carry.
    /// </summary>
    [Serializable]
    [XmlType("ContactBlockBase2")]
    [XmlRoot("ContactBlockBase2")]
    public abstract class ContactBlockBase : ListOfFields, ICopy<ContactBlockBase>, IProvideDynamicProperties
    {
        private const string DefaultDisplayName = "Contact Block";

        protected abstract override void InternalCopyFrom(object other);

        public abstract override string Category { get; }

        public abstract override string CategorySort { get; }

        public abstract override string Sort { get; }

        public abstract override string Description { get; }

        public abstract override Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        /// <summary>
        /// Used with the property names below to tell the telephone, fax and mobile entries apart;
        /// the e-mail and web entries need no property name.
        /// </summary>
        protected abstract Type ImprintType { get; }

        protected abstract string TelephonePropName { get; }

        protected abstract string FaxPropName { get; }

        protected abstract string MobilePropName { get; }

        protected abstract string EmailPropName { get; }

        protected abstract string WebPagePropName { get; }

        protected abstract Type ReplyToSenderType { get; }

        protected abstract Type HomePageType { get; }

        /// <summary>
        /// Leaves Fields empty; only the constructor that takes a part seeds the default entries.
        /// </summary>
        public ContactBlockBase()
        {
            DisplayName = DefaultDisplayName;
            CustomLayout = false;
        }

        /// <summary>
        /// Seeds the five default entries with their English labels, calling the adders in this
        /// order.
        /// </summary>
        public ContactBlockBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
            CustomLayout = false;

            AddTelephoneField("Tel: ");
            AddFaxField("Fax: ");
            AddMobileField("Mobile: ");
            AddEmailField("Email: ");
            AddWebField("Web: ");
        }

        /// <summary>
        /// Unlike the other two constructors, this one assigns neither DisplayName nor CustomLayout
        /// itself.
        /// </summary>
        public ContactBlockBase(ContactBlockBase other)
            : base(other)
        {
        }

        public void CopyFrom(ContactBlockBase other)
        {
            base.CopyFrom(other);
        }

        /// <summary>
        /// Searched for afresh on every read rather than cached, so later edits to Fields are
        /// always reflected; hidden from the grid and from XML because the entry already lives in
        /// Fields.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public LabeledField TelephoneField { get { return FindLabeledField(Fields, ImprintType, TelephonePropName); } }

        [Browsable(false)]
        [XmlIgnore]
        public LabeledField FaxField { get { return FindLabeledField(Fields, ImprintType, FaxPropName); } }

        [XmlIgnore]
        [Browsable(false)]
        public LabeledField MobileField { get { return FindLabeledField(Fields, ImprintType, MobilePropName); } }

        /// <summary>
        /// Matched by ReplyToSenderType alone, with no property name, in the same way AddEmailField
        /// creates it.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public LabeledField EmailField { get { return FindLabeledComponent(Fields, ReplyToSenderType); } }

        [XmlIgnore]
        [Browsable(false)]
        public LabeledField WebField { get { return FindLabeledComponent(Fields, HomePageType); } }

        public void AddTelephoneField(string label)
        {
            AddLabeledField(null, label, ImprintType, TelephonePropName);
        }

        public void AddFaxField(string label)
        {
            AddLabeledField(null, label, ImprintType, FaxPropName);
        }

        public void AddMobileField(string label)
        {
            AddLabeledField(null, label, ImprintType, MobilePropName);
        }

        public void AddEmailField(string label)
        {
            AddLabeledComponent(null, label, ReplyToSenderType);
        }

        public void AddWebField(string label)
        {
            AddLabeledComponent(null, label, HomePageType);
        }

        /// <summary>
        /// Forwards to the base in both directions; the DefaultValue attribute lets the property
        /// grid and XmlSerializer treat "Contact Block" as the default value.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }
    }
}
