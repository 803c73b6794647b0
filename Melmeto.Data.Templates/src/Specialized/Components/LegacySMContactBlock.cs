/*
 * A compound contact field whose content is built from label constants and directory fields for
 * telephone, mobile, fax and email, arranged by the layout setting. Every label or layout change
 * rebuilds the fragments through LayoutFields and then raises FireChanged. The Custom layout stops
 * the rebuilding. Assigning Content switches the layout to Custom, so edited content survives
 * later label changes. Fragments are built only once the block is attached to a part that has a
 * designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;
using Melmeto.Common;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Data.Templates.Specialized.Components
{
    /// <summary>
    /// The Signature Manager ContactBlock Component
    /// </summary>
    [Serializable]
    [SupportedProducts(SupportedProductFlags.None)]
    [InsertableComponent("ContactBlock", "Melmeto.Data.Templates.Specialized.Components")]
    [Obsolete("This class has been deprecated. Create a new class that is derived from the appropriate base in Melmeto.Data.Templates.Specialized.BaseComponents. Make sure your old class is added to the SerializableComponents collection otherwise the XmlSerializer will not function as expected on legacy templates, and make sure your new class is added to the InsertableComponents collection.")]
    public class LegacySMContactBlock : ExpandableField, ICopy<LegacySMContactBlock>
    {
        private readonly string DefaultDisplayName = Localize.ContactBlock_DefaultDisplayName_Contact_Block;

        /// <summary>
        /// The label defaults match the DefaultValue attributes on the matching properties.
        /// XmlSerializer can then omit unchanged labels, and they still reload with the same text.
        /// </summary>
        private string _emailLabel = "Email: ";
        private string _faxLabel = "Fax: ";
        private string _mobileLabel = "Mobile: ";
        private ContactBlockLayout _layout;
        private string _telephoneLabel = "Tel: ";
        /// <summary>
        /// Source name passed with every AddField call in LayoutFields.
        /// </summary>
        private const string PropertySource = "AD";

        /// <summary>
        /// Default constructor for serialization
        /// </summary>
        public LegacySMContactBlock()
        {
            // There is no LayoutFields call here. A block created by the serializer has no part
            // yet and keeps the content it was saved with.
            DisplayName = DefaultDisplayName;
        }

        public LegacySMContactBlock(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
            // Builds the first set of fragments for the current layout. Nothing is built if the
            // part has no designer.
            LayoutFields();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public LegacySMContactBlock(LegacySMContactBlock other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return Localize.ContactBlock_Category_General; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override Type ComponentType
        {
            get { return typeof(LegacySMContactBlock); }
        }

        /// <summary>
        /// Set or get the contents of the current ContactBlock. This will by default consist of a combined smart 
        /// field of the Mail/Calendar Rules and relevant text.
        /// </summary>
        [XmlIgnore]
        public new ExpandableFieldPart Content
        {
            get
            {
                return base.Content;
            }
            set
            {
                // Setting Layout to Custom also runs LayoutFields, which returns at once for
                // Custom, and then raises FireChanged.
                base.Content = value;
                // mark the collection as being custom
                Layout = ContactBlockLayout.Custom;
            }
        }

        public override string Description
        {
            get { return Localize.ContactBlock_Description_A_compound_field_containing_contact_numbers_and_email_address_with_labels; }
        }

        [LocalizedDefaultValue(typeof(LegacySMContactBlock), "ContactBlock_DefaultDisplayName_Contact_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            // Always returns the localized default; the constructors' assignments to DisplayName
            // do not change what this getter returns.
            get { return DefaultDisplayName; }
            // Keep as readonly property for backwards comaptibility
        }

        [LocalizedDescription(typeof(LegacySMContactBlock), "ContactBlock_EmailLabel_Description")]
        [LocalizedCategory(typeof(LegacySMContactBlock), "ContactBlock_EmailLabel_Category")]
        [LocalizedDisplayName(typeof(LegacySMContactBlock), "ContactBlock_EmailLabel_DisplayName")]
        [DefaultValue("Email: ")]
        public string EmailLabel
        {
            get { return _emailLabel; }
            set
            {
                // All four label setters follow the same steps: store the value, rebuild unless
                // the layout is Custom, then notify.
                _emailLabel = value;
                LayoutFields();
                FireChanged();
            }
        }

        [LocalizedDescription(typeof(LegacySMContactBlock), "ContactBlock_FaxLabel_Description")]
        [LocalizedCategory(typeof(LegacySMContactBlock), "ContactBlock_FaxLabel_Category")]
        [LocalizedDisplayName(typeof(LegacySMContactBlock), "ContactBlock_FaxLabel_DisplayName")]
        [DefaultValue("Fax: ")]
        public string FaxLabel
        {
            get { return _faxLabel; }
            set
            {
                _faxLabel = value;
                LayoutFields();
                FireChanged();
            }
        }

        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }

        [LocalizedDescription(typeof(LegacySMContactBlock), "ContactBlock_Layout_Description")]
        [LocalizedCategory(typeof(LegacySMContactBlock), "ContactBlock_Layout_Category")]
        [TypeConverter(typeof(EnumConverter<ContactBlockLayout>))]
        [DefaultValue(ContactBlockLayout.SingleLine)]
        public ContactBlockLayout Layout
        {
            get { return _layout; }
            set
            {
                // Setting Custom keeps the current fragments, because LayoutFields returns before
                // it clears anything.
                _layout = value;
                // rebuild the fields
                LayoutFields();
                // mark as changed
                FireChanged();
            }

        }

        [LocalizedDescription(typeof(LegacySMContactBlock), "ContactBlock_MobileLabel_Description")]
        [LocalizedCategory(typeof(LegacySMContactBlock), "ContactBlock_MobileLabel_Category")]
        [LocalizedDisplayName(typeof(LegacySMContactBlock), "ContactBlock_MobileLabel_DisplayName")]
        [DefaultValue("Mobile: ")]
        public string MobileLabel
        {
            get { return _mobileLabel; }
            set
            {
                _mobileLabel = value;
                LayoutFields();
                FireChanged();
            }
        }

        public override string Sort
        {
            get { return "0000"; }
        }

        [LocalizedDescription(typeof(LegacySMContactBlock), "ContactBlock_TelephoneLabel_Description")]
        [LocalizedCategory(typeof(LegacySMContactBlock), "ContactBlock_TelephoneLabel_Category")]
        [LocalizedDisplayName(typeof(LegacySMContactBlock), "ContactBlock_TelephoneLabel_DisplayName")]
        [DefaultValue("Tel: ")]
        public string TelephoneLabel
        {
            get { return _telephoneLabel; }
            set
            {
                _telephoneLabel = value;
                LayoutFields();
                FireChanged();
            }
        }

        /// <summary>
        /// DO NOT USE THIS PROPERTY DIRECTLY.
        /// </summary>
        [Browsable(false)]
        public new bool TreatConstantsAsMarkup
        {
            get { return base.TreatConstantsAsMarkup; }
            set { base.TreatConstantsAsMarkup = value; }
        }

        public override object Clone()
        {
            return new LegacySMContactBlock(this);
        }

        public void CopyFrom(LegacySMContactBlock other)
        {
            base.CopyFrom(other);
            // _layout is set first, without the setter, so the label setters below rebuild with
            // the source's layout instead of this block's old one. The final Layout assignment
            // rebuilds once more and raises FireChanged. When the source is Custom, none of these
            // rebuilds replace the content copied by base.CopyFrom.
            _layout = other.Layout;
            TelephoneLabel = other.TelephoneLabel;
            MobileLabel = other.MobileLabel;
            FaxLabel = other.FaxLabel;
            EmailLabel = other.EmailLabel;
            Layout = other.Layout;
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacySMContactBlock(part);
        }

        protected override void InternalCopyFrom(object other)
        {
            // The as cast turns an argument of any other type into null.
            CopyFrom(other as LegacySMContactBlock);
        }

        private void LayoutFields()
        {
            // Without a part or a designer nothing can be built, so the current fragments are
            // kept.
            if (Part == null)
                return;
            if (Part.Designer == null)
                return;
            // if custom then no more layout needed
            if (Layout == ContactBlockLayout.Custom)
                return;
            // clear existing fragments
            Content.Fragments.Clear();
            // Layout
            AddConstant(TelephoneLabel);
            // Fragments follow in a fixed order: telephone, mobile, fax, then the email component,
            // each placed after its label.
            AddField(PropertySource, "Telephone");
            // MultiLine or SingleLine
            switch (Layout)
            {
                // Separator after telephone: a line break only for MultiLine. SingleLine, TwoLine
                // and any other value get a space.
                case ContactBlockLayout.MultiLine:
                    AddConstant(Environment.NewLine);
                    break;
                default:
                    AddConstant(" ");
                    break;
            }
            AddConstant(MobileLabel);
            AddField(PropertySource, "Mobile");
            // MultiLine or TwoLine
            switch (Layout)
            {
                // Separator after mobile: a line break for MultiLine and TwoLine. TwoLine thus
                // puts telephone and mobile on the first line and fax and email on the second.
                case ContactBlockLayout.MultiLine:
                case ContactBlockLayout.TwoLine:
                    AddConstant(Environment.NewLine);
                    break;
                default:
                    AddConstant(" ");
                    break;
            }

            AddConstant(FaxLabel);
            AddField(PropertySource, "Fax");
            // MultiLine or SingleLine
            switch (Layout)
            {
                case ContactBlockLayout.MultiLine:
                    AddConstant(Environment.NewLine);
                    break;
                default:
                    AddConstant(" ");
                    break;
            }

            AddConstant(EmailLabel);
            // The email value comes from a ReplyToSender component, not from a field.
            AddComponent(typeof(ReplyToSender));
            // MultiLine or TwoLine
            switch (Layout)
            {
                // Only MultiLine and TwoLine end with a line break. SingleLine ends right after
                // the email component.
                case ContactBlockLayout.MultiLine:
                case ContactBlockLayout.TwoLine:
                    AddConstant(Environment.NewLine);
                    break;
                default:
                    break;
            }
        }
    }
}
