/*
 * An abstract template field that assembles an address from separate properties of a person or
 * organizational unit, putting them in an order and with separators chosen by an address format, a
 * single-line or multiline setting and a set of include flags. Each setting's setter marks the
 * field as needing layout and raises a change notification when the value really changes. OnLayout
 * clones the current fragments, clears the content and rebuilds it through LayoutGeneral, which
 * calls the Append helpers in format order before ConfigureSmartSeparators finishes the pass.
 * Derived classes supply the property source, the property names and the home-page component type.
 * LayoutProperties shows the designer only the settings that apply to the chosen format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Melmeto.Common;
using Melmeto.Data.Templates.Resources;
using System.Drawing;
using System.Globalization;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Data.Converters;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// <para>An abstract implementation of an Address Block that will aggregate together relevant address fields for a person or organizational unit
    /// to be inserted into a template.
    /// </para>
    /// </summary>
    [Serializable]
    [XmlType("AddressBlockBase2")]
    [XmlRoot("AddressBlockBase2")]
    public abstract class AddressBlockBase : ExpandableField, ICopy<AddressBlockBase>
    {
        /// <summary>
        /// Needed for serialization/deserialization.
        /// </summary>
        protected AddressBlockBase()
        {
			// Parameterless path used by the serializer; defaults are applied here, and serialized
			// property values assigned afterwards replace them.
			this.InitializeDefaults();
        }

        /// <summary>
        /// Creates a new instance from the specified PartBase.
        /// </summary>
        /// <param name="part"></param>
        protected AddressBlockBase(PartBase part): base(part)
        {
			// The same defaults as the parameterless constructor are applied after the base has
			// been built from the part.
			this.InitializeDefaults();
        }

        /// <summary>
        /// InitializeDefaults is not called here, so the field initializers stand: ", " separator,
        /// USEnglish format, street, city, state and zip on, company, country and web off. The
        /// separator style stays null until CopyFrom or a derived class assigns one.
        /// </summary>
        protected AddressBlockBase(AddressBlockBase other) : base(other)
        {

        }


        protected void InitializeDefaults()
        {
            // This class overrides only the getter of DisplayName, so this assignment goes to the
            // inherited setter; the getter below still returns the localized resource.
            this.DisplayName = this._defaultDisplayName;
            // Assigned through the setter rather than the field so the new style gets its
            // FormatChanged subscription, owner and container wiring.
            this.SeparatorStyle = new FragmentStyle();
            this.CustomLayout = false;
            // Only an exact de-DE UI culture switches to German; de-AT, de-CH or the neutral "de"
            // culture keep the USEnglish default.
            if (Thread.CurrentThread.CurrentUICulture.Equals(CultureInfo.GetCultureInfo("de-DE")))
            {
                this.Format = AddressFormat2.German;
            }
        }

        /// <summary>
        /// Re-declared abstract so every concrete address block must supply its own copy logic.
        /// </summary>
        protected abstract override void InternalCopyFrom(Object other);

        public void CopyFrom(AddressBlockBase other)
        {
            // The base state is copied first, and then each layout setting is copied through its
            // public setter, so every value that differs marks layout as needed and fires a
            // change. Multiline is not copied separately because it is only the inverse of
            // SingleLine.
            base.CopyFrom(other);
            this.SingleLine = other.SingleLine;
            this.SinglelineFieldSeparator = other.SinglelineFieldSeparator;
            // The style is cloned so the two blocks never share one style object or its
            // FormatChanged subscription; a null source style, or a clone that is not a
            // FragmentStyle, leaves this block with a null style.
            this.SeparatorStyle = other.SeparatorStyle?.Clone() as FragmentStyle;
            this.Format = other.Format;
            this.IncludeCity = other.IncludeCity;
            this.IncludeCompany = other.IncludeCompany;
            this.IncludeCountry = other.IncludeCountry;
            this.IncludeState = other.IncludeState;
            this.IncludeStreetAddress = other.IncludeStreetAddress;
            this.IncludeWebAddress = other.IncludeWebAddress;
            this.IncludeZip = other.IncludeZip;
        }

        #region abstract members

        public abstract override string Category { get; }

        public abstract override string CategorySort { get; }

        public abstract override string Sort { get; }

        public abstract override string Description { get; }

        public abstract override Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        protected abstract Type HomePageType { get; }

        /// <summary>
        /// PropertySource and each of the *PropName values below are handed to AddField by
        /// AppendProperty, one per address line; HomePageType is handed to AddComponent by
        /// AppendWebAddress.
        /// </summary>
        protected abstract string PropertySource { get; }

        protected abstract string StreetAddressPropName { get; }

        protected abstract string CityPropName { get; }

        protected abstract string StatePropName { get; }

        protected abstract string ZipPropName { get; }

        protected abstract string CountryStringPropName { get; }

        protected abstract string CompanyPropName { get; }

        #endregion

        #region Formats

        /// <summary>
        /// Enumerates the acceptable formats for the {see:AddressBlockBase}.
        /// </summary>
        public enum AddressFormat2
        {
            /// <summary>
            /// This is the US style of writing an address. 
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_USEnglish_Description")]
            USEnglish,
            /// <summary>
            /// This is the format used in the UK.
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_UKEnglish_Description")]
            UKEnglish,
            /// <summary>
            /// This is the format used in the Netherlands.  Note that the
            /// zip code comes before the city.
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_Dutch_Description")]
            Dutch,
            /// <summary>
            /// This is the format used in Germany.
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_German_Description")]
            German,
            /// <summary>
            /// This is the format used in the French.  Note that it is very similar to the Dutch format.
            /// 
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_French_Description")]
            French,
            /// <summary>
            /// This is the format used in the European countries.  It is very similar to the Dutch format.
            /// 
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_European_Description")]
            European,
            /// <summary>
            /// This is the format used in Australia and New Zealand.
            /// </summary>
            [LocalizedDescriptionAttribute(typeof(AddressFormat2), "AddressFormat2_Aussie_Description")]
            Aussie
        }

        #endregion

        #region general

        /// <summary>
        /// Read once per instance from the localized resources, under the UI culture that is
        /// current when the object is created.
        /// </summary>
        private readonly string _defaultDisplayName = Resources.Localize.AddressBlockBase_DefaultDisplayName_Address_Block;

        /// <summary>
        /// Set for the length of a layout pass; OnLayout returns at once while it is true, so a
        /// layout triggered from inside a layout pass does nothing.
        /// </summary>
        bool _inLayout;
        bool _singleLine = false;
        /// <summary>
        /// Used between fields only in single-line mode, and also replaces line breaks inside the
        /// street address there.
        /// </summary>
        string _singleLineFieldSeparator = ", ";
        FragmentStyle _separatorStyle;
        AddressFormat2 _addressFormat = AddressFormat2.USEnglish;

        /// <summary>
        /// These initial values match the DefaultValue attributes on the Include properties, so
        /// values left at their defaults are omitted when serialized.
        /// </summary>
        bool _includeCountry = false;
        bool _includeWebAddress = false;
        bool _includeCompany = false;
        bool _includeStreetAddress = true;
        bool _includeCity = true;
        bool _includeState = true;
        bool _includeZip = true;

        #region serializable properites

        /// <summary>
        /// Hidden from the plain property grid and exposed through LayoutProperties instead;
        /// RefreshProperties.All makes the grid re-query, which matters because the listed
        /// properties depend on Format.
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_Format_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_Format_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_Format_Category")]
        [TypeConverter(typeof(EnumConverter<AddressFormat2>))]
        [DefaultValue(AddressFormat2.USEnglish)]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public AddressFormat2 Format
        {
            get
            {
                return this._addressFormat;
            }
            set
            {
                // Like every layout setter in this class, only a real change triggers layout and a
                // change notification; assigning the current value does nothing.
                if (value != this._addressFormat)
                {
                    this._addressFormat = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Not serialized: this is only the inverse view of SingleLine, which is the value that
        /// gets persisted.
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_Multiline_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_Multiline_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_Multiline_Category")]
        [DefaultValue(true)]
        [XmlIgnore]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool Multiline
        {
            get
            {
                return !SingleLine;
            }
            set
            {
                this.SingleLine = !value;
            }
        }


        /// <summary>
        /// Stored state behind Multiline; it decides FieldSeparator and the line-break replacement
        /// used for the street address.
        /// </summary>
        [Browsable(false)]
        public bool SingleLine
        {
            get
            {
                return _singleLine;
            }
            set
            {
                if (value != _singleLine)
                {
                    _singleLine = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Each Include flag gates exactly one Append helper; when false, that helper returns
        /// before adding any fragment.
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCompany_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCompany_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCompany_Category")]
        [DefaultValue(false)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeCompany
        {
            get
            {
                return _includeCompany;
            }
            set
            {
                if (value != _includeCompany)
                {
                    _includeCompany = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeStreetAddress_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeStreetAddress_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeStreetAddress_Category")]
        [DefaultValue(true)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeStreetAddress
        {
            get
            {
                return _includeStreetAddress;
            }
            set
            {
                if (value != _includeStreetAddress)
                {
                    _includeStreetAddress = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCity_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCity_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCity_Category")]
        [DefaultValue(true)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeCity
        {
            get
            {
                return _includeCity;
            }
            set
            {
                if (value != _includeCity)
                {
                    _includeCity = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeState_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeState_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeState_Category")]
        [DefaultValue(true)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeState
        {
            get
            {
                return _includeState;
            }
            set
            {
                if (value != _includeState)
                {
                    _includeState = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeZip_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeZip_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeZip_Category")]
        [DefaultValue(true)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeZip
        {
            get
            {
                return _includeZip;
            }
            set
            {
                if (value != _includeZip)
                {
                    _includeZip = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCountry_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCountry_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeCountry_Category")]
        [DefaultValue(false)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeCountry
        {
            get
            {
                return _includeCountry;
            }
            set
            {
                if (value != _includeCountry)
                {
                    _includeCountry = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeWebAddress_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeWebAddress_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_IncludeWebAddress_Category")]
        [DefaultValue(false)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeWebAddress
        {
            get
            {
                return _includeWebAddress;
            }
            set
            {
                if (value != _includeWebAddress)
                {
                    _includeWebAddress = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Edited with FieldSeparatorEditor and listed by LayoutProperties only when the block is
        /// single-line, the only mode in which FieldSeparator uses it.
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(AddressBlockBase), "AddressBlockBase_SinglelineFieldSeparator_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(AddressBlockBase), "AddressBlockBase_SinglelineFieldSeparator_Description")]
        [LocalizedCategoryAttribute(typeof(AddressBlockBase), "AddressBlockBase_SinglelineFieldSeparator_Category")]
        [DefaultValue(", ")]
        [Browsable(false)]
        [Editor(typeof(FieldSeparatorEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string SinglelineFieldSeparator
        {
            get
            {
                return this._singleLineFieldSeparator;
            }
            set
            {
                if (value != this._singleLineFieldSeparator)
                {
                    this._singleLineFieldSeparator = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the style to be used for separating fields, as allowable, from one another.
        /// </summary>
        [LocalizedCategoryAttribute(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Category")]
        [LocalizedDisplayNameAttribute(typeof(ListOfFields), "ListOfFields_SeparatorStyle_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Description")]
        [Browsable(false)]
        public FragmentStyle SeparatorStyle
        {
            // The style applied to the separators registered by the Append helpers.
            get
            {
                return this._separatorStyle;
            }
            set
            {
                if(this._separatorStyle != value)
                {
                    // The old style is unsubscribed before being replaced, so a discarded style no
                    // longer raises OnFragmentChanged on this block.
                    if (this._separatorStyle != null)
                    {
                        this._separatorStyle.FormatChanged -= new EventHandler(OnFragmentChanged);
                    }

                    this._separatorStyle = value;
                    if (this._separatorStyle != null)
                    {
                        this._separatorStyle.FormatChanged += new EventHandler(OnFragmentChanged);

                        // The new style is tied to this block's character style and registered as
                        // this block's "SeparatorStyle" property so designer edits on it are
                        // attributed here.
                        this._separatorStyle.Owner = this.CharacterStyle;

                        _separatorStyle.Container = this;
                        _separatorStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "SeparatorStyle");
                    }
                    // Layout is requested even when the new value is null; in that case no
                    // subscription or wiring is done.
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Always returns the localized resource, read on each get under the current UI culture,
        /// whatever was assigned through the inherited setter.
        /// </summary>
        [LocalizedDefaultValueAttribute(typeof(AddressBlockBase), "AddressBlockBase_DefaultDisplayName_Address_Block")]
        public override string DisplayName
        {
            get
            {
                return Resources.Localize.AddressBlockBase_DefaultDisplayName_Address_Block;
            }
        }

        /// <summary>
        /// In multiline mode the separator is Environment.NewLine, so each field goes on its own
        /// line; in single-line mode it is SinglelineFieldSeparator, for example ", ".
        /// </summary>
        private string FieldSeparator
        {
            get
            {
                return this.SingleLine ? this.SinglelineFieldSeparator : Environment.NewLine;
            }
        }

        /// <summary>
        /// Hides the inherited property with "new" only to mark it Browsable(false); both accessors
        /// forward to the base unchanged.
        /// </summary>
        [Browsable(false)]
        public new bool TreatConstantsAsMarkup
        {
            get
            {
                return base.TreatConstantsAsMarkup;
            }
            set
            {
                base.TreatConstantsAsMarkup = value;
            }
        }

        /// <summary>
        /// Applies only when the fragment is a FormatableStringFragment; any other fragment type is
        /// left as it is.
        /// </summary>
        private void FixAddressFragment(IFragment addressFragment)
        {
            FormatableStringFragment addressFrag = addressFragment as FormatableStringFragment;
            if (null != addressFrag)
            {
                // Trailing content is trimmed, and line breaks inside the street address become
                // the single-line separator, or an empty string in multiline mode.
                addressFrag.Trim = FormatableStringFragment.EnumTrim.End;
                addressFrag.LineBreakReplacement = this.SingleLine ? this.SinglelineFieldSeparator : String.Empty;
            }
        }

        #region fragment filers

        /// <summary>
        /// Adds the named property from PropertySource, then registers it with the override
        /// separator if one is given, or FieldSeparator otherwise. When AddField returns null
        /// nothing is registered and null is returned; the callers ignore the result.
        /// </summary>
        IFragment AppendProperty(FragmentCollection<Fragment> previousFragments, String propertyName, bool fixupAddress = false, String overrideSeparator = null)
        {
            IFragment fragmentForProperty = AddField(previousFragments, this.PropertySource, propertyName);
            if (fragmentForProperty != null)
            {
                if (fixupAddress)
                {
                    FixAddressFragment(fragmentForProperty);
                }
                // The fragment is cast with "as", so a fragment that does not implement
                // ICanHasSmartSeparator reaches AddSeperableFragment as null.
                AddSeperableFragment(fragmentForProperty as ICanHasSmartSeparator, overrideSeparator ?? FieldSeparator, this.SeparatorStyle);
            }
            return fragmentForProperty;
        }

        void AppendCountry(FragmentCollection<Fragment> previousFragments)
        {
            if (!this.IncludeCountry)
                return;
            AppendProperty(previousFragments, CountryStringPropName);
        }

        /// <summary>
        /// The isUS argument receives true for USEnglish, Aussie and German layouts. In those, when
        /// the block is multiline, the zip is registered with a space instead of a newline; in
        /// single-line mode FieldSeparator is always used.
        /// </summary>
        void AppendZip(FragmentCollection<Fragment> previousFragments, Boolean isUS)
        {
            if (!this.IncludeZip)
                return;
            String separator = isUS && this.Multiline ? " " : this.FieldSeparator;
            AppendProperty(previousFragments, this.ZipPropName, overrideSeparator: separator);
        }

        /// <summary>
        /// Only the Aussie layout passes isOz, which gives the state a space separator in multiline
        /// mode; every other caller gets FieldSeparator.
        /// </summary>
        void AppendState(FragmentCollection<Fragment> previousFragments, Boolean isOz = false)
        {
            if (!this.IncludeState)
                return;
            String separator = isOz && this.Multiline ? " " : this.FieldSeparator;
            AppendProperty(previousFragments, this.StatePropName, overrideSeparator: separator);
        }

        /// <summary>
        /// Only the zip-before-city branch (German and European formats) passes isEuro, which gives
        /// the city a space separator in multiline mode.
        /// </summary>
        void AppendCity(FragmentCollection<Fragment> previousFragments, Boolean isEuro = false)
        {
            if (!this.IncludeCity)
                return;
            String separator = isEuro && this.Multiline ? " " : this.FieldSeparator;
            AppendProperty(previousFragments, this.CityPropName, overrideSeparator: separator);
        }

        /// <summary>
        /// The street address is the only field passed through FixAddressFragment, because it may
        /// itself span several lines.
        /// </summary>
        void AppendStreetAddress(FragmentCollection<Fragment> previousFragments)
        {
            if (!this.IncludeStreetAddress)
                return;
            AppendProperty(previousFragments, this.StreetAddressPropName, fixupAddress: true);
        }

        void AppendCompany(FragmentCollection<Fragment> previousFragments)
        {
            if (!this.IncludeCompany)
                return;
            AppendProperty(previousFragments, this.CompanyPropName);
        }

        /// <summary>
        /// The web address is added as a whole component of HomePageType rather than as a property
        /// field, then registered with the normal field separator.
        /// </summary>
        void AppendWebAddress(FragmentCollection<Fragment> previousFragments)
        {
            if (!this.IncludeWebAddress)
                return;
            IFragment sepFragment = this.AddComponent(previousFragments, this.HomePageType);
            this.AddSeperableFragment(sepFragment as ICanHasSmartSeparator, this.FieldSeparator, this.SeparatorStyle);
        }
        #endregion

        #region layout helpers

        /// <summary>
        /// The separable registrations are cleared first so fragments from an earlier pass are not
        /// configured again. Order is company, street, then zip and city (German or European) or
        /// city, state and zip (all others), then country and web address. ConfigureSmartSeparators
        /// runs last, once every fragment has been registered.
        /// </summary>
        private void LayoutGeneral(FragmentCollection<Fragment> previousFragments, bool isUS = false, bool isEuro = false, bool isOz = false, bool isGerman = false)
        {
            this.ClearSeperableFragments();
            this.AppendCompany(previousFragments);
            this.AppendStreetAddress(previousFragments);
            // This branch never calls AppendState, so IncludeState has no effect for German,
            // Dutch, French and European formats, matching LayoutProperties, which hides it for
            // them.
            if (isEuro || isGerman)
            {
                // isGerman is passed as the isUS argument. Multiline German therefore gives zip "
                // " and city " ", while European gives zip a newline and city " ".
                this.AppendZip(previousFragments, isGerman);
                this.AppendCity(previousFragments, isEuro: true);
            }
            else
            {
                this.AppendCity(previousFragments);
                this.AppendState(previousFragments, isOz: isOz);
                // Trace for multiline: US gives city newline, state newline, zip " "; Aussie gives
                // city newline, state " ", zip " "; UK gives newline to all three.
                this.AppendZip(previousFragments, isUS: isUS || isOz);
            }
            this.AppendCountry(previousFragments);
            this.AppendWebAddress(previousFragments);
            this.ConfigureSmartSeparators();
        }

        private void LayoutUSEnglish(FragmentCollection<Fragment> previousFragments)
        {
            this.LayoutGeneral(previousFragments, isUS: true);
        }

        /// <summary>
        /// UK differs from US only in that the zip keeps FieldSeparator in multiline mode; isUS
        /// false is also the parameter's default.
        /// </summary>
        private void LayoutUKEnglish(FragmentCollection<Fragment> previousFragments)
        {
            this.LayoutGeneral(previousFragments, isUS: false);
        }

        private void LayoutEuropean(FragmentCollection<Fragment> previousFragments)
        {
            this.LayoutGeneral(previousFragments, isUS: false, isEuro: true);
        }

        private void LayoutGerman(FragmentCollection<Fragment> previousFragments)
        {
            this.LayoutGeneral(previousFragments, isUS: false, isGerman: true);
        }

        private void LayoutAussie(FragmentCollection<Fragment> previousFragments)
        {
            this.LayoutGeneral(previousFragments, isUS: false, isOz: true);
        }
        #endregion

        /// <summary>
        /// An override of the {see:BaseComponent.OnLayout()} method that will contain the logic for laying out the overall elements of the {see:AddressBlockBase}.
        /// </summary>
        protected override void OnLayout()
        {
            // Layout runs only outside another pass, with a part that has a designer, and when
            // CustomLayout is off; with CustomLayout the user-edited content is left untouched.
            if (this._inLayout)
                return;
            if (this.Part == null)
                return;
            if (this.Part.Designer == null)
                return;
            if (CustomLayout)
                return;
            this._inLayout = true;
            // Change notifications are held back while the content is emptied and refilled, and
            // are resumed in the finally block even if a layout step throws.
            SuspendChangeNotifications();
            try
            {
                // The current fragments are cloned before the content is cleared, so the copy can
                // still be passed to every Append helper as previousFragments.
                FragmentCollection<Fragment> previousFragments = (FragmentCollection<Fragment>)this.Content.Fragments.Clone();
                this.Content.Fragments.Clear();

                switch (this.Format)
                {
                    case AddressFormat2.USEnglish:
                        this.LayoutUSEnglish(previousFragments);
                        break;
                    case AddressFormat2.UKEnglish:
                        this.LayoutUKEnglish(previousFragments);
                        break;
                    case AddressFormat2.German:
                        this.LayoutGerman(previousFragments);
                        break;
                    case AddressFormat2.French:
                    case AddressFormat2.Dutch:
                    case AddressFormat2.European:
                        this.LayoutEuropean(previousFragments);
                        break;
                    case AddressFormat2.Aussie:
                        this.LayoutAussie(previousFragments);
                        break;
                    // A Format value outside the enum leaves the content empty, because it has
                    // already been cleared above.
                    default:
                        break;
                }
            }
            finally
            {
                ResumeChangeNotifications();
                this._inLayout = false;
                // Only a PlainTextPart gets an explicit change notification after the pass; other
                // parts get none from here.
                if (Part is PlainTextPart)
                {
                    FireChanged();
                }
            }
        }

        #endregion

        #region smart tag

        /// <summary>
        /// An override of the property that grabs shows whether or not there is a DOM representation of Smart Tags for this class.
        /// </summary>
        /// <remarks>The default is to return <code>false</code> because none of these blocks currently utilize smart tags.</remarks>
        /// <seealso cref="IDOMComponent"/>
        /// <seealso cref="DOM.Rtf.SmartTag"/>
        /// <seealso cref="BaseComponent"/>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool HasSmartTag
        {
            // Always false, so the designer finds no DOM smart tag for any address block.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// An override of the property that determines if the smart tag should be present once a component is created.
        /// </summary>
        /// <remarks>The default is to return <code>false</code> because none of these blocks currently utilize smart tags.</remarks>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShowSmartTagOnNew
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// An override of the abstract method that is used to set the built-in tag for the component for the developer at the specified position.
        /// </summary>
        /// <param name="top">Vertical position of where to show dialog</param>
        /// <param name="left">Horizontal position of where to show dialog</param>
        /// <returns>Assumption is that the execution result was OK.</returns>
        /// <remarks>Allows quick access for the developer to configure the component rather than relying on the Properties window.</remarks>
        public override DialogResult ShowSmartTag(int top, int left)
        {
            // Returns OK without showing any dialog; top and left are not used.
            return DialogResult.OK;
        }

        /// <summary>
        /// An override of the abstract method that is used to set the built-in tag for the component for the developer at the default position.
        /// </summary>
        /// <returns>Assumption is that the execution result was OK.</returns>
        /// <remarks>Allows quick access for the developer to configure the component rather than relying on the Properties window.</remarks>
        public override DialogResult ShowSmartTag()
        {
            // Also returns OK without showing anything.
            return DialogResult.OK;
        }

        #endregion

        #region design properties

        /// <summary>
        /// Gets the property of {see:ClonableObject} that represents all properties which should be shown for this
        /// component in the designer
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignPropertyCollection LayoutProperties
        {
            get
            {
                // A new collection is built on each get, so it always reflects the current Format,
                // Multiline and CustomLayout.
                DesignPropertyCollection descriptors = new DesignPropertyCollection();
                if (CustomLayout)
                {
                    // With a custom layout only the raw Content is editable; none of the format
                    // settings are offered.
                    descriptors.AddProperty(this, "Content");
                }
                else
                {               
                    descriptors.AddProperty(this, "Format");
                    descriptors.AddProperty(this, "Multiline");
                    descriptors.AddProperty(this, "IncludeCompany");
                    descriptors.AddProperty(this, "IncludeStreetAddress");
                    descriptors.AddProperty(this, "IncludeCity");
                    // IncludeState is hidden for the zip-before-city formats. For example, German
                    // multiline yields eight entries: Format, Multiline, IncludeCompany,
                    // IncludeStreetAddress, IncludeCity, IncludeZip, IncludeCountry and
                    // IncludeWebAddress.
                    switch (this.Format)
                    {
                        case AddressFormat2.German:
                        case AddressFormat2.Dutch:
                        case AddressFormat2.French:
                        case AddressFormat2.European:
                            break;
                        default:
                            descriptors.AddProperty(this, "IncludeState");
                            break;
                    }
                    descriptors.AddProperty(this, "IncludeZip");
                    descriptors.AddProperty(this, "IncludeCountry");
                    descriptors.AddProperty(this, "IncludeWebAddress");
                    // The separator text and its style are offered only in single-line mode, the
                    // only mode in which FieldSeparator uses them.
                    if (!Multiline)
                    {
                        descriptors.AddProperty(this, "SinglelineFieldSeparator");
                        descriptors.AddProperty(this, "SeparatorStyle");
                    }
                }
                return descriptors;
            }
        }

        /// <summary>
        /// Gets the collection of properties from {={see:BaseComponent.DynamicProperties}=} and adds {see:AddressBlockBase.LayoutProperties} to it.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override DesignPropertyCollection DynamicProperties
        {
            get
            {
                // The layout descriptors are appended after whatever the base reports.
                DesignPropertyCollection descriptors = base.DynamicProperties;
                descriptors.AddRange(this.LayoutProperties);
                return descriptors;
            }
        }
        #endregion

        #region to overide from field

        /// <summary>
        /// Only forwards to the base; the override exists to mark Content XmlIgnore and
        /// Browsable(false) on this type.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override ExpandableFieldPart Content
        {
            get
            {
                return  base.Content;
            }
            set
            {
                base.Content = value;
            }
        }
        #endregion

        #region DOM Methods

        /// <summary>
        /// Updates the RTF Document in DOM with the current property values of the component.
        /// </summary>
        /// <param name="doc">The document to update.</param>
        public override void UpdateDom(RtfDocument doc)
        {
            // The base content is written first, then the separator style's own formatting; the
            // style is skipped when null, as it can be after the copy constructor.
            base.UpdateDom(doc);
            if (null != this.SeparatorStyle)
            {
                this.SeparatorStyle.UpdateDom(doc);
            }
        }

        #endregion
    }
}
