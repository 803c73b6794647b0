/*
 * Compiles a date field into generated code that calls the static FormatValue at run time. The
 * call passes the property's value as object, the chosen DateTimeFormat member by name, and the
 * custom format as a literal. FormatValue converts the value with Convert.ToDateTime and leaves
 * the formatting to FormatHelpers.FormatDateString. Setting a non-empty CustomFormat also switches
 * Format to Custom, and each property set fires a change.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Formatting;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A date field of the imprint (e.g. Now), written in one of the date formats or a custom
    /// .NET date format.
    /// </summary>
    [Serializable]
    public partial class FormatableDateFragment : TemplateFieldFragment
    {
        private DateTimeFormat _format;
        private string _customFormat;

        public FormatableDateFragment() { }

        public FormatableDateFragment(TemplateField field, PartBase part) : base(field, part)
        {
        }

        public FormatableDateFragment(FormatableDateFragment other) : base(other)
        {
            // The copy takes the format choice and the custom format string as they are.
            _format = other._format;
            _customFormat = other._customFormat;
        }

        [LocalizedDisplayName(typeof(FormatableDateFragment), "FormatableDateFragment_Format_DisplayName")]
        [LocalizedCategory(typeof(FormatableDateFragment), "FormatableDateFragment_Format_Category")]
        [LocalizedDescription(typeof(FormatableDateFragment), "FormatableDateFragment_Format_Description")]
        [DefaultValue(DateTimeFormat.Default)]
        public DateTimeFormat Format
        {
            get { return _format; }
            set
            {
                _format = value;
                FireChanged();
            }
        }

        /// <summary>The .NET date format used with Format Custom; setting one selects Custom.</summary>
        [LocalizedDisplayName(typeof(FormatableDateFragment), "FormatableDateFragment_CustomFormat_DisplayName")]
        [LocalizedCategory(typeof(FormatableDateFragment), "FormatableDateFragment_CustomFormat_Category")]
        [LocalizedDescription(typeof(FormatableDateFragment), "FormatableDateFragment_CustomFormat_Description")]
        [DefaultValue(null)]
        public string CustomFormat
        {
            get { return _customFormat; }
            set
            {
                // A non-empty value selects Custom. Setting null or "" clears the custom format
                // but leaves Format unchanged, so it may still read Custom.
                _customFormat = value;
                if (!string.IsNullOrEmpty(value))
                    _format = DateTimeFormat.Custom;
                FireChanged();
            }
        }

        /// <summary>The date as the fragment writes it; no date gives an empty string.</summary>
        public static string FormatValue(object value, DateTimeFormat format, string customFormat)
        {
            // A null value writes nothing. Convert.ToDateTime throws for a value it cannot
            // convert.
            if (value == null)
                return string.Empty;
            // A null custom format is passed on as an empty string.
            return FormatHelpers.FormatDateString(Convert.ToDateTime(value), format, customFormat ?? string.Empty);
        }

        public override void Compile(TemplateCompiler compiler)
        {
            PropertyInfo property = CompileUsedProperty(compiler);
            CodeExpression value = new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(typeof(FormatableDateFragment)), "FormatValue",
                new CodeCastExpression(typeof(object), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), property.Name)),
                new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DateTimeFormat)), _format.ToString()),
                new CodePrimitiveExpression(_customFormat));
            // False means the formatted date is written as text, not markup.
            compiler.CompileStyledOutput(value, CharacterStyle, false);
        }

        public override object Clone()
        {
            return new FormatableDateFragment(this);
        }
    }
}
