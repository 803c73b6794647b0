/*
 * Holds the settings shared by template components that render one directory attribute, and writes
 * that attribute's value with an optional prefix, suffix, default text, case, trim, format and
 * line-break handling. Choosing an attribute through ADField stores its name, built-in type and
 * syntax together and may rename the component. PreRenderFinal then adds that attribute to the
 * imprint's used properties, and RenderFinal reads it back, choosing a typed read outside design
 * mode. Prefix and suffix text reach XML only through PrefixSerialization and SuffixSerialization,
 * as Base64 wrapped in =?B? and ?=, and plain values are also accepted on load. The two
 * FragmentStyle objects are wired by their setters, given class styles by OnSetContainer, and
 * detached in Dispose by assigning null.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Components.Base;
using Melmeto.DirectoryServices.UI;
using System.DirectoryServices.ActiveDirectory;
using System.ComponentModel;
using Melmeto.Data.Templates.Formatting;
using Melmeto.Data.Templates.Interfaces;
using System.Globalization;

namespace Melmeto.Data.Templates.Components
{
	/// <summary>
	/// Base class for any component that displays an AD Field in some way.
	/// </summary>
	[Serializable]
	[XmlType("ADFieldBase2")]
    [XmlRoot("ADFieldBase2")]
    public abstract class ADFieldBase : InsertableComponent, IFragmentEditor, ICopy<ADFieldBase>, IHavePrefix, IHaveSuffix, ICanHideIfBlank
	{
        #region Member variables

        /// <summary>
        /// Attribute name used as the lookup key at render time and compared with DisplayName when
        /// renaming; written by both the Field and ADField setters.
        /// </summary>
        private string _field;
		private FormatableStringFragment.EnumChangeCase _changeCase;
		private FormatableStringFragment.EnumTrim _trim;
		private string _format;
		/// <summary>
		/// Starts true, so a blank value still produces prefix and suffix until HideIfBlank is
		/// switched on.
		/// </summary>
		private bool _outputIfEmpty = true;
		private string _prefix;
		private string _suffix;
		private string _lineBreakReplacement;
		private string _defaultValue;
		private FragmentStyle _prefixStyle;
		private FragmentStyle _suffixStyle;
		private bool _treatAsMarkup;
		private string _errorText;
        /// <summary>
        /// Written only by the ADField setter, which fills _adFieldType and _syntax from the same
        /// object; setting Field alone leaves these three as they were.
        /// </summary>
        private AttributeQueryProperty _adField;
        private Type _adFieldType;
        private ActiveDirectorySyntax _syntax;

		#endregion

		#region Constructor

		/// <summary>
		/// ADFieldBase constructor
		/// </summary>
		protected ADFieldBase()
		{
			// Assigning through the setters rather than the fields subscribes OnStyleChanged and
			// links each new style to this component.
			DisplayName = TheDefaultDisplayName;
			PrefixStyle = new FragmentStyle();
			SuffixStyle = new FragmentStyle();
		}

		/// <summary>
		/// ADFieldBase constructor
		/// </summary>
		/// <param name="part"></param>
		protected ADFieldBase(PartBase part)
			: base(part)
		{
			// Same style setup as the parameterless constructor, done after the base constructor
			// has run with the part.
			DisplayName = TheDefaultDisplayName;
			PrefixStyle  = new FragmentStyle();
			SuffixStyle  = new FragmentStyle();
		}

		/// <summary>
		/// ADFieldBase copy constructor
		/// </summary>
		/// <param name="other"></param>
		protected ADFieldBase(ADFieldBase other) : base(other)
		{
		}

		#endregion

		#region Copy methods

		/// <summary>
		/// Copy from other
		/// </summary>
		/// <param name="other"></param>
		public void CopyFrom(ADFieldBase other)
		{
			// Copies the base state first; the assignments below then go through this class's
			// setters, each of which calls FireChanged.
			base.CopyFrom(other);
			// Written directly to skip the Field setter's DisplayName adjustment; the ADField
			// assignment at the end can still rename the component when other.ADField is not null.
			_field = other._field;
			Case = other.Case;
			Trim = other.Trim;
			Format = other.Format;
			Prefix = other.Prefix;
			Suffix = other.Suffix;
			OutputIfEmpty = other.OutputIfEmpty;
			DefaultValue = other.DefaultValue;
			LineBreakReplacement = other.LineBreakReplacement;
			// Cloned so the copy gets its own style objects; the setter unsubscribes the current
			// style and subscribes to the clone.
			PrefixStyle = other.PrefixStyle.Clone() as FragmentStyle;
			PrefixExcludesFieldStyle = other.PrefixExcludesFieldStyle;
			SuffixStyle = other.SuffixStyle.Clone() as FragmentStyle;
			TreatAsMarkup = other.TreatAsMarkup;
			// The setter ignores a null ADField, so in that case _adFieldType and _syntax keep
			// this instance's values while _field already holds other's name.
			ADField = other.ADField;
		}

		/// <summary>
		/// Inner copy implementation
		/// </summary>
		/// <param name="other"></param>
		protected abstract override void InternalCopyFrom(object other);

		/// <summary>
		/// Creates a copy of this component
		/// </summary>
		/// <returns></returns>
		public abstract override object Clone();

		#endregion

		#region Component description

		/// <summary>
		/// Category of the component
		/// </summary>
		public abstract override string Category { get; }

		/// <summary>
		/// Description of the component
		/// </summary>
		public abstract override string Description { get; }

		/// <summary>
		/// Icon of the component
		/// </summary>
		public abstract override Icon Icon { get; }

		/// <summary>
		/// Creates the fragment for the given part
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public abstract override IFragment CreateFragment(PartBase part);

		#endregion

		#region Public properties

        /// <summary>
        /// AD Attribute that's attached to the designer user interface but not serialized
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_Field_DisplayName")]
        [LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Field_Category")]
        [LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Field_Description")]
        [Editor(typeof(ADAttributePickerUITypeEditor), typeof(UITypeEditor))]
        [WebDesigner("Melmeto.WebConsole.Models.PropertyEditor.Designers.ADFieldDesigner")]
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.CustomPropertyEditorModel`1")]
        [TypeConverter(typeof(ADAttributeTypeConverter))]
        public AttributeQueryProperty ADField
        {
            get
            {
                return _adField;
            }
            set
            {
                // A null value leaves the current attribute, type and syntax in place and raises
                // no change.
                if (value == null)
                    return;

                // If the display name only mirrors the old attribute name, it is cleared so the
                // check below can replace it with the new one. For example, DisplayName "mail"
                // with _field "mail" becomes "telephoneNumber" when that attribute is chosen,
                // while a custom name such as "Work email" is kept.
                if (DisplayName == _field)
                    DisplayName = string.Empty;

                _adField = value;
                _field = value.PropertyName;
                // Type and syntax are captured here for PreRenderFinal and RenderFinal, which pass
                // them to the imprint and use the type to choose an int, bool or string read.
                _adFieldType = value.GetBuiltInType();
                _syntax = value.Syntax;

                // Also renames a component that still carries the default name set in the
                // constructor.
                if (DisplayName == TheDefaultDisplayName || string.IsNullOrEmpty(DisplayName))
                    DisplayName = _field;

                FireChanged();
            }
        }

		/// <summary>
		/// The AD Field that should be displayed, as a string
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_Field_DisplayName")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Field_Category")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Field_Description")]
		[Editor(typeof(ADAttributeAsStringPickerUITypeEditor), typeof(UITypeEditor))]
        [WebDesigner("Melmeto.WebConsole.Models.PropertyEditor.Designers.ADFieldDesigner")]
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.CustomPropertyEditorModel`1")]
        [TypeConverter(typeof(ADAttributeTypeConverter))]
		[Browsable(false)]
		public string Field
		{
			get
			{
				return _field;
			}
			set
			{
				// Same renaming rule as the ADField setter, but only the name changes; type and
				// syntax stay from the last ADField assignment.
				if (DisplayName == _field)
					DisplayName = string.Empty;

				_field = value;

				if (DisplayName == TheDefaultDisplayName || string.IsNullOrEmpty(DisplayName))
					DisplayName = _field;

				FireChanged();
			}
		}
        /// <summary>
        /// Built-in type of the attribute last set through ADField; it stays null until then, which
        /// sends RenderFinal to the string read.
        /// </summary>
        [Browsable(false)]
        public Type ADFieldType
        {
            get
            {
                return _adFieldType;
            }
        }
        /// <summary>
        /// Syntax of the attribute last set through ADField, passed to the imprint with each
        /// property lookup.
        /// </summary>
        [Browsable(false)]
        public ActiveDirectorySyntax Syntax
        {
            get
            {
                return _syntax;
            }
        }

        /// <summary>
        /// Display as markup
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_TreatAsMarkup_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_TreatAsMarkup_Description")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_TreatAsMarkup_Category")]
		[DefaultValue(false)]
		[TypeConverter(typeof(BoolTypeConverter))]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.PlainText)]
		public bool TreatAsMarkup
		{
			get
			{
				return _treatAsMarkup;
			}
			set
			{
				// Passed to every FormatableStringFragment call in RenderFinal, covering prefix,
				// value and suffix alike.
				_treatAsMarkup = value;
				FireChanged();
			}
		}

		/// <summary>
		/// String case handling
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_Case_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Case_Description")]
		[DefaultValue(FormatableStringFragment.EnumChangeCase.Leave)]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Case_Category")]
		[TypeConverter(typeof(EnumConverter<FormatableStringFragment.EnumChangeCase>))]
		public FormatableStringFragment.EnumChangeCase Case
		{
			get
			{
				return _changeCase;
			}
			set
			{
				_changeCase = value;
				FireChanged();
			}
		}

		/// <summary>
		/// String trimming handling
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_Trim_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Trim_Description")]
		[DefaultValue(FormatableStringFragment.EnumTrim.None)]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Trim_Category")]
		[TypeConverter(typeof(EnumConverter<FormatableStringFragment.EnumTrim>))]
		public FormatableStringFragment.EnumTrim Trim
		{
			get
			{
				return _trim;
			}
			set
			{
				_trim = value;
				FireChanged();
			}
		}

		/// <summary>
		/// Formatstring to be applied
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_Format_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Format_Description")]
		[DefaultValue("")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Format_Category")]
        [Browsable(false)]

        public string Format
		{
			get
			{
				return _format;
			}
			set
			{
				// Format string handed to FormatHelpers.FormatString at render time; hidden from
				// the property grid.
				_format = value;
				FireChanged();
			}
		}

		/// <summary>
		/// Text to display before field
		/// </summary>
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Prefix_Description")]
		[DefaultValue("")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Prefix_Category")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

		// ADFields Output Prefix with the same style as the components' by default;
        // If PrefixExcludesFieldStyle is true, use Prefix:Style instead
        [Browsable(false)]
		public bool PrefixExcludesFieldStyle { get; set; }

        /// <summary>
        /// XML-only view of Prefix. Prefix itself is XmlIgnore, so this element, named Prefix,
        /// carries the text while staying hidden from designers and editors.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement(ElementName = "Prefix")]
        public string PrefixSerialization
        {
            get
            {
                if (string.IsNullOrEmpty(Prefix))
                    return string.Empty;

                // Encodes the text as UTF-16 bytes in Base64 between =?B? and ?=; for example,
                // Prefix "Hi" gives bytes 48 00 69 00 and is written as =?B?SABpAA==?=.
                return string.Format("=?B?{0}?=", Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Prefix)));
                
            }
            set
            {
                // An empty or missing element yields an empty Prefix rather than null.
                if (string.IsNullOrEmpty(value))
                {
                    Prefix = string.Empty;
                    return;
                }

                // Only a value carrying both markers is decoded; anything else is taken as literal
                // text.
                if (value.StartsWith("=?B?", StringComparison.Ordinal) && value.EndsWith("?=", StringComparison.Ordinal))
                {
                    // Substring(4, Length - 6) drops the four-character start marker and the
                    // two-character end marker. =?B?SABpAA==?= has length 14, so eight characters
                    // from index 4 give SABpAA==, which decodes back to Hi.
                    Prefix = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                }
                else
                {
                    Prefix = value;
                }
            }
        }


		/// <summary>
		/// Text to display after field
		/// </summary>
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_Suffix_Description")]
		[DefaultValue("")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_Suffix_Category")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
        /// Same encoding and decoding as PrefixSerialization, applied to Suffix under the XML
        /// element name Suffix.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement(ElementName = "Suffix")]
        public string SuffixSerialization
        {
            get
            {
                if (string.IsNullOrEmpty(Suffix))
                    return string.Empty;

                return string.Format("=?B?{0}?=", Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Suffix)));

            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Suffix = string.Empty;
                    return;
                }

                if (value.StartsWith("=?B?", StringComparison.Ordinal) && value.EndsWith("?=", StringComparison.Ordinal))
                {
                    Suffix = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                }
                else
                {
                    Suffix = value;
                }
            }
        }

		/// <summary>
		/// Text to display if field is empty
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_DefaultValue_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_DefaultValue_Description")]
		[DefaultValue("")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_DefaultValue_Category")]
		public string DefaultValue
		{
			get
			{
				return _defaultValue;
			}
			set
			{
				_defaultValue = value;
				FireChanged();
			}
		}

		/// <summary>
		/// Text to replace newlines with
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_LineBreakReplacement_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_LineBreakReplacement_Description")]
		[DefaultValue("")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_LineBreakReplacement_Category")]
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
		/// Hide any prefix/suffix, if there is no data
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_HideIfBlank_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_HideIfBlank_Description")]
		[DefaultValue(false)]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_HideIfBlank_Category")]
		[TypeConverter(typeof(BoolTypeConverter))]
        [XmlIgnore]
		public bool HideIfBlank
		{
			get
			{
                // Inverse view of OutputIfEmpty; it is XmlIgnore, so only OutputIfEmpty is
                // persisted, and setting it raises the change through OutputIfEmpty's setter.
                return !OutputIfEmpty;
			}
			set
			{
                OutputIfEmpty = !value;
			}
		}

        /// <summary>
        /// (Deprecated) Hide any prefix/suffix, if there is no data
        /// </summary>
        [LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_OutputIfEmpty_DisplayName")]
        [LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_OutputIfEmpty_Description")]
        [DefaultValue(true)]
        [LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_OutputIfEmpty_Category")]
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

		/// <summary>
		/// Style to use when displaying Prefix (must be default, or none if unset)
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_PrefixStyle_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_PrefixStyle_Description")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_PrefixStyle_Category")]
		public FragmentStyle PrefixStyle
		{
			get
			{
				return _prefixStyle;
			}
			set
			{
				// Unsubscribes the previous style so a replaced or cleared style no longer raises
				// OnStyleChanged on this component.
				if (_prefixStyle != null)
					_prefixStyle.FormatChanged -= OnStyleChanged;
				_prefixStyle = value;
				// Assigning null stops here: it only detaches the old style and raises no change,
				// which is how Dispose releases both styles.
				if (_prefixStyle != null)
				{
					_prefixStyle.FormatChanged += OnStyleChanged;
                    // Unless the prefix is set to exclude the field style, the prefix style is
                    // owned by CharacterStyle. The flag is read at assignment time, so a later
                    // change to PrefixExcludesFieldStyle shows only through the next assignment or
                    // OnSetContainer.
                    if (!PrefixExcludesFieldStyle)
                        _prefixStyle.Owner = CharacterStyle;
					_prefixStyle.Container = this;
					_prefixStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "PrefixStyle");
					// Reapplies the container-derived class and owner to both styles now that the
					// new prefix style is attached.
					OnSetContainer();
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Style to use when displaying Suffix (must be default, or none if unset)
		/// </summary>
		[LocalizedDisplayNameAttribute(typeof(ADFieldBase), "ADFieldBase_SuffixStyle_DisplayName")]
		[LocalizedDescriptionAttribute(typeof(ADFieldBase), "ADFieldBase_SuffixStyle_Description")]
		[LocalizedCategoryAttribute(typeof(ADFieldBase), "ADFieldBase_SuffixStyle_Category")]
		public FragmentStyle SuffixStyle
		{
			get
			{
				return _suffixStyle;
			}
			set
			{
				if (_suffixStyle != null)
					_suffixStyle.FormatChanged -= OnStyleChanged;
				_suffixStyle = value;
				if (_suffixStyle != null)
				{
					_suffixStyle.FormatChanged += OnStyleChanged;
					// This setter sets the owner to CharacterStyle whatever
					// PrefixExcludesFieldStyle holds; OnSetContainer may move it later.
					_suffixStyle.Owner = CharacterStyle;
					_suffixStyle.Container = this;
					_suffixStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "SuffixStyle");
					FireChanged();
				}
			}
		}

        /// <summary>
        /// Error text should an error about rendering this fragment occur
        /// </summary>
        [Browsable(false)]
        public string ErrorText
        {
            // Plain storage: unlike the other properties, it does not call FireChanged.
            get { return _errorText; }
            set { _errorText = value; }
        }

		#endregion

		#region Rendering

		/// <summary>
		/// Registers the AD property used by this field with the imprint
		/// </summary>
		/// <param name="imprint"></param>
		public override void PreRenderFinal(RenderedImprint imprint)
        {
            // Adds a description of the attribute to imprint.UsedProperties before rendering,
            // tagged with source AD and the stored type and syntax.
            AdFieldPropertyInfo prop = new AdFieldPropertyInfo(Field);
            prop.UserPropertySource = "AD";
            prop.UserProperty = Field;
            prop.ADField = Field;
            prop.Type = ADFieldType;
            prop.Syntax = Syntax;
            imprint.UsedProperties.Add(prop);
		}

		/// <summary>
		/// Renders the field value together with its prefix and suffix
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="imprint"></param>
		public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
		{
            // Builds the same property description as PreRenderFinal, here used to look the value
            // up.
            AdFieldPropertyInfo prop = new AdFieldPropertyInfo(Field);
            prop.UserProperty = Field;
            prop.UserPropertySource = "AD";
            prop.ADField = Field;
            prop.Type = ADFieldType;
            prop.Syntax = Syntax;
			string value = null;

            // Design mode reads the value as a string whatever the attribute type.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                value = imprint.GetStringValue(prop);
            }
            else
            {

                // Outside design mode an int or bool attribute is read typed; a null result leaves
                // value null for the default replacement below.
                if (ADFieldType == typeof(int))
                {
                    int? intTemp = imprint.GetInteger(prop);
                    if (intTemp.HasValue)
                    {
                        // Formatted with the current UI culture, so a negative sign follows that
                        // culture.
                        value = intTemp.Value.ToString(CultureInfo.CurrentUICulture);
                    }
                }
                else if (ADFieldType == typeof(bool))
                {
                    bool? boolTemp = imprint.GetBoolean(prop);
                    if (boolTemp.HasValue)
                    {
                        // Boolean.ToString ignores the provider and yields True or False.
                        value = boolTemp.Value.ToString(CultureInfo.CurrentUICulture);
                    }
                }
                else
                {
                    value = imprint.GetStringValue(prop);
                }
            }
            
            // DefaultValue is applied before the blank check, so the hide rule below sees the
            // replaced value.
            value = FormatHelpers.ReplaceWithDefaultIfBlank(value, DefaultValue);
            
			// When the value is still empty and HideIfBlank is on, nothing is written at all: no
			// prefix, no suffix and no SmartSeparator.
			if (string.IsNullOrEmpty(value) && HideIfBlank)
				return;

			// Prefix and suffix are written as given in their own styles; only the value passes
			// through FormatString with line-break replacement, trim, case and format, and is
			// drawn in CharacterStyle.
			FormatableStringFragment.RenderPrePostFix(imprint, writer, TreatAsMarkup, Prefix, PrefixStyle);
            value = FormatHelpers.FormatString(value, LineBreakReplacement, Trim, Case, Format);
			FormatableStringFragment.RenderValue(writer, value, TreatAsMarkup, CharacterStyle);
			FormatableStringFragment.RenderPrePostFix(imprint, writer, TreatAsMarkup, Suffix, SuffixStyle);

            // Render SmartSeparator in a Render method rather than PostRender, as the GetStringValue method determines if the field is populated or not.
            if(SmartSeparator != null)
                ConstantFragment.RenderTextWithStyle(writer, SmartSeparatorStyle, SmartSeparator);
		}

		#endregion

		#region SmartTag

        /// <summary>
        /// This is the SmartTag property implementation
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasSmartTag { get { return true; } }

        /// <summary>
        /// This is the SmartTag property implementation
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowSmartTagOnNew { get { return true; } }

        /// <summary>
        /// This is the SmartTag method implementation
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        public DialogResult ShowSmartTag(int top, int left)
        {
            return DialogResult.OK;
        }

        /// <summary>
        /// This is the SmartTag method implementation
        /// </summary>
        public DialogResult ShowSmartTag()
        {
            // Opens the property editor for ADField, found by reflection from its name, so this
            // string must match the property name; a false result is reported as Cancel.
            if (!Fragment.EditProperty(this, GetType().GetProperty("ADField")))
                return DialogResult.Cancel;
            return DialogResult.OK;
        }

		#endregion

		#region Internal

		/// <summary>
		/// Disposing actions
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Assigning null through the setters unsubscribes OnStyleChanged from both styles
			// before the base disposes.
			if (disposing)
			{
				SuffixStyle = null;
				PrefixStyle = null;
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Partbase container initializations
		/// </summary>
		protected override void OnSetContainer()
		{
			base.OnSetContainer();
			// Looks for a containing IHaveClassStyles; without one, the style classes are left as
			// they are.
			var i = this.FindContainerOfType<IHaveClassStyles>();
			if (i != null)
			{
				// Prefix and suffix both take the container's ConstantStyle as their class.
				if (PrefixStyle != null)
				    PrefixStyle.Class = i.ConstantStyle;

			    if (SuffixStyle != null)
			        SuffixStyle.Class = i.ConstantStyle;
			}
            // With PrefixExcludesFieldStyle set, both styles are attached to the owner of
            // CharacterStyle instead of to CharacterStyle itself. The suffix follows this flag
            // here, although its setter does not read it.
            if (PrefixExcludesFieldStyle && CharacterStyle != null)
            {
                if (PrefixStyle != null)
                    PrefixStyle.Owner = CharacterStyle.Owner;

                if (SuffixStyle != null)
                    SuffixStyle.Owner = CharacterStyle.Owner;
            }
		}

		/// <summary>
		/// Default display name
		/// </summary>
		protected abstract string TheDefaultDisplayName { get; }

		#endregion

	}
}
