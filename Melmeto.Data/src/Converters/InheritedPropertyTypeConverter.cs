/*
 * Generic TypeConverter that delegates to a lazily built T and adds inherited-value display. When
 * asked to render a null value, it finds the real component behind any DesignProperty wrappers and
 * looks up the effective value through InheritedPropertyHelper. It returns that value's text
 * followed by a localized note on where the value comes from. ConvertFrom recognises text carrying
 * the localized Inherited or Default wording and turns it into an empty string before passing it
 * on, so displayed text can be converted back by T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Reflection;
using Melmeto.Common.UI.TypeEditors;
using System.Drawing.Design;

using Melmeto.Data.Converters.Resources;
using Melmeto.Data.Templates;
using Melmeto.Common.Interfaces;

namespace Melmeto.Data.Converters
{
	/// <summary>
	/// Base class that allows us to define a converter for a property that when
	/// provided with a null value will attempt to find an inherited value from
	/// up the object tree and use its string representation as the edited value.
	/// </summary>
	public class InheritedPropertyTypeConverter<T> : TypeConverter
		where T : TypeConverter
	{
		TypeConverter _base;

		/// <summary>
		/// Builds _base once and caches it. A NullableConverter needs the property type, so without
		/// a context _base stays null, callers fall back to plain TypeConverter behaviour, and a
		/// later call with a context tries again. The first context seen fixes the nullable's
		/// underlying type for this instance.
		/// </summary>
		private void ConstructBaseConverter(ITypeDescriptorContext context)
		{
			if (_base == null)
			{
				if (typeof(NullableConverter).IsAssignableFrom(typeof(T)))
				{
					if (context != null)
					{
						_base = new NullableConverter(context.PropertyDescriptor.PropertyType);
					}
				}
				else
				{
					_base = (TypeConverter)Activator.CreateInstance(typeof(T));
				}
			}
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			ConstructBaseConverter(context);
			if (_base != null) 
				return _base.CanConvertTo(context, destinationType);
			
			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			ConstructBaseConverter(context);
			if (_base != null) 
				return _base.CanConvertFrom(context, sourceType);

			return base.CanConvertFrom(context, sourceType);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.CreateInstance(context, propertyValues);

			return base.CreateInstance(context, propertyValues);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetCreateInstanceSupported(context);

			return base.GetCreateInstanceSupported(context);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetProperties(context, value, attributes);

			return base.GetProperties(context, value, attributes);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetPropertiesSupported(context);

			return base.GetPropertiesSupported(context);
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetStandardValues(context);

			return base.GetStandardValues(context);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetStandardValuesExclusive(context);

			return base.GetStandardValuesExclusive(context);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.GetStandardValuesSupported(context);

			return base.GetStandardValuesSupported(context);
		}

		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			ConstructBaseConverter(context);
			if (_base != null)
				return _base.IsValid(context, value);

			return base.IsValid(context, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			ConstructBaseConverter(context);

			// Non-null values, and null values without a context, are converted normally; the
			// inherited lookup below yields a string or null whatever destType asks for.
			if (!InheritedPropertyHelper.IsNull(value))
			{
				if (_base != null) 
					return _base.ConvertTo(context, culture, value, destType);

				return base.ConvertTo(context, culture, value, destType);
			}
            			
			if (context == null)
			{
				if (_base != null)
					return _base.ConvertTo(context, culture, value, destType);

				return base.ConvertTo(context, culture, value, destType);
			}

			// Find the actual source instance of the null value, ignoring DesignProperty instances
			object actualInstance = context.Instance;
			PropertyDescriptor actualDescriptor = context.PropertyDescriptor;

			// Descriptors may be wrapped more than once, so layers are peeled until the innermost
			// descriptor and its component remain.
			while (actualDescriptor is DesignProperty)
			{
				actualInstance = ((DesignProperty)actualDescriptor).Component;
				actualDescriptor = ((DesignProperty)actualDescriptor).BaseDescriptor;
			}

			InheritedPropertyHelper.InheritedPropertyValue res = InheritedPropertyHelper.FindEffectiveValue(actualInstance, actualDescriptor);

			// With no effective value, null is returned instead of text.
			if (res.IsNull)
			{
				return null;
            }

			StringBuilder sb = new StringBuilder();

			IHaveContainer hc = res.ActualInstance as IHaveContainer;

			// When the effective value is the object's own, the text describes its owner's value
			// instead. It shows the localized Default wording when there is no owner or the owner
			// has no effective value. The Inherited suffix appears only when the owner's value
			// comes from an IHaveContainer.
			if (res.ActualInstance == actualInstance)
		    {
				IHaveOwner iho = res.ActualInstance as IHaveOwner;

				if (iho != null && iho.Owner != null)
				{
									
					InheritedPropertyHelper.InheritedPropertyValue owner = InheritedPropertyHelper.FindEffectiveValue(iho.Owner, actualDescriptor);

					// ConvertToString re-enters ConvertTo with string as the target; a non-null
					// value takes the plain conversion path there, so the inheritance lookup does
					// not run again for it.
					sb.Append(owner.IsNull ? Localize.InheritedPropertyTypeConverter_ConvertTo_Default : ConvertToString(context, owner.Value));

					hc = owner.ActualInstance as IHaveContainer;
					if (hc != null)
					{
						sb.AppendFormat(" ({0})", Localize.InheritedPropertyTypeConverter_ConvertTo_Inherited);
					}
				}
				else
				{
					sb.Append(Localize.InheritedPropertyTypeConverter_ConvertTo_Default);
				}

				
			}
			else
		    {

				sb.Append(ConvertToString(context, res.Value));

				// A value from a container inside a fragment names the fragment's insertable
				// object, plus the container property when known. A container that is not a
				// fragment adds no suffix, and a value not from a container gets the plain
				// Inherited suffix.
				if (hc != null)
				{
					IFragment f = hc.Container as IFragment;
					if (f != null)
					{
						if (hc.ContainerProperty != null)
						{
							sb.AppendFormat(Localize.InheritedPropertyTypeConverter_ConvertTo___Inherited_from__0___1__, f.InsertableObject.DisplayName, hc.ContainerProperty.DisplayName);
						}
						else
						{
							sb.AppendFormat(Localize.InheritedPropertyTypeConverter_ConvertTo___Inherited_from__0__, f.InsertableObject.DisplayName);
						}
					}
				}
				else
				{
					sb.AppendFormat(" ({0})", Localize.InheritedPropertyTypeConverter_ConvertTo_Inherited);
				}
			}
			    
			return sb.ToString();		
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			ConstructBaseConverter(context);
			if (value is string)
			{
				// Matching is a case-insensitive substring test, so any entered text containing
				// either wording, such as the text ConvertTo produced, is cleared, leaving T to
				// decide what an empty string means.
				string val = ((string)value).ToLowerInvariant();
				if (val.Contains(Localize.InheritedPropertyTypeConverter_ConvertTo_Inherited.ToLowerInvariant()) ||
					val.Contains(Localize.InheritedPropertyTypeConverter_ConvertTo_Default.ToLowerInvariant()))
				{
					value = string.Empty;
				}
			}
			if (_base != null)
				return _base.ConvertFrom(context, culture, value);

			return base.ConvertFrom(context, culture, value);
		}
	}
}
