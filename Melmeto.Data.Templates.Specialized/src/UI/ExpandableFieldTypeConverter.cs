using System;
using System.ComponentModel;
using System.Globalization;

namespace Melmeto.Data.Templates.Specialized.UI
{
    /// <summary>
    /// Shows an <see cref="ExpandableField"/> in the property grid under its display name, with its
    /// own properties expandable below it (ZoneBase's Misc content).
    /// </summary>
    public class ExpandableFieldTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ExpandableField field = value as ExpandableField;
            if (destinationType == typeof(string) && field != null)
                return field.DisplayName;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
