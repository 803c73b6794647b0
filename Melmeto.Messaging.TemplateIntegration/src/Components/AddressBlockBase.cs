using System;
using System.Xml.Serialization;
using System.Drawing;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Common;
using System.ComponentModel;

namespace Melmeto.Messaging.TemplateIntegration.Components
{
    /// <summary>
    /// Provides the base functionality for the AD and Store versions of Address Block.
    /// </summary>
    [Serializable()]
    public abstract class AddressBlockBase : ExpandableField
    {
        #region Private Fields
            /// <summary>
            /// Format of the Address Block.
            /// </summary>
            public enum AddressFormat
            {
                /// <summary>
                /// US Style.
                /// </summary>
                [Description("US Style")]
                USEnglish,

                /// <summary>
                /// UK Style.
                /// </summary>
                [Description("UK Style")]
                UKEnglish,

                /// <summary>
                /// Custom address format.
                /// </summary>
                Custom = 9999
            }
        
            private const string DefaultDisplayName = "Address Block";
            private bool _singleLine;
            //field separators to use in single-line mode
            private string _singleLineFieldSeparator = ", ";
            private AddressFormat _addressFormat;
            private bool _includeCountry;
        #endregion
        #region Abstract
            /// <summary>
            /// Gets the category for this type of component.
            /// </summary>
            public abstract override string Category { get; }
            /// <summary>
            /// Gets the category sort for this type of component.
            /// </summary>
            public abstract override string CategorySort { get; }
            /// <summary>
            /// Gets the sort for this type of component.
            /// </summary>
            public abstract override string Sort { get; }
            /// <summary>
            /// Gets the description for this type of component.
            /// </summary>
            public abstract override string Description { get; }
            /// <summary>
            /// Gets the icon for this type of component.
            /// </summary>
            public abstract override Icon Icon { get; }
            /// <summary>
            /// Creates and returns a fragment.
            /// </summary>
            /// <param name="part">Part to create the fragment in.</param>
            public abstract override IFragment CreateFragment(PartBase part);
            /// <summary>
            /// Clones the object.
            /// </summary>
            public abstract override object Clone();
            /// <summary>
            /// Gets the type of imprint to be used in constants.
            /// </summary>
            protected abstract Type ImprintType { get; }
            /// <summary>
            /// Gets the field name to use for the street address.
            /// </summary>
            protected abstract string StreetAddressPropName { get; }
            /// <summary>
            /// Gets the field name to use for the city.
            /// </summary>
            protected abstract string CityPropName { get; }
            /// <summary>
            /// Gets the field name to use for the state.
            /// </summary>
            protected abstract string StatePropName { get; }
            /// <summary>
            /// Gets the name to use for the zip code.
            /// </summary>
            protected abstract string ZipPropName { get; }
            /// <summary>
            /// Gets the name to use for the country string.
            /// </summary>
            protected abstract string CountryStringPropName { get; }
        #endregion
        #region Private methods
            /// <summary>
            /// Gets the text to be used between fields.
            /// </summary>
            private string FieldSeparator
            {
                get
                {
                    // In single-line mode the user-chosen separator joins the fields. Otherwise
                    // each field starts on a new line.
                    if (SingleLine)
                        return SinglelineFieldSeparator;
                    return Environment.NewLine;
                }
            }

