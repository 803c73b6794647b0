using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates;
using Melmeto.Diagnostics;
using System.CodeDom;
using Melmeto.Data.Templates.Components.Base;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Connectors.MailRules.Resources;
using System.Drawing;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>A component that outputs a field from the sender's Active Directory entry</summary>
	[Serializable]
    [Obsolete("Use the newer class 'NewADField' (if it has been implemented) instead")]
    public class ADField : InsertableComponent, IFragmentEditor
    {
        #region Constructors

        private const string DefaultDisplayName = "Sender AD Field";

        /// <summary>Initializes a new instance of the <see cref="ADField"/> class.</summary>
        public ADField()
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>Initializes a new instance of the <see cref="ADField"/> class using the specified IInsertableObject and PartBase objects.</summary>
        /// <param name="insertableObject">An object implementing the IInsertableObject interface.</param>
        /// <param name="part">The PartBase to use.</param>
		public ADField(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
            // Only this constructor creates style objects. The parameterless one leaves
            // PrefixStyle and SuffixStyle null until they are assigned.
            PrefixStyle = new FragmentStyle();
            SuffixStyle = new FragmentStyle();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public ADField(ADField other)
            : base(other)
		{
            // Assigns the backing field directly so the Field setter's DisplayName logic and
            // FireChanged do not run during copying.
            _field = other._field;
            Case = other.Case;
            Trim = other.Trim;
            Format = other.Format;
			Prefix = other.Prefix;
			Suffix = other.Suffix;
			OutputIfEmpty = other.OutputIfEmpty;
            DefaultValue = other.DefaultValue;
            LineBreakReplacement = other.LineBreakReplacement;
			// Cloned styles give the copy its own style objects. The setter then subscribes the
			// copy to its own StyleChanged events rather than sharing the source's.
			PrefixStyle = other.PrefixStyle == null ? null : other.PrefixStyle.Clone() as FragmentStyle;
			SuffixStyle = other.SuffixStyle == null ? null : other.SuffixStyle.Clone() as FragmentStyle;
			TreatAsMarkup = other.TreatAsMarkup;
        }

        #endregion

        private string _field;
		private FormatableStringFragment.enumChangeCase m_changeCase = FormatableStringFragment.enumChangeCase.None;
		private FormatableStringFragment.enumTrim m_trim = FormatableStringFragment.enumTrim.None;
        private string _format;
        private string _prefix;
		private string _suffix;
		private string _lineBreakReplacement;
		private string _defaultValue;
        private bool _outputIfEmpty = true;
        private FragmentStyle _prefixStyle;
		private FragmentStyle _suffixStyle;
		private bool _treatAsMarkup = false;

        /// <summary>
        /// The field from the Active Directory from which to collect the data
        /// </summary>
        [TypeConverter(typeof(ADAttributeTypeConverter))]
        [Category("Active Directory")]
        [DisplayName("AD Field")]
        [Description("The field from the Active Directory from which to collect the data")]
        [Editor(typeof(ADAttributePickerUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Field
        {
            get { return _field; }
            set
            {
                // DisplayName follows the field name until the user renames it. Default "Sender AD
                // Field" with Field "department" becomes "department". A later Field "title" then
                // becomes "title". A custom name such as "Dept" is kept.
                if (DisplayName == _field) DisplayName = string.Empty;
                _field = value;
                if (DisplayName == DefaultDisplayName || string.IsNullOrEmpty(DisplayName)) 
                    DisplayName = _field;
                FireChanged();
            }
        }

		/// <summary>
		/// If True, treat embedded markup as markup rather than constant text
		/// </summary>
		[Description("If True, treat embedded HTML or RTF codes as markup rather than content")]
		[Category("Behavior")]
		[DefaultValue(false)]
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
		[Description("Control the case of the field")]
		[Category("Appearance")]
		[TypeConverter(typeof(EnumConverter<FormatableStringFragment.enumChangeCase>))]
		[DefaultValue(FormatableStringFragment.enumChangeCase.None)]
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
		[Description("Control spaces before and after the field")]
		[Category("Content")]
		[TypeConverter(typeof(EnumConverter<FormatableStringFragment.enumTrim>))]
		[DefaultValue(FormatableStringFragment.enumTrim.None)]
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
        [DefaultValue("")]
        [Description("The .NET format string to be applied when outputting the field")]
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
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [XmlIgnore]
        [Category("Content")]
        public string Prefix
        {
            get { return _prefix; }
            set 
			{ 
				_prefix = value;
				FireChanged();
			}
        }

        [XmlElement(ElementName = "Prefix")]
        [Browsable(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrefixSerialization
        {
            // Stored as "=?B?" + Base64 of UTF-16LE bytes + "?=" so that line breaks, surrounding
            // spaces and markup come through XML intact. For example, "A" gives bytes 41 00, which
            // gives "=?B?QQA=?=". Null or empty gives an empty string.
            get { return (string.IsNullOrEmpty(Prefix)?string.Empty:string.Format("=?B?{0}?=", System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Prefix)))) ; }
            // Only values with the wrapper are decoded, and text without it is taken as is.
            // Substring(4, Length - 6) removes the four-character "=?B?" and the two-character
            // "?=". Null or empty becomes an empty Prefix.
            set { if (string.IsNullOrEmpty(value)) Prefix = string.Empty; else if (value.StartsWith("=?B?") && value.EndsWith("?=")) Prefix = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(value.Substring(4, value.Length - 6))); else Prefix = value; }
        }

        /// <summary>
        /// A string of text that appears after the field
        /// </summary>
        [Description("A string of text that appears after the field")]
        [Category("Content")]
        [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        [DefaultValue("")]
        public string Suffix
        {
            get { return _suffix; }
            set 
			{ 
				_suffix = value;
				FireChanged();
			}
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [Browsable(false)]
        [XmlElement(ElementName = "Suffix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SuffixSerialization
        {
            get { return (string.IsNullOrEmpty(Suffix) ? string.Empty : string.Format("=?B?{0}?=", System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Suffix)))); }
            // Same encoding and decoding rules as PrefixSerialization.
            set { if (string.IsNullOrEmpty(value)) Suffix = string.Empty; else if (value.StartsWith("=?B?") && value.EndsWith("?=")) Suffix = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(value.Substring(4, value.Length - 6))); else Suffix = value; }
        }

		/// <summary>
		/// The value to use when the field is empty
		/// </summary>
		[Description("The value to use when the field is empty")]
		[DefaultValue("")]
		[Category("Content")]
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
		/// Replacement for line breaks if required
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

		/// <summary>Control whether or not to hide the format if the field is blank</summary>
		[XmlIgnore]
		[DefaultValue(false)]
		[Category("Behavior")]
		[Description("Do not display the prefix and suffix if the field has no data. This setting ignores the Fallback value")]
		[DisplayName("Hide if blank")]
		public bool HideIfBlank
		{
			// Inverse view of OutputIfEmpty for the property grid. It is XmlIgnore, so only
			// OutputIfEmpty is stored.
			get { return !OutputIfEmpty; }
			set { OutputIfEmpty = !value; }
		}

		/// <summary>Determines whether the format/prefixes should be output if the field is empty</summary>
		[Browsable(false)]
		[Category("Behaviour")]
		[DisplayName("Output if empty")]
		[Description("Should the format/prefixes be output if the field is empty")]
		[DefaultValue(true)]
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
        /// Styling options for the prefix
        /// </summary>
        [Description("Control the font and appearance of the prefix")]
        [Category("Appearance")]
        [DisplayName("Prefix font")]
        public FragmentStyle PrefixStyle
        {
            get
            {
                return _prefixStyle;
            }
            set
            {
                // Unhooks from the old style first so it stops raising changes into this
                // component. Assigning null just detaches, with no FireChanged, which Dispose
                // relies on.
                if (_prefixStyle != null) _prefixStyle.StyleChanged -= OnStyleChanged;
                _prefixStyle = value;
                if (_prefixStyle != null)
                {
                    _prefixStyle.StyleChanged += OnStyleChanged;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Styling options for the suffix
        /// </summary>
        [DisplayName("Suffix font")]
        [Description("Control the font and appearance of the suffix")]
        [Category("Appearance")]
        public FragmentStyle SuffixStyle
        {
            get
            {
                return _suffixStyle;
            }
            set
            {
                if (_suffixStyle != null) _suffixStyle.StyleChanged -= OnStyleChanged;
                _suffixStyle = value;
                if (_suffixStyle != null)
                {
                    _suffixStyle.StyleChanged += OnStyleChanged;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// human readable, friendly name
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        /// <summary>
        /// the category of this component
        /// </summary>
        /// <returns></returns>
        public override string Category
        {
            get { return "Message Sender.Other AD Fields"; }
        }

        /// <summary>
        /// description text to describe this component to end users
        /// </summary>
        /// <returns></returns>
        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        /// <summary>
        /// icon to represent this component to end users
        /// </summary>
        /// <returns></returns>
        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        /// <summary>
        /// create a new fragment of this type, with the given parent PartBase
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public override IFragment CreateFragment(PartBase part)
        {
            return new ADField(this, part);
        }


        /// <summary>
        /// Clone this component
        /// </summary>
        public override object Clone()
        {
            return new ADField(this);
        }

        /// <summary>
        /// Compile method, to enable components to insert custom code into the CodeDOM
        /// </summary>
        /// <param name="compiler">Parent compiler</param>
        public override void Compile(TemplateCompiler compiler)
        {
            //need to just skip the property if field is empty
            if (string.IsNullOrEmpty(_field)) return;

			// The generated class is compiled with this assembly referenced.
			compiler.CodeBehind.ReferencedAssemblies.Add("Melmeto.Messaging.Dll");

			// create the property
			CodeMemberProperty newProp = new CodeMemberProperty();
            // The sequence number keeps property names distinct when a template holds several of
            // these components, for example ADField1 and ADField2.
            newProp.Name = string.Format("ADField{0}", compiler.GetNextSequence());

			newProp.Attributes = MemberAttributes.Public;

			newProp.Comments.Add(new CodeCommentStatement(string.Format("Property for accessing AD field [{0}]", Field)));

			newProp.Type = new CodeTypeReference(typeof(string));

			// decorate the property with an attribute to specify the name of the
			// user's attributes, so it can be accessed from user code.
			newProp.CustomAttributes = new CodeAttributeDeclarationCollection();

			// add AD field name attribute
			newProp.CustomAttributes.Add(
				new CodeAttributeDeclaration(
					new CodeTypeReference(typeof(ADFieldNameAttribute)),
					new CodeAttributeArgument[] {
						new CodeAttributeArgument(
							new CodePrimitiveExpression(Field)
						)
					})
			);

            // CS: return GetStringValue(FromOrSender, "Department")

            CodePropertyReferenceExpression senderRef = new CodePropertyReferenceExpression(
                new CodeThisReferenceExpression(),
                "FromOrSender"
                );

            // The generated getter is this.GetStringValue(this.FromOrSender, "<Field>"). It
            // expects the generated type to provide both members.
            CodeMethodInvokeExpression getterInvoke = new CodeMethodInvokeExpression(
                new CodeMethodReferenceExpression(
                    new CodeThisReferenceExpression(),
                    "GetStringValue"),
                    new CodeExpression[0]
                );

            getterInvoke.Parameters.Add(senderRef);
            // The field name goes into the generated code as a string literal. CodeDom escapes
            // quotes and other special characters in it.
            getterInvoke.Parameters.Add(new CodePrimitiveExpression(Field));

            // Each read of the property looks up the value again. Nothing is cached in the
            // generated code.
            newProp.GetStatements.Add(new CodeMethodReturnStatement(getterInvoke));

			// Add new property to codetype
			compiler.CodeType.Members.Add(newProp);

			// Records the new property as used on the generated type, so it is counted together
			// with properties registered by other components.
			compiler.AddUsedProperty(compiler.CodeType.Name, newProp.Name);

			compiler.Comment(string.Format("Output AD field {0} from property {1}", Field, newProp.Name));

			// add code that outputs this component
			CodePropertyReferenceExpression valueExpression = new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), newProp.Name);

			// output string member with formatting
			FormatableStringFragment.CompileFormattableString(
				compiler,
				valueExpression,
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
				LineBreakReplacement
				);
        }

        /// <summary>
        /// This component declares that it has a smart tag layout so that it can
        /// be roundtripped in the UI
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasSmartTag
        {
            get { return true; }
        }

        #region IFragmentEditor Members

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowSmartTagOnNew
        {
            get { return true; }
        }

        #endregion

		#region IFragmentEditor Members

		/// <summary>
		/// Opens the editor for Field only and always reports OK, whatever the user does in the
		/// editor.
		/// </summary>
		public DialogResult ShowSmartTag()
		{
            EditProperty(this, GetType().GetProperty("Field"));
			return DialogResult.OK;
		}

		/// <summary>Opens the editor for Field (the position is not used).</summary>
		public DialogResult ShowSmartTag(int top, int left)
		{
			return ShowSmartTag();
		}

		#endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Assigning null through the setters unhooks this component from both styles'
                // StyleChanged events without raising FireChanged.
                SuffixStyle = null;
                PrefixStyle = null;
            }
            base.Dispose(disposing);
        }

    }
}
