/*
 * Makes a vCard property appear in the property grid as its value text and offers placeholder
 * choices. ConvertTo shows Value, or an empty string for null. ConvertFrom writes typed text into
 * the property being edited and returns that same object. GetStandardValues lists one
 * "{DisplayName}" entry for each browsable string property of T.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// Shows a vCard property in the grid as its value text and offers the fields of the imprint
	/// <typeparamref name="T"/> as placeholders ("{Company}").
	/// </summary>
	public sealed class vCardPropertyTemplatePropertyConverter<T> : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;

			// Without a context and property descriptor there is no object to write into, so the
			// text goes to the base converter, which throws NotSupportedException for a conversion
			// it does not support.
			if (text != null && context != null && context.PropertyDescriptor != null)
			{
				// The text becomes the value of the property being edited.
				vCardPropertyBase property = (vCardPropertyBase)context.PropertyDescriptor.GetValue(context.Instance);
				// The edited object is changed in place rather than replaced, so every holder of
				// that reference sees the new text.
				property.Value = text;
				return property;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			vCardPropertyBase property = value as vCardPropertyBase;

			if (destinationType == typeof(string) && property != null)
				return property.Value ?? string.Empty;

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// GetStandardValuesExclusive is not overridden and stays false, so free text can still
			// be typed beside the listed placeholders.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list is rebuilt on each call. For example, a browsable string property of T
			// shown as "Company" yields "{Company}". Properties of other types, or that are not
			// browsable, are skipped. The entries are sorted ignoring case in the current culture.
			string[] fields = TypeDescriptor.GetProperties(typeof(T)).Cast<PropertyDescriptor>()
				.Where(descriptor => descriptor.IsBrowsable && descriptor.PropertyType == typeof(string))
				.Select(descriptor => "{" + descriptor.DisplayName + "}")
				.OrderBy(field => field, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();

			return new StandardValuesCollection(fields);
		}
	}
}