            /// <summary>
            /// Forces both-side trimming on the street address. In single-line mode it also
            /// replaces any line breaks inside the address with the field separator, so a
            /// multi-line street value cannot split the block.
            /// </summary>
            private void FixAddressFragment(IFragment addressFragment)
            {
                FormatableStringFragment fragment = addressFragment as FormatableStringFragment;
                fragment.Trim = FormatableStringFragment.enumTrim.Both;
                if (SingleLine)
                    fragment.LineBreakReplacement = SinglelineFieldSeparator;
            }
            /// <summary>
            /// Adds the fields for a US English layout.
            /// </summary>
            private void LayoutUSEnglish()
            {
                // The street address fragment comes back from AddField and is adjusted in place.
                // The remaining fields are added without that treatment.
                FixAddressFragment(this.AddField(ImprintType, StreetAddressPropName));
                this.AddConstant(FieldSeparator);
                this.AddField(ImprintType, CityPropName);
                this.AddConstant(FieldSeparator);
                this.AddField(ImprintType, StatePropName);
                // US style keeps state and zip on one line, joined by a single space. Multi-line
                // output looks like "street", "city", then "state zip". Single-line output with ",
                // " looks like "street, city, state zip".
                this.AddConstant(" ");
                this.AddField(ImprintType, ZipPropName);
                // The country is appended only when IncludeCountry is set, and always last.
                if (IncludeCountry)
                {
                    this.AddConstant(FieldSeparator);
                    this.AddField(ImprintType, CountryStringPropName);
                }
            }
            /// <summary>
            /// Adds the fields for a UK English layout.
            /// </summary>
            private void LayoutUKEnglish()
            {
                // UK style puts every field, zip included, behind the full field separator, so
                // each one gets its own line in multi-line mode.
                FixAddressFragment(this.AddField(ImprintType, StreetAddressPropName));
                this.AddConstant(FieldSeparator);
                this.AddField(ImprintType, CityPropName);
                this.AddConstant(FieldSeparator);
                this.AddField(ImprintType, StatePropName);
                this.AddConstant(FieldSeparator);
                this.AddField(ImprintType, ZipPropName);
                if (IncludeCountry)
                {
                    this.AddConstant(FieldSeparator);
                    this.AddField(ImprintType, CountryStringPropName);
                }
            }

