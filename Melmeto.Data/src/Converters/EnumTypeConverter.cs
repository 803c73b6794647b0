using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// Converts any enumerated type to and from its friendly text: the member's Description
    /// attribute where it has one, else the member name. Named on an enum as
    /// [TypeConverter(typeof(EnumTypeConverter))]; TypeDescriptor passes the enum type in.
    /// </summary>
    public class EnumTypeConverter : EnumConverter
    {
        public EnumTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && Enum.IsDefined(EnumType, value))
            {
                FieldInfo fi = EnumType.GetField(Enum.GetName(EnumType, value));
                DescriptionAttribute attrib = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
                return attrib != null ? attrib.Description : value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                foreach (FieldInfo fi in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    DescriptionAttribute attrib = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attrib != null && attrib.Description == text)
                        return fi.GetValue(null);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
