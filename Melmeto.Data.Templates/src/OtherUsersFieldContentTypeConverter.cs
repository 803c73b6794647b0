/*
 * Lets a property grid show an OtherUsersFieldContent as text by converting it to the string form
 * of its Content.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Data.Templates
{
    public class OtherUsersFieldContentTypeConverter : TypeConverter
    {
        /// <summary>
        /// Every type other than string is decided by the base CanConvertTo.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
        {
            // String is accepted for any value here, although ConvertTo formats only
            // OtherUsersFieldContent itself.
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertTo(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            // Values of another type, or null, fall through to the base converter; a
            // FormatException while formatting Content is replaced by the text of a new, default
            // Condition.
            if (destinationType == typeof (string))
            {
                try
                {
                    var otherUsersFieldContent = value as OtherUsersFieldContent;
                    if (otherUsersFieldContent != null)
                    {
                        return otherUsersFieldContent.Content.ToString();
                    }
                }
                catch (FormatException)
                {
                    return new Condition().ToString();
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
