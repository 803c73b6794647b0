/*
 * Converter bound to one component and descriptor that ignores the value the grid passes in.
 * ConvertTo renders the bound property's current value through that property's own converter.
 * ConvertFrom converts input with that converter and writes the result straight onto the bound
 * component.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Melmeto.Data.Converters
{
	public class IndirectPropertyTypeConverter : ExpandableObjectConverter
	{
		public object Component { get; set; }
		public PropertyDescriptor PropertyDescriptor { get; set; }

		public IndirectPropertyTypeConverter (object component, PropertyDescriptor propDescriptor)
		{
			Component = component;
			PropertyDescriptor = propDescriptor;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Only the exact property type counts, so conversion to string is refused unless the
			// property itself is a string.
			return PropertyDescriptor.PropertyType == destinationType;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			object o = PropertyDescriptor.GetValue(Component);
			if (PropertyDescriptor.Converter != null)
				return PropertyDescriptor.Converter.ConvertTo(context, culture, o, destType);
			else
				return base.ConvertTo(context, culture, o, destType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (PropertyDescriptor.Converter != null)
				return PropertyDescriptor.Converter.CanConvertFrom(context, sourceType);
			else
				return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (PropertyDescriptor.Converter != null)
			{
				object o = PropertyDescriptor.Converter.ConvertFrom(context, culture, value);
				// The converted value is written immediately and also returned, so the caller gets
				// the same object that was stored.
				PropertyDescriptor.SetValue(Component, o);
				return o;
			}
			else
				return base.ConvertFrom(context, culture, value);
		}
	}
}
