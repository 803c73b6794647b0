/*
 * Compiles a field into generated code that formats the property value once at run time through
 * the static FormatValue. That code then writes the optional prefix, the value and the optional
 * suffix, each through the compiler's styled output. CompileFormattableString is public and static
 * so other components can use it, and a second overload maps the older enumTrim and enumChangeCase
 * names onto EnumTrim and EnumChangeCase. Properties that are neither strings nor value types skip
 * formatting entirely. Each setter fires a change, even when the value is the same.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A field of the imprint, written through the output writer (so it is escaped for the
    /// format), trimmed, re-cased, formatted and with its line breaks replaced as set.
    /// </summary>
    [Serializable]
    public partial class FormatableStringFragment : TemplateFieldFragment, ICanHideIfBlank, IHavePrefix, IHaveSuffix
    {
        /// <summary>Which ends of the value lose their white space.</summary>
        public enum EnumTrim
        {
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumTrim_None_Description")]
            None,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumTrim_Start_Description")]
            Start,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumTrim_End_Description")]
            End,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumTrim_Both_Description")]
            Both
        }

        /// <summary>How the case of the value is changed.</summary>
        public enum EnumChangeCase
        {
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumChangeCase_Leave_Description")]
            Leave,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumChangeCase_MakeUpper_Description")]
            MakeUpper,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumChangeCase_MakeLower_Description")]
            MakeLower,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumChangeCase_MakeProper_Description")]
            MakeProper,
            [LocalizedEnumDescription(typeof(FormatableStringFragment), "EnumChangeCase_ForceProper_Description")]
            ForceProper
        }

        /// <summary>The names the compile-based components (033, 007, 052) use for EnumTrim.</summary>
        public enum enumTrim
        {
            /// <summary>
            /// Only Both trims anything, through ToEnumTrim; the other three values all map to
            /// EnumTrim.None.
            /// </summary>
            None,
            NoTrim,
            Both,
            NoBreak
        }

        /// <summary>The names the compile-based components (033, 007, 052) use for EnumChangeCase.</summary>
        public enum enumChangeCase
        {
            /// <summary>
            /// Only Capitalized changes the case, mapping to MakeProper; None and NoChange map to
            /// Leave.
            /// </summary>
            None,
            NoChange,
            Capitalized
        }

        /// <summary>
        /// Default to the first enum members, None and Leave, which match their DefaultValue
        /// attributes.
        /// </summary>
        private EnumTrim _trim;
        private EnumChangeCase _case;
        private string _format;
        private string _lineBreakReplacement;
        private string _prefix;
        private string _suffix;
        private FragmentStyle _prefixStyle;
        private FragmentStyle _suffixStyle;
        private string _defaultValue;
        /// <summary>
        /// True by default, matching DefaultValue(true) on OutputIfEmpty, so an empty field still
        /// writes its prefix and suffix.
        /// </summary>
        private bool _outputIfEmpty = true;
        private bool _treatAsMarkup;

        public FormatableStringFragment() { }

        public FormatableStringFragment(TemplateField field, PartBase part) : base(field, part)
        {
        }

        public FormatableStringFragment(FormatableStringFragment other) : base(other)
        {
            _trim = other._trim;
            _case = other._case;
            _format = other._format;
            _lineBreakReplacement = other._lineBreakReplacement;
            _prefix = other._prefix;
            _suffix = other._suffix;
            // The styles are cloned and assigned through their properties, so the copy listens to
            // its own style objects rather than sharing the original's.
            if (other._prefixStyle != null)
                PrefixStyle = (FragmentStyle)other._prefixStyle.Clone();
            if (other._suffixStyle != null)
                SuffixStyle = (FragmentStyle)other._suffixStyle.Clone();
            _defaultValue = other._defaultValue;
            _outputIfEmpty = other._outputIfEmpty;
            _treatAsMarkup = other._treatAsMarkup;
            PrefixExcludesFieldStyle = other.PrefixExcludesFieldStyle;
        }

        [Category("Content")]
        [DefaultValue(EnumTrim.None)]
        [Description("Control spaces before and after the field")]
        public EnumTrim Trim
        {
            get { return _trim; }
            set
            {
                _trim = value;
                FireChanged();
            }
        }

        [Category("Appearance")]
        [DefaultValue(EnumChangeCase.Leave)]
        [Description("Control the case of the field")]
        public EnumChangeCase Case
        {
            get { return _case; }
            set
            {
                _case = value;
                FireChanged();
            }
        }

        [Category("Content")]
        [DefaultValue(null)]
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

        [Category("Content")]
        [DefaultValue(null)]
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

        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_Prefix_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_Prefix_Description")]
        [DefaultValue(null)]
        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                FireChanged();
            }
        }

        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_Suffix_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_Suffix_Description")]
        [DefaultValue(null)]
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(FormatableStringFragment), "FormatableStringFragment_PrefixStyle_DisplayName")]
        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_PrefixStyle_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_PrefixStyle_Description")]
        public FragmentStyle PrefixStyle
        {
            get { return _prefixStyle; }
            set
            {
                // Unhooks the old style before swapping it, so edits to a discarded style no
                // longer fire this fragment's change event.
                if (_prefixStyle != null)
                    _prefixStyle.StyleChanged -= OnStyleChanged;
                _prefixStyle = value;
                if (_prefixStyle != null)
                    _prefixStyle.StyleChanged += OnStyleChanged;
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(FormatableStringFragment), "FormatableStringFragment_SuffixStyle_DisplayName")]
        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_SuffixStyle_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_SuffixStyle_Description")]
        public FragmentStyle SuffixStyle
        {
            get { return _suffixStyle; }
            set
            {
                if (_suffixStyle != null)
                    _suffixStyle.StyleChanged -= OnStyleChanged;
                _suffixStyle = value;
                if (_suffixStyle != null)
                    _suffixStyle.StyleChanged += OnStyleChanged;
                FireChanged();
            }
        }

        /// <summary>True when the prefix is written outside the field's character style.</summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool PrefixExcludesFieldStyle { get; set; }

        /// <summary>The text written when the field is empty.</summary>
        [LocalizedDisplayName(typeof(FormatableStringFragment), "FormatableStringFragment_DefaultValue_DisplayName")]
        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_DefaultValue_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_DefaultValue_Description")]
        [DefaultValue(null)]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                FireChanged();
            }
        }

        /// <summary>False: an empty field writes nothing, not even its prefix and suffix.</summary>
        [Browsable(false)]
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

        [XmlIgnore]
        [LocalizedDisplayName(typeof(FormatableStringFragment), "FormatableStringFragment_HideIfBlank_DisplayName")]
        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_HideIfBlank_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_HideIfBlank_Description")]
        [DefaultValue(false)]
        public bool HideIfBlank
        {
            // An inverted view of OutputIfEmpty. It is XmlIgnore, so only OutputIfEmpty is stored.
            get { return !OutputIfEmpty; }
            set { OutputIfEmpty = !value; }
        }

        /// <summary>True: the value (and prefix and suffix) are markup and written as they are.</summary>
        [LocalizedDisplayName(typeof(FormatableStringFragment), "FormatableStringFragment_TreatAsMarkup_DisplayName")]
        [LocalizedCategory(typeof(FormatableStringFragment), "FormatableStringFragment_TreatAsMarkup_Category")]
        [LocalizedDescription(typeof(FormatableStringFragment), "FormatableStringFragment_TreatAsMarkup_Description")]
        [DefaultValue(false)]
        public bool TreatAsMarkup
        {
            get { return _treatAsMarkup; }
            set
            {
                _treatAsMarkup = value;
                FireChanged();
            }
        }

        public override void Compile(TemplateCompiler compiler)
        {
            PropertyInfo property = CompileUsedProperty(compiler);
            // The generated code reads the property on its own instance, so the value is taken at
            // run time. In the branch that is not formatted, Trim, Case, Format, the prefix, the
            // suffix, DefaultValue and HideIfBlank are not applied.
            CodeExpression value = new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), property.Name);
            // Text and simple values are formatted; anything else (a document, an image) is
            // handed to the writer as it is.
            if (property.PropertyType == typeof(string) || property.PropertyType.IsValueType)
                CompileFormattableString(compiler, value, OutputIfEmpty, DefaultValue, TreatAsMarkup, Format, Trim, Case, Prefix, Suffix, PrefixStyle, SuffixStyle, LineBreakReplacement, CharacterStyle);
            else
                compiler.CompileStyledOutput(value, CharacterStyle, false);
        }

        public override object Clone()
        {
            return new FormatableStringFragment(this);
        }

        #region Compiling and formatting fields

        /// <summary>The older trim names as EnumTrim (NoBreak keeps the spaces, as NoTrim does).</summary>
        public static EnumTrim ToEnumTrim(enumTrim trim)
        {
            // Both maps to Both; None, NoTrim and NoBreak all map to None.
            return trim == enumTrim.Both ? EnumTrim.Both : EnumTrim.None;
        }

        /// <summary>The older case names as EnumChangeCase (Capitalized is proper case).</summary>
        public static EnumChangeCase ToEnumChangeCase(enumChangeCase changeCase)
        {
            // Capitalized maps to MakeProper; None and NoChange map to Leave.
            return changeCase == enumChangeCase.Capitalized ? EnumChangeCase.MakeProper : EnumChangeCase.Leave;
        }

        /// <summary>
        /// The text a field writes (FormatHelpers.FormatString: trimmed, line breaks replaced,
        /// re-cased, then put into the composite format). Null gives an empty string.
        /// </summary>
        public static string FormatValue(object value, string format, EnumTrim trim, EnumChangeCase changeCase, string lineBreakReplacement)
        {
            // Any other value is turned into text with ToString before trimming, line-break
            // replacement, re-casing and formatting.
            if (value == null)
                return string.Empty;
            return Formatting.FormatHelpers.FormatString(value.ToString(), lineBreakReplacement, trim, changeCase, format);
        }

        /// <summary>
        /// Compiles the output of a field value: the value is formatted once into a local; when
        /// it is empty and outputIfEmpty is off nothing is written (not even prefix and suffix),
        /// otherwise the fallback value stands in for an empty value, and prefix, value and
        /// suffix are written each in the current style merged with its own style. Prefix and
        /// suffix are text like the value: escaped, unless treatAsMarkup.
        /// </summary>
        public static void CompileFormattableString(TemplateCompiler compiler, CodeExpression value, bool outputIfEmpty,
            string defaultValue, bool treatAsMarkup, string format, EnumTrim trim, EnumChangeCase changeCase,
            string prefix, string suffix, FragmentStyle prefixStyle, FragmentStyle suffixStyle,
            string lineBreakReplacement, FragmentStyle valueStyle = null)
        {
            // Each call takes the next compiler sequence number for its local, giving names such
            // as value7 and value8. This keeps several fields compiled into the same generated
            // code from clashing.
            string valueName = string.Format("value{0}", compiler.GetNextSequence());
            CodeVariableReferenceExpression valueVariable = new CodeVariableReferenceExpression(valueName);
            CodeTypeReferenceExpression fragmentType = new CodeTypeReferenceExpression(typeof(FormatableStringFragment));
            // Emits string valueN = FormatableStringFragment.FormatValue((object)expr, format,
            // EnumTrim.X, EnumChangeCase.Y, lineBreakReplacement), with the enum members
            // referenced by name.
            compiler.Statements.Add(new CodeVariableDeclarationStatement(typeof(string), valueName,
                new CodeMethodInvokeExpression(fragmentType, "FormatValue",
                    new CodeCastExpression(typeof(object), value),
                    new CodePrimitiveExpression(format),
                    new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(EnumTrim)), trim.ToString()),
                    new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(EnumChangeCase)), changeCase.ToString()),
                    new CodePrimitiveExpression(lineBreakReplacement))));

            CodeExpression isEmpty = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(string)), "IsNullOrEmpty", valueVariable);
            CodeStatementCollection body;
            // In this branch the output goes straight into the current statements. The fallback
            // replaces an empty value only when the fallback itself is non-empty. Without a
            // fallback, an empty value still writes the prefix and suffix around nothing.
            if (outputIfEmpty)
            {
                if (!string.IsNullOrEmpty(defaultValue))
                    compiler.Statements.Add(new CodeConditionStatement(isEmpty,
                        new CodeAssignStatement(valueVariable, new CodePrimitiveExpression(defaultValue))));
                body = compiler.Statements;
            }
            else
            {
                // Emits if (string.IsNullOrEmpty(valueN) == false). CodeDom has no logical-not
                // operator, so the check compares with false. The fallback value is not used in
                // this branch.
                CodeConditionStatement notEmpty = new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(isEmpty, CodeBinaryOperatorType.ValueEquality, new CodePrimitiveExpression(false)));
                compiler.Statements.Add(notEmpty);
                body = notEmpty.TrueStatements;
            }

            // Pushing the chosen statement list makes the output calls below land inside it. The
            // pop in finally restores the outer list even if compiling throws.
            compiler.StatementsStack.Push(body);
            try
            {
                // The prefix and suffix are written only when they are non-empty, always in the
                // order prefix, value, suffix.
                if (!string.IsNullOrEmpty(prefix))
                    compiler.CompileStyledOutput(new CodePrimitiveExpression(prefix), prefixStyle, treatAsMarkup);
                // valueStyle may be null, in which case the value is written in the current style
                // alone.
                compiler.CompileStyledOutput(valueVariable, valueStyle, treatAsMarkup);
                if (!string.IsNullOrEmpty(suffix))
                    compiler.CompileStyledOutput(new CodePrimitiveExpression(suffix), suffixStyle, treatAsMarkup);
            }
            finally
            {
                compiler.StatementsStack.Pop();
            }
        }

        /// <summary>The same with the older trim and case names.</summary>
        public static void CompileFormattableString(TemplateCompiler compiler, CodeExpression value, bool outputIfEmpty,
            string defaultValue, bool treatAsMarkup, string format, enumTrim trim, enumChangeCase changeCase,
            string prefix, string suffix, FragmentStyle prefixStyle, FragmentStyle suffixStyle,
            string lineBreakReplacement, FragmentStyle valueStyle = null)
        {
            // Maps the older names through ToEnumTrim and ToEnumChangeCase. For example,
            // enumTrim.NoBreak keeps the spaces and enumChangeCase.Capitalized becomes MakeProper.
            CompileFormattableString(compiler, value, outputIfEmpty, defaultValue, treatAsMarkup, format,
                ToEnumTrim(trim), ToEnumChangeCase(changeCase), prefix, suffix, prefixStyle, suffixStyle,
                lineBreakReplacement, valueStyle);
        }

        #endregion
    }
}
