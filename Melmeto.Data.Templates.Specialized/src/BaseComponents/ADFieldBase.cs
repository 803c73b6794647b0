/*
 * Inserts one named directory attribute into a template, with an optional prefix and suffix that
 * each carry their own style, plus fallback, case, trim, format and line-break settings. The
 * abstract base keeps these settings, copies them between instances and stores prefix and suffix
 * in XML as Base64 text. Compile emits a generated string property that reads the attribute at run
 * time and hands it to FormatableStringFragment, while Render draws the same layout in the
 * designer; both keep the same push/pop order on the style stack. A modal picker editor and a
 * string converter are attached to the Field property so it can be edited in a property grid.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Interfaces;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    [Serializable]
    [XmlType("ADFieldBase2")]
    [XmlRoot("ADFieldBase2")]
    public abstract class ADFieldBase : InsertableComponent, IFragmentEditor, ICopy<ADFieldBase>, IHavePrefix
    {
        /// <summary>
        /// Written only through the Field setter or CopyFrom; an empty or null value makes Compile
        /// emit nothing.
        /// </summary>
        private string _field;
        private FormatableStringFragment.enumChangeCase m_changeCase;
        private FormatableStringFragment.enumTrim m_trim;
        private string _format;
        private string _prefix;
        private string _suffix;
        private string _lineBreakReplacement;
        private string _defaultValue;
        private bool _treatAsMarkup;

        /// <summary>
        /// Starts as true to match the DefaultValue(true) attribute on OutputIfEmpty, so blank
        /// fields still output prefix and suffix unless HideIfBlank is set.
        /// </summary>
        private bool _outputIfEmpty = true;

        /// <summary>
        /// Both styles start non-null, so CopyFrom and the style setters can call members on them
        /// without a null check.
        /// </summary>
        private FragmentStyle _prefixStyle = new FragmentStyle();
        private FragmentStyle _suffixStyle = new FragmentStyle();

        /// <summary>
        /// Derived classes supply cloning, metadata and fragment creation; this base only holds the
        /// shared settings and the compile and render logic.
        /// </summary>
        protected abstract override void InternalCopyFrom(object other);

        public abstract override string Category { get; }

        public abstract override string Description { get; }

        public abstract override Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        public ADFieldBase()
        {
            // Starts with the derived class's default name so the Field setter can later tell that
            // the name was never customised and replace it.
            DisplayName = TheDefaultDisplayName;
        }

        public ADFieldBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = TheDefaultDisplayName;
        }

        /// <summary>
        /// Hands the other instance only to the base constructor; the settings in this class are
        /// copied by CopyFrom.
        /// </summary>
        public ADFieldBase(ADFieldBase other)
            : base(other)
        { }

        public void CopyFrom (ADFieldBase other)
        {
            // Base state is copied first, then each setting of this class.
            base.CopyFrom(other);

            // Assigned to the field directly, which skips the Field setter and its DisplayName
            // rewriting.
            _field = other._field;
            // The remaining values go through their setters, so each assignment raises FireChanged
            // on this instance.
            Case = other.Case;
            Trim = other.Trim;
            Format = other.Format;
            Prefix = other.Prefix;
            Suffix = other.Suffix;
            OutputIfEmpty = other.OutputIfEmpty;
            DefaultValue = other.DefaultValue;
            LineBreakReplacement = other.LineBreakReplacement;
            // The clones are assigned through the style setters, which unhook the old style and
            // hook OnStyleChanged on the new one.
            PrefixStyle = other.PrefixStyle.Clone() as FragmentStyle;
            PrefixExcludesFieldStyle = other.PrefixExcludesFieldStyle;
            SuffixStyle = other.SuffixStyle.Clone() as FragmentStyle;
            TreatAsMarkup = other.TreatAsMarkup;
        }

        #region Public Properties

        /// <summary>
        /// The field from the Active Directory from which to collect the data
        /// </summary>
        [DisplayName("AD Field")]
        [Description("The field from the Active Directory from which to collect the data")]
        [TypeConverter(typeof (ADAttributeTypeConverter))]
        [Editor(typeof (ADAttributePickerUITypeEditor), typeof (UITypeEditor))]
#pragma warning disable 618
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.CustomPropertyEditorModel`1")]
#pragma warning restore 618
        [Category("Active Directory")]
        [WebDesigner("Melmeto.WebConsole.Models.PropertyEditor.Designers.ADFieldDesigner")]
        public string Field
        {
            get { return _field; }
            set
            {
                // If the display name was following the old field name, it is cleared first so the
                // check below replaces it, e.g. DisplayName "mail" with field "mail", set to
                // "title", ends as "title"; a name the user typed, such as "Email", is kept.
                if (DisplayName == _field)
                    DisplayName = string.Empty;

                _field = value;
                // Also covers the untouched default name from the constructors and a name cleared
                // by the step above.
                if ((DisplayName == TheDefaultDisplayName) || (string.IsNullOrEmpty(DisplayName)))
                    DisplayName = _field;

                FireChanged();
            }
        }

        /// <summary>
        /// If True, treat embedded HTML or RTF codes as markup rather than content
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("If True, treat embedded HTML or RTF codes as markup rather than content")]
        [DisplayName("Interpret markup")]
        public bool TreatAsMarkup
        {
            get { return _treatAsMarkup; }
            set
            {
                _treatAsMarkup = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Control the case of the field
        /// </summary>
        [DefaultValue(FormatableStringFragment.enumChangeCase.None)]
        [TypeConverter(typeof (EnumConverter<FormatableStringFragment.enumChangeCase>))]
        [Description("Control the case of the field")]
        [Category("Appearance")]
        public FormatableStringFragment.enumChangeCase Case
        {
            get { return m_changeCase; }
            set
            {
                m_changeCase = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Control spaces before and after the field
        /// </summary>
        [TypeConverter(typeof (EnumConverter<FormatableStringFragment.enumTrim>))]
        [Description("Control spaces before and after the field")]
        [DefaultValue(FormatableStringFragment.enumTrim.NoBreak)]
        [Category("Content")]
        public FormatableStringFragment.enumTrim Trim
        {
            get { return m_trim; }
            set
            {
                m_trim = value;
                FireChanged();
            }
        }

        /// <summary>
        /// The .NET format string to be applied when outputting the field
        /// </summary>
        [Category("Content")]
        [Browsable(false)]
        [Description("The .NET format string to be applied when outputting the field")]
        [DefaultValue("")]
        public string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                FireChanged();
            }
        }

        /// <summary>
        /// A string of text that appears before the field
        /// </summary>
        [Description("A string of text that appears before the field")]
        [Category("Content")]
        [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
        [DefaultValue("")]
        [XmlIgnore]
        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Normally if this Prefix is empty, this field has no data then everything (prefix, content & suffix) is skipped.
        /// If this is set to true then the prefix will be output when the field has no data
        /// </summary>
        [Browsable(false)]
        public bool PrefixExcludesFieldStyle { get; set; }

        // Serialization/Persistence of the Prefix and Suffix ....
        // The Prefix and Suffix may contain non-ASCII characters (emojis, for example). They need to be stored somehow.
        // Given the way the templates are serialized (as XML), we can't use Prefix or Suffix directly.
        // Instead, we use the "SuffixSerialization" and "PrefixSerialization" properties as string storage. These Base64 encode
        // the corresponding value into a string that is XML-safe

        [XmlElement(ElementName = "Prefix")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string PrefixSerialization
        {
            get
            {
                if (string.IsNullOrEmpty(Prefix))
                    return string.Empty;

                // Using the standard notation for a Base64 encoded string as defined by RFC1522, section 5
                return string.Format("=?B?{0}?=", Convert.ToBase64String(Encoding.Unicode.GetBytes(Prefix)));
            }
            set
            {
                // A missing or empty element loads as an empty prefix rather than null.
                if (string.IsNullOrEmpty(value))
                {
                    Prefix = string.Empty;
                    return;
                }

                // (Optionally) strip the Base64 marker ....
                if (value.StartsWith("=?B?") && value.EndsWith("?="))
                {
                    // Substring drops the 4-character opening marker and the 2-character closing
                    // marker, e.g. a 14-character "=?B?SABpAA==?=" yields the 8 characters
                    // "SABpAA==".
                    Prefix = Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                }
                else
                {
                    Prefix = value;
                }
            }
        }

        /// <summary>
        /// A string of text that appears after the field
        /// </summary>
        [XmlIgnore]
        [Description("A string of text that appears after the field")]
        [DefaultValue("")]
        [Category("Content")]
        [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Stores Suffix in XML with the same marker-wrapped Base64 scheme as PrefixSerialization,
        /// since Suffix itself is excluded by XmlIgnore.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElement(ElementName = "Suffix")]
        [Browsable(false)]
        public string SuffixSerialization
        {
            get
            {
                if (string.IsNullOrEmpty(Suffix))
                    return string.Empty;

                // Using the standard notation for a Base64 encoded string as defined by RFC1522, section 5
                return string.Format("=?B?{0}?=", Convert.ToBase64String(Encoding.Unicode.GetBytes(Suffix)));
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Suffix = string.Empty;
                    return;
                }

                // (Optionally) strip the Base64 marker ....
                if (value.StartsWith("=?B?") && value.EndsWith("?="))
                {
                    // Same stripping as for the prefix: 4 characters off the front and 2 off the
                    // end before Base64 and UTF-16 decoding.
                    Suffix = Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                }
                else
                {
                    Suffix = value;
                }
            }
        }

        /// <summary>
        /// The value to use when the field is empty
        /// </summary>
        [Description("The value to use when the field is empty")]
        [Category("Content")]
        [DefaultValue("")]
        [DisplayName("Fallback value")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Replace new line characters (CR/LF) with the value in this property
        /// </summary>
        [Category("Content")]
        [DefaultValue("")]
        [DisplayName("Suppress new lines")]
        [Description("Replace new line characters (CR/LF) with the value in this property")]
        public string LineBreakReplacement
        {
            get { return _lineBreakReplacement; }
            set
            {
                _lineBreakReplacement = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Do not display the prefix and suffix if the field has no data. This setting ignores the Fallback value
        /// </summary>
        [XmlIgnore]
        [Category("Behavior")]
        [DefaultValue(false)]
        [DisplayName("Hide if blank")]
        [Description(
            "Do not display the prefix and suffix if the field has no data. This setting ignores the Fallback value")]
        public bool HideIfBlank
        {
            // An inverted view of OutputIfEmpty; it is excluded from XML, so only OutputIfEmpty is
            // stored.
            get { return !OutputIfEmpty; }
            set { OutputIfEmpty = !value; }
        }

        /// <summary>
        /// Should the format/prefixes be output if the field is empty
        /// </summary>
        [Description("Should the format/prefixes be output if the field is empty")]
        [Browsable(false)]
        [DefaultValue(true)]
        [DisplayName("Output if empty")]
        [Category("Behaviour")]
        public bool OutputIfEmpty
        {
            get { return _outputIfEmpty; }
            set
            {
                _outputIfEmpty = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Control the font and appearance of the prefix
        /// </summary>
        [Category("Appearance")]
        [Description("Control the font and appearance of the prefix")]
        [DisplayName("Prefix font")]
        public FragmentStyle PrefixStyle
        {
            get { return _prefixStyle; }

            set
            {
                // The handler is detached from the outgoing style so it stops reporting changes to
                // this component.
                if (_prefixStyle != null)
                    _prefixStyle.StyleChanged -= OnStyleChanged;

                _prefixStyle = value;

                // Assigning null only detaches and raises no change notification; Dispose uses
                // this to release both styles.
                if (_prefixStyle != null)
                {
                    _prefixStyle.StyleChanged += OnStyleChanged;

                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Control the font and appearance of the suffix
        /// </summary>
        [Description("Control the font and appearance of the suffix")]
        [Category("Appearance")]
        [DisplayName("Suffix font")]
        public FragmentStyle SuffixStyle
        {
            get { return _suffixStyle; }

            set
            {
                if (_suffixStyle != null)
                    _suffixStyle.StyleChanged -= OnStyleChanged;

                _suffixStyle = value;

                if (_suffixStyle != null)
                {
                    _suffixStyle.StyleChanged += OnStyleChanged;

                    FireChanged();
                }
            }
        }

        #endregion

        #region overriden methods

        /// <summary>
        /// Generates a string property on the template's code type, then the code that writes it
        /// through FormatableStringFragment, all inside a style scope.
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            // With no attribute chosen, nothing at all is generated, not even prefix or suffix.
            if (string.IsNullOrEmpty(_field))
                return;

            compiler.CodeBehind.ReferencedAssemblies.Add("Melmeto.Messaging.Dll");

            CodeMemberProperty propertyDef = new CodeMemberProperty();
            // Every instance gets its own property name from the compiler's sequence, e.g.
            // sequence 3 gives "ADField3", so several fields in one template don't clash.
            propertyDef.Name = string.Format("ADField{0}", compiler.GetNextSequence());
            propertyDef.Attributes = MemberAttributes.Public;
            propertyDef.Comments.Add(new CodeCommentStatement(string.Format("Property for accessing AD field [{0}]", Field)));
            propertyDef.Type = new CodeTypeReference(typeof(string));

            propertyDef.CustomAttributes = new CodeAttributeDeclarationCollection();
            propertyDef.CustomAttributes.Add(new CodeAttributeDeclaration(
                new CodeTypeReference(typeof(Melmeto.Common.Attributes.ADFieldNameAttribute)),
                new CodeAttributeArgument(new CodePrimitiveExpression(Field))));

            // The getter's body is return this.GetStringValue(FromRef, Field), so the value is
            // looked up when the generated code runs, not at compile time.
            CodeMethodInvokeExpression theFrom = new CodeMethodInvokeExpression(
                    new CodeMethodReferenceExpression(new CodeThisReferenceExpression(), "GetStringValue"));

            theFrom.Parameters.Add(FromRef); // From the message
            theFrom.Parameters.Add(new CodePrimitiveExpression(Field));

            propertyDef.GetStatements.Add(new CodeMethodReturnStatement(theFrom));

            compiler.CodeType.Members.Add(propertyDef);
            // Records the property as used on the generated type, under the same name the output
            // code refers to below.
            compiler.AddUsedProperty(compiler.CodeType.Name, propertyDef.Name);

            compiler.Comment(string.Format("Output AD field {0} from property {1}", Field, propertyDef.Name));
            // FieldStyle is pushed first and popped last, so it wraps everything this field
            // writes.
            compiler.CurrentStyle.PushStyle(compiler.FieldStyle);

            // When the prefix is not excluded, CharacterStyle wraps prefix, value and suffix;
            // otherwise it is passed as the last argument so it applies only to the value.
            if (!PrefixExcludesFieldStyle)
                compiler.CurrentStyle.PushStyle(CharacterStyle);

            FormatableStringFragment.CompileFormattableString(
                compiler,
                new CodePropertyReferenceExpression(
                    new CodeThisReferenceExpression(),
                    propertyDef.Name),
                OutputIfEmpty,
                DefaultValue,
                TreatAsMarkup,
                Format,
                Trim,
                Case,
                Prefix,
                Suffix,
                PrefixStyle,
                SuffixStyle,
                LineBreakReplacement,
                PrefixExcludesFieldStyle ? CharacterStyle : null
                );

            // These pops must mirror the pushes above in reverse order, or later components
            // compile with the wrong style.
            if (!PrefixExcludesFieldStyle)
                compiler.CurrentStyle.PopStyle();

            compiler.CurrentStyle.PopStyle();
        }

        /// <summary>
        /// Lays out the designer view the same way Compile lays out the output: prefix, value and
        /// suffix, with CharacterStyle around all three or only around the value.
        /// </summary>
        public override void Render (IMelmetoTextWriter writer)
        {
            // The using block keeps the writes inside the Encapsulator scope opened with "<span>"
            // until it is disposed.
            using (new Encapsulator(writer, this, "<span>"))
            {
                if (!PrefixExcludesFieldStyle)
                    writer.CurrentStyle.PushStyle(CharacterStyle);

                ConstantFragment.RenderTextWithConstantStyle(writer, PrefixStyle, Prefix, false);
            
                // With the prefix excluded, CharacterStyle is pushed only after the prefix is
                // written and popped before the suffix.
                if (PrefixExcludesFieldStyle)
                    writer.CurrentStyle.PushStyle(CharacterStyle);

                // Passes this component as the source of the value, along with format, line-break
                // replacement, trim and case.
                FormatableStringFragment.Render(writer, this, Format, LineBreakReplacement, Trim, Case);
            
                if (PrefixExcludesFieldStyle)
                    writer.CurrentStyle.PopStyle();
                ConstantFragment.RenderTextWithConstantStyle(writer, SuffixStyle, Suffix, false);

                if (!PrefixExcludesFieldStyle)
                    writer.CurrentStyle.PopStyle();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public bool HasSmartTag
        {
            get { return true;}
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [XmlIgnore]
        public bool ShowSmartTagOnNew
        {
            get { return true; }
        }

        /// <summary>
        /// Only the parameterless overload below opens an editor.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opens the property editor for Field, the same path the picker editor uses; it always
        /// reports OK whatever the user chose.
        /// </summary>
        public DialogResult ShowSmartTag()
        {
            EditProperty(this, GetType().GetProperty("Field"));
            return DialogResult.OK;
        }

        /// <summary>
        /// Setting both styles to null detaches OnStyleChanged, so the style objects no longer call
        /// back into this disposed component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SuffixStyle = null;
                PrefixStyle = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Abstract Properties
        // Spec says that the displayname is the field name if it's changed, otherwise it's the constant default name
        protected abstract string TheDefaultDisplayName { get; }

        /// <summary>
        /// Used as the first argument to GetStringValue in the generated getter, before the
        /// attribute name.
        /// </summary>
        protected abstract CodePropertyReferenceExpression FromRef { get; }
        #endregion
    }

    #region ADAttributePickerUITypeEditor
    /// <summary>
    /// Property-grid editor for Field that shows an attribute picker dialog and returns the chosen
    /// attribute name.
    /// </summary>
    public class ADAttributePickerUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Created on first use and kept, so later edits reuse the same dialog instance.
        /// </summary>
        private DirectoryServices.UI.PickAttributeForm form;
        public override object EditValue(
           ITypeDescriptorContext context,
           IServiceProvider provider,
           Object value)
        {
            // Without a Windows Forms editor service, no dialog is shown and the value comes back
            // unchanged.
            _edSvc =
               (IWindowsFormsEditorService)provider
               .GetService(typeof(IWindowsFormsEditorService));
            if (_edSvc != null)
            {
                string s = Convert.ToString(value);
          
                if (form == null)
                {
                    form = new DirectoryServices.UI.PickAttributeForm();
                    form.More = null;
                    form.StartPosition = FormStartPosition.CenterParent;
                }

                using (new Common.UI.WaitCursor())
                {
                    // The current attribute name is pre-selected; a null value becomes an empty
                    // string through Convert.ToString.
                    form.SelectedPropertyName = Convert.ToString(value);
                    // The value is replaced only on OK; cancelling returns the original value.
                    if (_edSvc.ShowDialog(form) == DialogResult.OK)
                    {
                        value = form.SelectedPropertyName;
                    }
                }
            }
            return value;
        }

        private IWindowsFormsEditorService _edSvc;
        /// <summary>
        /// Modal style makes the property grid show a button that opens the dialog, rather than a
        /// drop-down.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle
           (ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
    #endregion

    #region ADAttributeTypeConverter
    /// <summary>
    /// Type converter on Field whose ConvertFrom turns a string into a part holding that text as
    /// one constant fragment.
    /// </summary>
    public class ADAttributeTypeConverter : TypeConverter
    {

        public override bool CanConvertFrom(
            ITypeDescriptorContext context,
            Type sourceType)
        {
            return false;
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value)
        {
            // A string becomes an ExpandableFieldPart with one ConstantFragment holding the text;
            // any other value goes to the base converter.
            if ((value is String))
            {
                ExpandableFieldPart newPart = new ExpandableFieldPart();
                // no need for binding, like we do with TaggedFields
                newPart.AddFragment(new ConstantFragment(value as String));
                return newPart;
            }
            else return base.ConvertFrom(context, culture, value);
        }
    }
    #endregion
}
