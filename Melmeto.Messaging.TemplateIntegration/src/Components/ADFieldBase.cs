using System;
using System.Linq;
using System.Text;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Common;
using Melmeto.Common.UI;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using System.CodeDom;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Melmeto.Messaging.TemplateIntegration.Components
{
    /// <summary>
    /// Provides the base functionality for the both the AD and store versions of AD Field.
    /// </summary>
	[Serializable()]
	public abstract class ADFieldBase : InsertableComponent, IFragmentEditor
	{
        #region Abstract members
            /// <summary>
            /// Gets the category name for the set of non-melmeto AD field items.
            /// </summary>
            public abstract override string Category { get; }
            /// <summary>
            /// Gets the description for this object.
            /// </summary>
            public abstract override string Description { get; }
            /// <summary>
            /// Gets the icon for this object.
            /// </summary>
            public abstract override System.Drawing.Icon Icon { get; }
            /// <summary>
            /// Creates a sticker component.
            /// </summary>
            /// <param name="part">Part to create the fragment in.</param>
            public abstract override IFragment CreateFragment(PartBase part);
            /// <summary>
            /// Clones the object.
            /// </summary>
            public abstract override object Clone();
            /// <summary>
            /// Gets the default displayname to use for the component.
            /// </summary>
            protected abstract string TheDefaultDisplayName { get; }
            /// <summary>
            /// Gets the expression to use in which to collect the data. Eg Signature.Current, Meeting.Current
            /// </summary>
            protected abstract CodePropertyReferenceExpression FromRef { get; }
        #endregion
		/// <summary>
		/// Backing fields for the output options. Each public setter raises FireChanged so the
		/// designer refreshes.
		/// </summary>
		private string _field;
        private FormatableStringFragment.enumChangeCase m_changeCase;
        private FormatableStringFragment.enumTrim m_trim;
        private string _format;
        private string _prefix;
        private string _suffix;
        private string _lineBreakReplacement;
        /// <summary>
        /// Starts as true to match the DefaultValue(true) on OutputIfEmpty, so HideIfBlank starts
        /// as false.
        /// </summary>
        private bool _outputIfEmpty = true;
        private string _defaultValue;
        private FragmentStyle _prefixStyle;
        private FragmentStyle _suffixStyle;
        private bool _treatAsMarkup;
		#region Constructors
		/// <summary>
		/// Initialises a new instance of ADFieldBase.
		/// </summary>
		/// <remarks>For serialisation purposes only.</remarks>
		public ADFieldBase()
		{
		}

		/// <summary>
		/// Initialises a new instance of ADFieldBase.
		/// </summary>
		/// <param name="insertableObject">The object to create ADFieldBase for.</param>
		public ADFieldBase(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part)
		{
            // Setting the styles subscribes to their StyleChanged events.
            this.PrefixStyle = new FragmentStyle();
            this.SuffixStyle = new FragmentStyle();
		}


        /// <summary>
        /// Initialises a new instance of ADFieldBase.
        /// </summary>
        /// <param name="other">The object to copy from.</param>
        public ADFieldBase(ADFieldBase other) : base(other)
        {
            // The backing field is copied directly to skip the Field setter's display-name logic,
            // so the copied DisplayName is kept as is.
            _field = other._field;
            this.Case = other.Case;
            this.Trim = other.Trim;
            this.Format = other.Format;
            this.Prefix = other.Prefix;
            this.Suffix = other.Suffix;
            this.OutputIfEmpty = other.OutputIfEmpty;
            this.DefaultValue = other.DefaultValue;
            this.LineBreakReplacement = other.LineBreakReplacement;
            // The styles are cloned so the copy gets its own style objects. Each setter then
            // subscribes this instance to its own clone.
            this.PrefixStyle = other.PrefixStyle == null ? null : other.PrefixStyle.Clone() as FragmentStyle;
            this.SuffixStyle = other.SuffixStyle == null ? null : other.SuffixStyle.Clone() as FragmentStyle;
            this.TreatAsMarkup = other.TreatAsMarkup;
        }
        #endregion

		/// <summary>
		/// Gets or sets the field to own value from.
		/// </summary>
        [DisplayName("AD Field")]
        [Category("Active Directory")]
		[Editor(typeof(Melmeto.Messaging.TemplateIntegration.Components.ADAttributePickerUITypeEditor),typeof(UITypeEditor))]
		[TypeConverter(typeof(Melmeto.Messaging.TemplateIntegration.Components.ADAttributeTypeConverter))]
        [Description("The field from the Active Directory from which to collect the data")]
		public string Field
		{
			get { return _field; }
			set 
            {
                // The display name follows the field until the user renames the block. For
                // example, if the field is "mail" and the name is "mail", choosing "title" renames
                // the block to "title". A custom name such as "Email" is left alone.
                if (this.DisplayName == _field)
                    this.DisplayName = string.Empty;
				_field = value;
                // An empty name, or one still equal to the type's default, is also replaced by the
                // new field name.
                if (this.DisplayName == this.TheDefaultDisplayName || string.IsNullOrEmpty(this.DisplayName))
                    this.DisplayName = _field;
                FireChanged(); 
            }
		}

        /// <summary>
        /// Gets or sets a value indicating whether HTML and RTF content embedded in other content should be interpreted as markup.
        /// </summary>
        [DefaultValue(false)]
        [DisplayName("Interpret markup")]
        [Category("Behavior")]
        [Description("If True, treat embedded HTML or RTF codes as markup rather than content")]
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
        /// Gets or sets the case of the field.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(FormatableStringFragment.enumChangeCase.NoChange)]
        [TypeConverter(typeof (Melmeto.Common.EnumConverter<FormatableStringFragment.enumChangeCase>))]
        [Description("Control the case of the field")]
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
        /// Gets or sets the trimming performed on the field.
        /// </summary>
        [Category("Content")]
        [DefaultValue(FormatableStringFragment.enumTrim.NoTrim)]
        [TypeConverter(typeof(Melmeto.Common.EnumConverter<FormatableStringFragment.enumTrim>))]
        [Description("Control spaces before and after the field")]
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
        /// Gets or sets the format string to be used in this content.
        /// </summary>
        [DefaultValue("")]
        [Category("Content")]
        [Description("The .NET format string to be applied when outputting the field")]
        [Browsable(false)]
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
        /// Gets or sets prefix string for the fragment.
        /// </summary>
        [XmlIgnore]
        [DefaultValue("")]
        [Category("Content")]
        [Description("A string of text that appears before the field")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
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
        /// Gets or sets the serialization version of the Prefix property
        /// </summary>
        /// <remarks>This property is a dummy designed to allow the Prefix to be serialized
        /// as multi-line text</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [XmlElement(ElementName = "Prefix")]
        public string PrefixSerialization
        {
            get 
            {
                if (string.IsNullOrEmpty(this.Prefix))
                    return string.Empty;
                // Multi-line text is written as Base64 of its UTF-16 bytes, wrapped in "=?B?" and
                // "?=". For example, "A" gives bytes 41 00, so it is stored as "=?B?QQA=?=". An
                // empty or null prefix is written as an empty string.
                return string.Format("=?B?{0}?=",Convert.ToBase64String(Encoding.Unicode.GetBytes(this.Prefix)));
            }
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.Prefix = string.Empty;
                    return;
                }
                // A value without the wrapper is accepted as plain text. The setter stores null or
                // empty as string.Empty.
                if (value.StartsWith("=?B?") && value.EndsWith("?="))
                {
                    // Substring(4, Length - 6) removes the 4-character "=?B?" head and the
                    // 2-character "?=" tail before decoding. Text that is not valid Base64 makes
                    // Convert.FromBase64String throw.
                    this.Prefix = Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                    return;
                }
                this.Prefix = value;
            }
        }

        /// <summary>
        /// Gets or sets suffix string for the fragment.
        /// </summary>
        [XmlIgnore]
        [DefaultValue("")]
        [Category("Content")]
        [Description("A string of text that appears after the field")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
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
        /// Gets or sets the serialization version of the Suffix property
        /// </summary>
        /// <remarks>This property is a dummy designed to allow the Suffix to be serialized
        /// as multi-line text</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [XmlElement(ElementName = "Suffix")]
        public string SuffixSerialization
        {
            get
            {
                if (string.IsNullOrEmpty(this.Suffix))
                    return string.Empty;
                // The same "=?B?...?=" Base64 UTF-16 wrapping as PrefixSerialization, so line
                // breaks survive the XML round trip.
                return string.Format("=?B?{0}?=", Convert.ToBase64String(Encoding.Unicode.GetBytes(this.Suffix)));
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.Suffix = string.Empty;
                    return;
                }
                if (value.StartsWith("=?B?") && value.EndsWith("?="))
                {
                    // Strips the 4-character head and 2-character tail, then decodes UTF-16. A
                    // plain value falls through unchanged.
                    this.Suffix = Encoding.Unicode.GetString(Convert.FromBase64String(value.Substring(4, value.Length - 6)));
                    return;
                }
                this.Suffix = value;
            }
        }

        /// <summary>
        /// Gets or sets the default value to output when the field is empty.
        /// </summary>
        [DefaultValue("")]
        [Category("Content")]
        [DisplayName("Fallback value")]
        [Description("The value to use when the field is empty")]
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
        /// Gets or sets value indicating whether line breaks in the field content should be suppressed and instead replaced with the specified text.
        /// </summary>
        [DefaultValue("")]
        [Category("Content")]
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
        /// Gets or sets whether the prefix and suffixes should be output if the field is empty
        /// </summary>
        /// <remarks>This property is not published; for consistency the property grid displays the non-mutually-exclusive HideIfBlank</remarks>
        [Browsable(false)]
        [DefaultValue(true)]
        [Category("Behaviour")]
        [DisplayName("Output if empty")]
        [Description("Should the format/prefixes be output if the field is empty")]
        public bool OutputIfEmpty
        {
            get { return _outputIfEmpty; }
            set
            {
                _outputIfEmpty = value;
                FireChanged();
            }
        }

        [XmlIgnore]
        [DefaultValue(false)]
        [Category("Behavior")]
        [DisplayName("Hide if blank")]
        [Description("Do not display the prefix and suffix if the field has no data. This setting ignores the Fallback value")]
        public bool HideIfBlank
        {
            get
            {
                // HideIfBlank is the inverse view of OutputIfEmpty shown in the grid. Only
                // OutputIfEmpty is serialized, because this property is XmlIgnore.
                return !OutputIfEmpty;
            }
            set
            {
                OutputIfEmpty = !value;
            }
        }

        /// <summary>
        /// Gets or sets style used for the prefix text.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Prefix font")]
        [Description("Control the font and appearance of the prefix")]
        public FragmentStyle PrefixStyle
        {
            get { return _prefixStyle; }
            set 
            {
                // The handler is detached from the old style before replacing it, so a discarded
                // style no longer raises changes on this component.
                if (_prefixStyle != null)
                    _prefixStyle.StyleChanged -= this.OnStyleChanged;
                _prefixStyle = value;
                // Null is allowed and raises no change. Dispose relies on this to detach the
                // handler.
                if (_prefixStyle != null)
                {
                    _prefixStyle.StyleChanged += this.OnStyleChanged;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets style used for the suffix text.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Suffix font")]
        [Description("Control the font and appearance of the suffix")]
        public FragmentStyle SuffixStyle
        {
            get { return _suffixStyle; }
            set 
            {
                // The same detach-then-attach rule as PrefixStyle. A null value only removes the
                // subscription.
                if (_suffixStyle != null)
                    _suffixStyle.StyleChanged -= this.OnStyleChanged;
                _suffixStyle = value;
                if (_suffixStyle != null)
                {
                    _suffixStyle.StyleChanged += this.OnStyleChanged;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Compiles this component.
        /// </summary>
        /// <param name="compiler">Compiler being used for the template.</param>
        public override void Compile(TemplateCompiler compiler)
        {
            // With no field chosen, the component emits nothing, not even its prefix, suffix or
            // fallback.
            if (string.IsNullOrEmpty(_field))
                return;
            compiler.CodeBehind.ReferencedAssemblies.Add("Melmeto.Messaging.Dll");

            //create a property which can get the current Field
            CodeMemberProperty fieldProp = new CodeMemberProperty();
            // GetNextSequence gives each instance a distinct property name, such as "ADField3", so
            // several AD fields in one template do not collide.
            fieldProp.Name = string.Format("ADField{0}", compiler.GetNextSequence());
            fieldProp.Attributes = MemberAttributes.Public;
            fieldProp.Comments.Add(new CodeCommentStatement(string.Format("Property for accessing AD field [{0}]", this.Field)));
            fieldProp.Type = new CodeTypeReference(typeof(string));
            fieldProp.CustomAttributes = new CodeAttributeDeclarationCollection();
            // The generated property carries the field name in an ADFieldNameAttribute.
            fieldProp.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(ADFieldNameAttribute)),
                new CodeAttributeArgument(new CodePrimitiveExpression(Field))));

            // The getter calls GetStringValue(FromRef, "field") on the generated type at run time.
            CodeMethodInvokeExpression cmie = new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeThisReferenceExpression(),
                "GetStringValue"));
            cmie.Parameters.Add(this.FromRef);
            cmie.Parameters.Add(new CodePrimitiveExpression(Field));
            fieldProp.GetStatements.Add(new CodeMethodReturnStatement(cmie));
            
            compiler.CodeType.Members.Add(fieldProp);
            
            // Create a references so that the code fields for this created property can be removed 
            // later in the compiling process.
            compiler.AddUsedProperty(compiler.CodeType.Name, fieldProp.Name);

			compiler.Comment(string.Format(
				"Output AD field {0} from property {1}", this.Field, fieldProp.Name));

            // All formatting options are handed over in one call. The argument order must match
            // the parameter list of CompileFormattableString.
            FormatableStringFragment.CompileFormattableString(compiler,
                new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), fieldProp.Name),
                this.OutputIfEmpty,
                this.DefaultValue,
                this.TreatAsMarkup,
                this.Format,
                this.Trim,
                this.Case,
                this.Prefix,
                this.Suffix,
                this.PrefixStyle,
                this.SuffixStyle,
                this.LineBreakReplacement);
        }

		#region IFragmentEditor interface

		/// <summary>
		/// Gets whether to display smart tag for this component.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasSmartTag
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether to smart tag should appear immediately after component is added to outline.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowSmartTagOnNew
		{
			get { return true; }
		}

		/// <summary>
		/// Shows the smart tag
		/// </summary>
		/// <returns>Dialog result.</returns>
		public DialogResult ShowSmartTag()
		{
            // The smart tag opens the editor for Field and always reports OK, whatever the user
            // did in the picker.
            EditProperty(this, this.GetType().GetProperty("Field"));
            return DialogResult.OK;
		}

		#endregion

        /// <summary>
        /// Setting both styles to null detaches this component's StyleChanged handlers before
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.SuffixStyle = null;
                this.PrefixStyle = null;
            }
            base.Dispose(disposing);
        }
	}

    /// <summary>
    /// A modal picker for the Field property. It returns the attribute name chosen in the dialog.
    /// </summary>
    public class ADAttributePickerUITypeEditor : UITypeEditor
    {
        private Melmeto.DirectoryServices.UI.PickAttributeForm form;
        private System.Windows.Forms.Design.IWindowsFormsEditorService _edSvc;
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the editor service, no dialog is shown and the value comes back unchanged.
            _edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
            if (_edSvc != null)
            {
                string valueAsString = Convert.ToString(value);
                // The form is created once and reused for later edits made through this editor
                // instance.
                if (this.form == null)
                {
                    this.form = new Melmeto.DirectoryServices.UI.PickAttributeForm();
                    this.form.More = null;
                    this.form.StartPosition = FormStartPosition.CenterParent;
                }
                using (new WaitCursor())
                {
                    this.form.SelectedPropertyName = Convert.ToString(value);
                    // The value is replaced only when the dialog returns OK. Cancelling keeps the
                    // previous field.
                    if(_edSvc.ShowDialog(this.form) == System.Windows.Forms.DialogResult.OK)
                    {
                        value = this.form.SelectedPropertyName;
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // A modal style makes the property grid show an ellipsis button that opens the picker.
            return UITypeEditorEditStyle.Modal;
        }
    }

    /// <summary>
    /// A type converter attached to the Field property.
    /// </summary>
    public class ADAttributeTypeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            // Reports that no source type can be converted, including string.
            return false;
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A string is wrapped in a new ExpandableFieldPart holding one ConstantFragment with
            // that text. Other inputs go to the base converter.
            if (value is string)
            {
                ExpandableFieldPart dynamicValue = new ExpandableFieldPart();
                dynamicValue.AddFragment(new ConstantFragment(value as string));
                return dynamicValue;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

}
