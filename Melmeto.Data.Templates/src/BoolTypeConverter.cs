using System;
using System.ComponentModel;
using System.Globalization;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Shows a flag in the property grid with the localized True/False texts and reads them back.
    /// </summary>
    public class BoolTypeConverter : BooleanConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
                return string.Equals(text.Trim(), Localize.BoolTypeConverter_ConvertFrom_True, StringComparison.CurrentCultureIgnoreCase)
                    || string.Equals(text.Trim(), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
                return (bool)value ? Localize.BoolTypeConverter_ConvertFrom_True : Localize.BoolTypeConverter_ConvertTo_False;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>A fragment that wraps another (the wrapper forwards to it).</summary>
    public interface IFragmentWrapper
    {
        ReplaceableFragment Fragment { get; set; }
    }
}