            /// <summary>
            /// Sets the fields based on the current Format setting.
            /// </summary>
            private void LayoutFields()
            {
                // Layout needs a Part with a designer. Without one, the block keeps whatever
                // fragments it already has.
                if (Part == null)
                    return;

                //when being deserialized, designer is not available
                if (Part.Designer == null)
                    return;

                //if they've chosen to use a custom layout, they'll be doing
                //their own thing
                if (Format == AddressFormat.Custom)
                    return;

                //clear the fragments
                Content.Fragments.Clear();

                // Only the two regional formats rebuild the fragments. Custom returned above,
                // after the clear step was skipped, so hand-edited content survives.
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
        #endregion

        #region Constructors
            /// <summary>
            /// Creates a new AddressBlockBase.
            /// </summary>
            public AddressBlockBase() : base()
            {
                // A block built without a part starts with only its display name set. No fragments
                // are laid out until a layout-affecting property changes while a designer is
                // present.
                DisplayName = DefaultDisplayName;
            }

            /// <summary>
            /// Creates a new AddressBlockBase.
            /// </summary>
            /// <param name="insertableObject">Object to create AddressBlockBase for.</param>
            public AddressBlockBase(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part)
            {
                DisplayName = DefaultDisplayName;
                // The fragments are built straight away using the current Format. Its backing
                // field starts at USEnglish because that member is 0.
                LayoutFields();
            }

            /// <summary>
            /// Creates a new AddressBlockBase.
            /// </summary>
            /// <param name="other">Object that should be copied.</param>
            public AddressBlockBase(AddressBlockBase other) : base(other)
            {
                // Each setter here calls LayoutFields and FireChanged, so the layout is rebuilt
                // once per assignment. Format is assigned last so that the final rebuild sees the
                // copied line mode and separator.
                this.SingleLine = other.SingleLine;
                this.SinglelineFieldSeparator = other.SinglelineFieldSeparator;
                this.IncludeCountry = other.IncludeCountry;
                this.Format = other.Format;
            }
        #endregion
        #region Public Properties
            /// <summary>
            /// Gets or sets the format of the address block.
            /// </summary>
            [DisplayName("Regional Format")]
            [Category("Appearance")]
            [DefaultValue(AddressFormat.USEnglish)]
            [TypeConverter(typeof(EnumConverter<AddressFormat>))]
            [Description("Control the regional format of the Address Block")]
            public AddressFormat Format
            {
                get { return _addressFormat; }
                set
                {
                    // The field must be stored before LayoutFields runs, because the layout reads
                    // Format.
                    _addressFormat = value;
                    //fix the layout according to the chosen format
                    LayoutFields();
                    FireChanged();
                }
            }

            /// <summary>
            /// Gets or sets whether the output should span more than one line.
            /// </summary>
            [XmlIgnore]
            [Category("Appearance")]
            [DisplayName("Multi-line")]
            [DefaultValue(true)]
            [Description("Control whether the Address Block spans more than one line")]
            public bool Multiline
            {
                // Multiline is just the inverse of SingleLine for the property grid. It is
                // XmlIgnore, so only SingleLine is persisted.
                get { return !SingleLine; }
                set { SingleLine = !value; }
            }

            /// <summary>
            /// Gets or sets whether the address should be output on a single line.
            /// </summary>
            [Browsable(false)]
            public bool SingleLine
            {
                get { return _singleLine; }
                set
                {
                    // Switching line mode rebuilds the fragments, because the separators between
                    // fields depend on it.
                    _singleLine = value;
                    //fix the layout according to the chosen format
                    LayoutFields();
                    FireChanged();
                }
            }

            /// <summary>
            /// Gets or sets whether the Country should be included as part of the Address Block(s).
            /// </summary>
            [Category("Content")]
            [DefaultValue(false)]
            [DisplayName("Include country")]
            [Description("Control whether the Country should be included in the Address Block")]
            public bool IncludeCountry
            {
                get { return _includeCountry; }
                set
                {
                    // Adding or removing the country changes the fragment list, so the layout is
                    // rebuilt.
                    _includeCountry = value;
                    LayoutFields();
                    FireChanged();
                }
            }
        
            /// <summary>
            /// Gets or sets the string that separates the address fields when output on a single line.
            /// </summary>
            [Category("Content")]
            [DisplayName("Field separator")]
            [DefaultValue(", ")]
            [Description("The text string that appears between each field when the Address Block is not multi-line")]
            public string SinglelineFieldSeparator
            {
                get { return _singleLineFieldSeparator; }
                set
                {
                    // The separator is baked into the constant fragments when the layout is built.
                    // Changing it therefore needs a rebuild, which only matters in single-line
                    // mode.
                    _singleLineFieldSeparator = value;
                    LayoutFields();
                    FireChanged();
                }
            }
        
            /// <summary>
            /// Gets or sets the display name to use for this component in the outline view and smart tags, etc.
            /// </summary>
            [DefaultValue(DefaultDisplayName)]
            public override string DisplayName
            {
                get { return base.DisplayName; }
                set { base.DisplayName = value; }
            }
        
            /// <summary>
            /// Gets or sets the part which acts as the content of the expandable field.
            /// </summary>
            [XmlIgnore]
            public new ExpandableFieldPart Content
            {
                // Assigning content directly switches Format to Custom. The Format setter then
                // calls LayoutFields, which returns early for Custom, so the assigned fragments
                // are not cleared.
                get { return base.Content; }
                set
                {
                    //Assign the base content property
                    base.Content = value;
                    //Set the format to be custom so that the fields aren't overwritten
                    Format = AddressFormat.Custom;
                }
            }
        
            /// <summary>
            /// Gets or sets value indicating whether HTML content in constants should
            /// be treated as markup code rather than text.
            /// </summary>
            /// <remarks>This is a noop property for this component.</remarks>
            [Browsable(false)]
            public new bool TreatConstantsAsMarkup
            {
                // The value is passed through to the base unchanged and is hidden from the
                // property grid.
                get { return base.TreatConstantsAsMarkup; }
                set { base.TreatConstantsAsMarkup = value; }
            }
        #endregion
    }
}
