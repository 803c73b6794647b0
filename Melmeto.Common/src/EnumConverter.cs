using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Melmeto.Common
{
    /// <summary>
    /// Used to convert enumerated types to and from friendly descriptions. To use with enums, use
    /// a code fragment similar to this:
    /// <code>
    /// //
    /// // The following will turn 
    /// //
    /// // <priority>Top</priority>
    /// //
    /// //
    /// // into the value Urgent
    /// //
    /// // and
    /// //
    /// // <priority>low</priority>
    /// //
    /// //
    /// // into the value Low
    /// //
    /// [TypeConverter(typeof(EnumConverter&lt;Priority>))]
    /// public enum Priority
    /// {
    ///     Low,
    ///     Normal,
    ///     [Description("Top")]
    ///     Urgent
    /// }
    /// </code>
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    public class EnumConverter<T> : EnumConverter
    {
        private Type _enumType;

        /// <summary>
        /// Constructs an enumerated type converter.
        /// </summary>
        public EnumConverter()
            : base(typeof(T))
        {
            _enumType = typeof(T);
        }

        // Converts enum to string
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Only string targets are accepted. The base enum conversions to other types are no
            // longer offered.
            return destType == typeof(string);
        }

        // Converts enum to string
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // destType is not checked here, because CanConvertTo limits callers to string.
            return Description(value);
        }

        // Converts a string into an enum
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        // Converts a string into an enum
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            T enumValue;
            // Conversion throws instead of returning a default when the text does not match.
            if (!TryParse((string)value, out enumValue))
                throw new InvalidEnumArgumentException(string.Format("Unabled to convert {0} to enumerated type {1}", value, typeof(T).FullName));
            return enumValue;
        }

        /// <summary>
        /// Gets the friendly description of an enumerated value.
        /// </summary>
        /// <param name="value">Enumerated value.</param>
        /// <returns>The description, or the value's name if it has none.</returns>
        public static string Description(object value)
        {
            // A value with no named member makes GetName return null, so its text is returned.
            string name = Enum.GetName(typeof(T), value);
            if (name == null)
                return value.ToString();
            FieldInfo fi = typeof(T).GetField(name);
            DescriptionAttribute attrib = (attrib = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute) != null ? attrib : null;
            if (attrib != null)
                return attrib.Description;
            // When there is no description, the member name is returned.
            return value.ToString();
        }

        public static bool TryParse(string desc, out T value)
        {
            // Look up any Description attributes and see if the text matches.
            // eg [Description("Title")]Boss
            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                DescriptionAttribute attrib = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
                // Descriptions are matched exactly and are case sensitive. They are checked before
                // names, so a description that equals another member's name wins.
                if (attrib != null && desc == attrib.Description)
                {
                    value = (T)Enum.Parse(typeof(T), fi.Name, true);
                    return true;
                }
            }

            // Look up anything with an equal name
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                // Names are matched without regard to case.
                if (name.Equals(desc, StringComparison.InvariantCultureIgnoreCase))
                {
                    value = (T)Enum.Parse(typeof(T), name);
                    return true;
                }
            }
            value = default(T);
            return false;
        }
    }
}
