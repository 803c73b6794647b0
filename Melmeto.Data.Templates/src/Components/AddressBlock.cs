/*
 * Builds a sender address out of Active Directory fields by generating the content fragments of an
 * ExpandableField. LayoutFields clears the content and adds street, city, state, zip and,
 * optionally, country fields, with separator constants between them in US or UK order. Each setter
 * that affects the layout calls LayoutFields before FireChanged. A rebuild happens only when the
 * block has a part with a designer and the format is not Custom, and assigning Content switches
 * the format to Custom so hand-built content survives. Separators are a new line, or
 * SinglelineFieldSeparator in single-line mode.
 */
namespace Melmeto.Data.Templates.Components
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Xml.Serialization;
    using Melmeto.Common;
    using Melmeto.Common.Attributes;
    using Melmeto.Data.Templates;
    using Melmeto.Data.Templates.Components.Base;
    using Melmeto.Data.Templates.Components.Base.Interfaces;

    using Melmeto.Data.Templates.Renderer.Helpers;
    using Melmeto.Data.Templates.Renderer.Interfaces;
    using Melmeto.Data.Templates.Resources;
    using Melmeto.Data.Templates.Serializion;

    /// <summary>
    /// A compound field containing address information
    /// </summary>
    [Serializable]
    [Obsolete("Use the newer class 'NewAddressBlock'")]
    [SupportedProducts(SupportedProductFlags.None)]
    [InsertableComponent("AddressBlock", "Melmeto.Data.Templates.Components.AddressBlock")]
    public class AddressBlock : ExpandableField,
        IInsertableComponent,
        ICopy<AddressBlock>
    {
        /// <summary>
        /// USEnglish is 0 and is therefore the default for a new field, matching the DefaultValue
        /// attribute. Custom marks content that LayoutFields must not regenerate.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public enum AddressFormat
        {
            [LocalizedDescription(typeof(AddressFormat), "AddressFormat_USEnglish_Description")]
            USEnglish,
            [LocalizedDescription(typeof(AddressFormat), "AddressFormat_UKEnglish_Description")]
            UKEnglish,
            Custom = 9999
        }
        /// <summary>
        /// The source name given to every AddField call in both layouts.
        /// </summary>
        private const string PropertySource = "AD";
        private readonly string _defaultDisplayName = Localize.AddressBlock_DefaultDisplayName_Address_Block;
        private bool _singleLine;
        /// <summary>
        /// Starts at the same text as the DefaultValue(", ") attribute.
        /// </summary>
        private string _singleLineFieldSeparator = ", ";
        private AddressFormat _addressFormat;
        private bool _includeCountry;

        /// <summary>
        /// Builds no layout, unlike the PartBase constructor.
        /// </summary>
        public AddressBlock()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Lays out the default US English fields right away, provided the part has a designer.
        /// </summary>
        public AddressBlock(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            LayoutFields();
        }

        public AddressBlock(AddressBlock other)
            : base(other)
        { }

        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as AddressBlock);
        }

        public void CopyFrom(AddressBlock other)
        {
            base.CopyFrom(other);

            // Each setter below rebuilds the layout and raises a change. Format goes first so a
            // Custom format leaves the copied content alone; otherwise the final rebuild uses all
            // the copied options.
            Format = other.Format;
            SingleLine = other.SingleLine;
            SinglelineFieldSeparator = other.SinglelineFieldSeparator;
            IncludeCountry = other.IncludeCountry;
        }

        [LocalizedDisplayName(typeof(AddressBlock), "AddressBlock_Format_DisplayName")]
        [LocalizedDescription(typeof(AddressBlock), "AddressBlock_Format_Description")]
        [LocalizedCategory(typeof(AddressBlock), "AddressBlock_Format_Category")]
        [TypeConverter(typeof(EnumConverter<AddressFormat>))]
        [DefaultValue(AddressFormat.USEnglish)]
        public AddressFormat Format
        {
            get { return _addressFormat; }
            set
            {
                _addressFormat = value;
                LayoutFields();
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(AddressBlock), "AddressBlock_Multiline_DisplayName")]
        [LocalizedDescription(typeof(AddressBlock), "AddressBlock_Multiline_Description")]
        [LocalizedCategory(typeof(AddressBlock), "AddressBlock_Multiline_Category")]
        [DefaultValue(true), XmlIgnore]
        public bool Multiline
        {
            // The inverse of SingleLine, marked XmlIgnore, so only SingleLine is serialized.
            // Setting it rebuilds the layout through the SingleLine setter.
            get
            {
                return !SingleLine;
            }
            set
            {
                SingleLine = !value;
            }
        }

        [Browsable(false)]
        public bool SingleLine
        {
            get { return _singleLine; }
            set
            {
                _singleLine = value;
                LayoutFields();
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(AddressBlock), "AddressBlock_IncludeCountry_DisplayName")]
        [LocalizedDescription(typeof(AddressBlock), "AddressBlock_IncludeCountry_Description")]
        [LocalizedCategory(typeof(AddressBlock), "AddressBlock_IncludeCountry_Category")]
        [DefaultValue(false)]
        public bool IncludeCountry
        {
            get { return _includeCountry; }
            set
            {
                _includeCountry = value;
                LayoutFields();
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(AddressBlock), "AddressBlock_SinglelineFieldSeparator_DisplayName")]
        [LocalizedDescription(typeof(AddressBlock), "AddressBlock_SinglelineFieldSeparator_Description")]
        [LocalizedCategory(typeof(AddressBlock), "AddressBlock_SinglelineFieldSeparator_Category")]
        [DefaultValue(", ")]
        [Editor(typeof(FieldSeparatorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SinglelineFieldSeparator
        {
            get { return _singleLineFieldSeparator; }
            set
            {
                _singleLineFieldSeparator = value;
                LayoutFields();
                FireChanged();
            }
        }

        /// <summary>
        /// With SingleLine set and the default separator this is ", ". Otherwise it is
        /// Environment.NewLine, so each part of the address starts a new line.
        /// </summary>
        private string FieldSeparator
        {
            get { return SingleLine ? SinglelineFieldSeparator : Environment.NewLine; }
        }

        /// <summary>
        /// This is the "DisplayName" from the toolbox. It cannot be changed.
        /// </summary>
        [LocalizedDefaultValue(typeof(AddressBlock), "AddressBlock_DefaultDisplayName_Address_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return _defaultDisplayName;
            }
        }

        /// <summary>
        /// Hide "Content", since the Format property handles most of the situations
        /// </summary>
        [XmlIgnore]
        public new ExpandableFieldPart Content
        {
            // Setting the content switches Format to Custom. That setter calls LayoutFields, which
            // returns at the Custom check, so the assigned fragments are kept and a change is
            // raised.
            get
            {
                return base.Content;
            }
            set
            {
                base.Content = value;
                Format = AddressFormat.Custom;
            }
        }

        /// <summary>
        /// This field actually does not make sense to the user, since the content is build up dynamically.
        /// Hide this property for this class
        /// </summary>
        [Browsable(false)]
        public new bool TreatConstantsAsMarkup
        {
            // A pass-through whose only effect is to hide the base property from the property
            // grid.
            get
            {
                return base.TreatConstantsAsMarkup;
            }
            set
            {
                base.TreatConstantsAsMarkup = value;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public override string Category
        {
            get
            {
                return Localize.AddressBlock_Category_Message_Sender + "." + Localize.AddressBlock_Category_Address;
            }
        }

        public override string CategorySort
        {
            get
            {
                return "002";
            }
        }

        public override string Sort
        {
            get
            {
                return "0000";
            }
        }

        public override string Description
        {
            get { return Localize.AddressBlock_Description_A_compound_field_containing_address_information; }
        }

        public override Icon Icon
        {
            get { return Icons.AddressBlock; }
        }

        /// <summary>
        /// Only a FormatableStringFragment is adjusted: trailing whitespace is trimmed, and in
        /// single-line mode its LineBreakReplacement is set to the separator. Any other fragment
        /// type is left unchanged.
        /// </summary>
        private void FixAddressFragment(IFragment addressFragment)
        {
            FormatableStringFragment addressImpl = addressFragment as FormatableStringFragment;
            if (addressImpl != null)
            {
                addressImpl.Trim = FormatableStringFragment.EnumTrim.End;
                if (SingleLine)
                {
                    addressImpl.LineBreakReplacement = SinglelineFieldSeparator;
                }
            }

        }

        private void LayoutUSEnglish()
        {
            // Layout as 
            // <STREET>
            // <CITY>, <STATE> <ZIP>
            // <COUNTRY>

            FixAddressFragment(AddField(PropertySource, "StreetAddress"));
            AddConstant(FieldSeparator);
            AddField(PropertySource, "City");
            // Multi-line output is the street, a new line, then "City, State Zip". With SingleLine
            // and ", " the output is "Street, City, State Zip", because the gap between city and
            // state uses the separator only in single-line mode.
            AddConstant(SingleLine ? FieldSeparator : ", ");
            AddField(PropertySource, "State");
            AddConstant(" ");
            AddField(PropertySource, "Zip");

            // The country is added, after one more separator, only when IncludeCountry is set.
            if (IncludeCountry)
            {
                AddConstant(FieldSeparator);
                AddField(PropertySource, "CountryString");
            }
        }

        private void LayoutUKEnglish()
        {
            // Layout as (we fix line break separation if single line)
            // <STREET>
            // <CITY>
            // <STATE>
            // <ZIP>
            // <COUNTRY>
            FixAddressFragment(AddField(PropertySource, "StreetAddress"));
            // Every gap uses FieldSeparator, so with SingleLine and " | " the result is "Street |
            // City | State | Zip".
            AddConstant(FieldSeparator);
            AddField(PropertySource, "City");
            AddConstant(FieldSeparator);
            AddField(PropertySource, "State");
            AddConstant(FieldSeparator);
            AddField(PropertySource, "Zip");
            if (IncludeCountry)
            {
                AddConstant(FieldSeparator);
                AddField(PropertySource, "CountryString");
            }
        }

        private void LayoutFields()
        {
            // Without a part or its designer, the content is left untouched, just as it is for
            // Custom.
            if (Part == null)
            {
                return;
            }
            if (Part.Designer == null)
            {
                return;
            }
            if (Format == AddressFormat.Custom)
            {
                return;
            }
            // The clear runs before the switch, so a format other than the two handled values
            // leaves the content empty.
            Content.Fragments.Clear();
            switch (Format)
            {
                case AddressFormat.USEnglish:
                    LayoutUSEnglish();
                    break;
                case AddressFormat.UKEnglish:
                    LayoutUKEnglish();
                    break;
            }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new AddressBlock(part);
        }

        public override object Clone()
        {
            return new AddressBlock(this);
        }

    }
}
