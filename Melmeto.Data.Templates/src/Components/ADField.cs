/*
 * Represents one Active Directory attribute of the message sender inside a template and writes its
 * value when the template is rendered. In design mode Render writes the attribute name in braces
 * as a placeholder. In other modes RenderFinal asks the RenderedImprint for the value, applies the
 * default, drops blanks on request, and writes the prefix, the formatted value and the suffix in
 * that order. Every settable property calls FireChanged after storing its value, and each assigned
 * prefix or suffix style is hooked to OnStyleChanged. Prefix and Suffix reach XML only through
 * Base64-wrapped shadow properties.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Components.Base;
using Melmeto.Data.Templates.Components.Base.Interfaces;
using Melmeto.Data.Templates.Formatting;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates.Resources;

#endregion

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// This component holds a reference to a field in Active Directories storage over users.
    /// </summary>
    [Serializable]
    [Obsolete("Use the newer class 'NewADField'")]
    [SupportedProducts(SupportedProductFlags.None)]
    [InsertableComponent("ADField", "Melmeto.Data.Templates.Components.ADField")]
    public sealed class ADField : InsertableComponent, IInsertableComponent, IFragmentEditor, ICopy<ADField>
    {
        /// <summary>
        /// Raw backing store. Changes that must be reported go through the properties, which call
        /// FireChanged. Apart from the Field setter, only CopyFrom assigns _field directly.
        /// </summary>
        private string _defaultValue;
        private string _field;
        private string _format;
        private string _lineBreakReplacement;
        private string _prefix;
        /// <summary>
        /// The prefix style and the suffix style stay null after the parameterless constructor. The
        /// PartBase constructor gives each one a new FragmentStyle.
        /// </summary>
        private FragmentStyle _prefixStyle;
        private string _suffix;
        private FragmentStyle _suffixStyle;
        private bool _treatAsMarkup;

        /// <summary>
        /// Read from Localize once, when the instance is built. The DisplayName override always
        /// returns this value.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.ADField_DefaultDisplayName_Sender_AD_Field;
        private FormatableStringFragment.EnumChangeCase _changeCase;
        private FormatableStringFragment.EnumTrim _trim;
        /// <summary>
        /// Starts true to match the DefaultValue(true) attribute on OutputIfEmpty, so a blank field
        /// is still written unless HideIfBlank is set.
        /// </summary>
        private bool _outputIfEmpty = true;

        /// <summary>
        /// Leaves both styles null, unlike the PartBase constructor.
        /// </summary>
        public ADField()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// The styles are assigned through their setters, which subscribe OnStyleChanged and set
        /// each style's Owner, Container and ContainerProperty.
        /// </summary>
        public ADField(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            PrefixStyle = new FragmentStyle();
            SuffixStyle = new FragmentStyle();
        }

        /// <summary>
        /// Sets no display name or styles here. Any copying of state happens in the base
        /// constructor.
        /// </summary>
        public ADField(InsertableComponent other) : base(other)
        {
        }

        /// <summary>
        /// Applied only to the value, through FormatHelpers.FormatString in RenderFinal. The prefix
        /// and suffix are not affected.
        /// </summary>
        [LocalizedDisplayName(typeof(ADField), "ADField_Case_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_Case_Description")]
        [DefaultValue(FormatableStringFragment.EnumChangeCase.Leave)]
        [LocalizedCategory(typeof(ADField), "ADField_Case_Category")]
        [TypeConverter(typeof(EnumConverter<FormatableStringFragment.EnumChangeCase>))]
        public FormatableStringFragment.EnumChangeCase Case
        {
            get { return _changeCase; }
            set
            {
                _changeCase = value;
                FireChanged();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public override string Category
        {
            get { return Localize.ADField_Category_Message_Sender + "." + Localize.ADField_Category_Other_AD_Fields; }
        }

        [LocalizedDisplayName(typeof(ADField), "ADField_DefaultValue_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_DefaultValue_Description")]
        [DefaultValue("")]
        [LocalizedCategory(typeof(ADField), "ADField_DefaultValue_Category")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                FireChanged();
            }
        }

        public override string Description
        {
            get { return Localize.ADField_Description_Represents_custom_field_from_the_AD; }
        }

        /// <summary>
        /// Default display name for ADField
        /// </summary>
        [LocalizedDefaultValue(typeof(ADField), "ADField_DefaultDisplayName_Sender_AD_Field")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>
        /// Name of the field in Active Directory
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        [LocalizedDisplayName(typeof(ADField), "ADField_Field_DisplayName")]
        [LocalizedCategory(typeof(ADField), "ADField_Field_Category")]
        [LocalizedDescription(typeof(ADField), "ADField_Field_Description")]
        [Editor(typeof(ADAttributeAsStringPickerUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ADAttributeTypeConverter))]
        public string Field
        {
            get { return _field; }
            set
            {
                // A display name that mirrors the old attribute name is cleared first, so the
                // check below can replace it with the new name. A display name that matches
                // neither the old field nor the default is kept.
                if (DisplayName == _field)
                {
                    DisplayName = string.Empty;
                }

                _field = value;
                if (DisplayName == _defaultDisplayName || string.IsNullOrEmpty(DisplayName))
                {
                    DisplayName = _field;
                }

                FireChanged();
            }
        }

        /// <summary>
        /// Browsable(false), so it can be set only in code or XML. It is passed as the last
        /// argument to FormatHelpers.FormatString.
        /// </summary>
        [LocalizedDisplayName(typeof(ADField), "ADField_Format_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_Format_Description")]
        [DefaultValue("")]
        [LocalizedCategory(typeof(ADField), "ADField_Format_Category")]
        [Browsable(false)]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
                FireChanged();
            }
        }

        /// <summary>
        /// A constant true that is excluded from XML and designer serialization, so it never
        /// round-trips.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasSmartTag
        {
            get
            {
                return true;
            }
        }

        [LocalizedDisplayName(typeof(ADField), "ADField_HideIfBlank_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_HideIfBlank_Description")]
        [DefaultValue(false)]
        [TypeConverter(typeof(BoolTypeConverter))]
        [LocalizedCategory(typeof(ADField), "ADField_HideIfBlank_Category")]
        [XmlIgnore]
        public bool HideIfBlank
        {
            // Stored only as the inverse of OutputIfEmpty and marked XmlIgnore, so only
            // OutputIfEmpty is serialized. Setting it raises the change through the OutputIfEmpty
            // setter.
            get { return !OutputIfEmpty; }
            set
            {
                OutputIfEmpty = !value;
            }
        }

        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        /// <summary>
        /// Handed to FormatHelpers.FormatString together with Trim, Case and Format. It shapes the
        /// value but not the prefix or suffix.
        /// </summary>
        [LocalizedDisplayName(typeof(ADField), "ADField_LineBreakReplacement_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_LineBreakReplacement_Description")]
        [DefaultValue("")]
        [LocalizedCategory(typeof(ADField), "ADField_LineBreakReplacement_Category")]
        public string LineBreakReplacement
        {
            get
            {
                return _lineBreakReplacement;
            }
            set
            {
                _lineBreakReplacement = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Should output a field when field value is empty
        /// </summary>
        [LocalizedDisplayName(typeof(ADField), "ADField_OutputIfEmpty_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_OutputIfEmpty_Description")]
        [DefaultValue(true)]
        [LocalizedCategory(typeof(ADField), "ADField_OutputIfEmpty_Category")]
        [Browsable(false)]
        public bool OutputIfEmpty
        {
            get
            {
                return _outputIfEmpty;
            }
            set
            {
                _outputIfEmpty = value;
                FireChanged();
            }
        }

        [LocalizedDescription(typeof(ADField), "ADField_Prefix_Description")]
        [DefaultValue("")]
        [LocalizedCategory(typeof(ADField), "ADField_Prefix_Category")]
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Prefix
        {
            get
            {
                return _prefix;
            }
            set
            {
                _prefix = value;
                FireChanged();
            }
        }

        /// <summary>
        /// The serialized form of Prefix: the text is encoded as UTF-16 (Encoding.Unicode),
        /// converted to Base64 and wrapped in =?B? and ?=. For Prefix "A" the bytes 41 00 give
        /// "QQA=", which is stored as "=?B?QQA=?=". A null or empty Prefix is stored as an empty
        /// string.
        /// </summary>
        [XmlElement(ElementName = "Prefix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PrefixSerialization
        {
            get
            {
                return !string.IsNullOrEmpty(Prefix)
                    ? string.Format(
                        "=?B?{0}?=",
                        Convert.ToBase64String(Encoding.Unicode.GetBytes(Prefix)))
                    : string.Empty;
            }
            set
            {
                // Null or empty input sets the prefix to an empty string rather than null.
                if (string.IsNullOrEmpty(value))
                {
                    Prefix = string.Empty;
                }
                else
                {
                    // Only values that carry both markers are decoded. Substring(4, Length - 6)
                    // drops the four-character head and the two-character tail, so "=?B?QQA=?="
                    // (10 characters) gives "QQA=" and then "A". Any other text is used as a plain
                    // prefix. Invalid Base64 between the markers makes Convert.FromBase64String
                    // throw a FormatException.
                    if (value.StartsWith("=?B?", StringComparison.Ordinal) &&
                        value.EndsWith("?=", StringComparison.Ordinal))
                    {
                        Prefix =
                            Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                    }
                    else
                    {
                        Prefix = value;
                    }
                }
            }
        }

        [LocalizedDisplayName(typeof(ADField), "ADField_PrefixStyle_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_PrefixStyle_Description")]
        [LocalizedCategory(typeof(ADField), "ADField_PrefixStyle_Category")]
        public FragmentStyle PrefixStyle
        {
            get
            {
                return _prefixStyle;
            }
            set
            {
                // The old style is unhooked first, so a replaced style no longer raises
                // OnStyleChanged for this field.
                if (_prefixStyle != null)
                {
                    _prefixStyle.FormatChanged -= OnStyleChanged;
                }

                _prefixStyle = value;
                // A new style is bound to this field's CharacterStyle as its owner and to the
                // PrefixStyle property as its container. FireChanged runs only for a non-null
                // style, so clearing the style, as Dispose does, raises no change.
                if (_prefixStyle != null)
                {
                    _prefixStyle.FormatChanged += OnStyleChanged;
                    _prefixStyle.Owner = CharacterStyle;
                    _prefixStyle.Container = this;
                    _prefixStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "PrefixStyle");
                    FireChanged();
                }
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public bool ShowSmartTagOnNew
        {
            get
            {
                return true;
            }
        }

        [LocalizedDescription(typeof(ADField), "ADField_Suffix_Description")]
        [DefaultValue("")]
        [LocalizedCategory(typeof(ADField), "ADField_Suffix_Category")]
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Suffix
        {
            get
            {
                return _suffix;
            }
            set
            {
                _suffix = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Uses the same =?B? Base64 UTF-16 wrapping as PrefixSerialization, applied to Suffix.
        /// </summary>
        [XmlElement(ElementName = "Suffix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SuffixSerialization
        {
            get
            {
                return !string.IsNullOrEmpty(Suffix)
                    ? string.Format(
                        "=?B?{0}?=",
                        Convert.ToBase64String(Encoding.Unicode.GetBytes(Suffix)))
                    : string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Suffix = string.Empty;
                }
                else
                {
                    // Decoding mirrors PrefixSerialization: a wrapped value is Base64 UTF-16, and
                    // anything else is used as it is.
                    if (value.StartsWith("=?B?", StringComparison.Ordinal) &&
                        value.EndsWith("?=", StringComparison.Ordinal))
                    {
                        Suffix =
                            Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                    }
                    else
                    {
                        Suffix = value;
                    }
                }
            }
        }

        [LocalizedDisplayName(typeof(ADField), "ADField_SuffixStyle_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_SuffixStyle_Description")]
        [LocalizedCategory(typeof(ADField), "ADField_SuffixStyle_Category")]
        public FragmentStyle SuffixStyle
        {
            get
            {
                return _suffixStyle;
            }
            set
            {
                // Follows the same hooking rules as PrefixStyle, with ContainerProperty naming
                // SuffixStyle.
                if (_suffixStyle != null)
                {
                    _suffixStyle.FormatChanged -= OnStyleChanged;
                }

                _suffixStyle = value;
                if (_suffixStyle != null)
                {
                    _suffixStyle.FormatChanged += OnStyleChanged;
                    _suffixStyle.Owner = CharacterStyle;
                    _suffixStyle.Container = this;
                    _suffixStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "SuffixStyle");
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Passed to both RenderPrePostFix calls and to RenderValue in RenderFinal. The attribute
        /// ties it to HTML and HTML5 output.
        /// </summary>
        [LocalizedDisplayName(typeof(ADField), "ADField_TreatAsMarkup_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_TreatAsMarkup_Description")]
        [DefaultValue(false)]
        [LocalizedCategory(typeof(ADField), "ADField_TreatAsMarkup_Category")]
        [FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Html5)]
        [TypeConverter(typeof(BoolTypeConverter))]
        public bool TreatAsMarkup
        {
            get
            {
                return _treatAsMarkup;
            }
            set
            {
                _treatAsMarkup = value;
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(ADField), "ADField_Trim_DisplayName")]
        [LocalizedDescription(typeof(ADField), "ADField_Trim_Description")]
        [DefaultValue(FormatableStringFragment.EnumTrim.None)]
        [LocalizedCategory(typeof(ADField), "ADField_Trim_Category")]
        [TypeConverter(typeof(EnumConverter<FormatableStringFragment.EnumTrim>))]
        public FormatableStringFragment.EnumTrim Trim
        {
            get { return _trim; }
            set
            {
                _trim = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Goes through the copy constructor. CreateFragment, by contrast, would give a new field
        /// with default values.
        /// </summary>
        public override object Clone()
        {
            return new ADField(this);
        }

        /// <summary>
        /// Assigning _field directly skips the Field setter, so the display-name adjustment does
        /// not run during a copy. Every other assignment goes through a setter and raises
        /// FireChanged. HideIfBlank needs no copy because it is derived from OutputIfEmpty.
        /// </summary>
        public void CopyFrom(ADField other)
        {
            base.CopyFrom(other);
            _field = other._field;
            Case = other.Case;
            Trim = other.Trim;
            Format = other.Format;
            Prefix = other.Prefix;
            Suffix = other.Suffix;
            OutputIfEmpty = other.OutputIfEmpty;
            DefaultValue = other.DefaultValue;
            LineBreakReplacement = other.LineBreakReplacement;
            // The styles are cloned so the two fields never share or cross-subscribe a style; a
            // null style (parameterless constructor) stays null.
            PrefixStyle = other.PrefixStyle == null ? null : other.PrefixStyle.Clone() as FragmentStyle;
            SuffixStyle = other.SuffixStyle == null ? null : other.SuffixStyle.Clone() as FragmentStyle;
            TreatAsMarkup = other.TreatAsMarkup;
        }

        /// <summary>
        /// Builds a new field with default values for the given part. Nothing is copied from this
        /// instance.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new ADField(part);
        }

        public DialogResult ShowSmartTag(int top, int left)
        {
            return DialogResult.OK;
        }

        /// <summary>
        /// Opens the property editor on Field. Returns OK when Fragment.EditProperty returns true
        /// and Cancel otherwise.
        /// </summary>
        public DialogResult ShowSmartTag()
        {
            if (Fragment.EditProperty(this, GetType().GetProperty("Field")))
            {
                return DialogResult.OK;
            }

            return DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            // Setting both styles to null through their setters unsubscribes OnStyleChanged.
            // Because the setters fire no change for null, disposal raises no change event.
            if (disposing)
            {
                // dispose managed resources
                SuffixStyle = null;
                PrefixStyle = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A non-ADField argument becomes null here. CopyFrom dereferences it, so such a call
        /// throws.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as ADField);
        }

        /// <summary>
        /// Records the attribute this field reads in imprint.UsedProperties. RenderFinal later
        /// requests the value with an AdFieldPropertyInfo built from the same Field name and the
        /// source "AD".
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            var info = new AdFieldPropertyInfo(Field) { UserPropertySource = "AD", UserProperty = Field, ADField = Field };
            imprint.UsedProperties.Add(info);
        }

        public override void Render(IMelmetoTextWriter writer)
        {
            // A null writer means nothing is written, and no exception is thrown.
            if (writer == null)
            {
                return;
            }

            using (new Encapsulator(writer, this, "<span>"))
            {
                // The doubled braces are literal, so Field "department" writes "{department}".
                // With no Field, the display name goes inside the braces instead. The write
                // happens inside the lifetime of the Encapsulator.
                writer.Write(string.Format("{{{0}}}", string.IsNullOrEmpty(Field) ? DisplayName : Field));
            }
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // Design mode shows only the placeholder. imprint is read before any check, so it must
            // not be null.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                Render(writer);
            }
            else
            {
                var info = new AdFieldPropertyInfo(Field) { UserProperty = Field, UserPropertySource = "AD" };
                var value = imprint.GetStringValue(info);
                var stringValue = FormatHelpers.ReplaceWithDefaultIfBlank(value, DefaultValue);

                // A blank result with HideIfBlank set returns before anything is written, so the
                // prefix and suffix are dropped as well. With OutputIfEmpty true, they are still
                // written around an empty value.
                if (string.IsNullOrEmpty(stringValue) && HideIfBlank)
                {
                    return;
                }

                // The prefix and suffix are written unformatted, each in its own style. Trim,
                // Case, Format and LineBreakReplacement apply only to the value, which is written
                // in CharacterStyle.
                FormatableStringFragment.RenderPrePostFix(imprint, writer, TreatAsMarkup, Prefix, PrefixStyle);
                stringValue = FormatHelpers.FormatString(stringValue, LineBreakReplacement, Trim, Case, Format);
                FormatableStringFragment.RenderValue(writer, stringValue, TreatAsMarkup, CharacterStyle);
                FormatableStringFragment.RenderPrePostFix(imprint, writer, TreatAsMarkup, Suffix, SuffixStyle);
            }
        }
    }
}
