/*
 * Pairs an enum value with a display text that is read once at construction. The text comes from
 * the member's DescriptionAttribute or, without one, from EnumDescriptionAttribute.GetDescription.
 * Conversions let a plain enum value stand in for the wrapper and back, and ToString returns the
 * text.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Melmeto.Common
{
	public class EnumDescriptionValue<T> : IEnumDescriptionValue where T : struct
	{
		private readonly T m_Value;
		private readonly string m_Description;

		public EnumDescriptionValue(T value)
		{
			var type = typeof(T);
			// T is constrained only to struct, so the enum check happens at run time; the implicit
			// conversion from T also passes through here.
			if (!type.IsEnum)
			{
				throw new ArgumentException("Value is not an enum");
			}

			m_Value = value;
			m_Description = GetDescription(value);
		}

		private static string GetDescription(T value)
		{
			var description = string.Empty;

			var type = typeof(T);
			var valueName = Enum.GetName(type, value);

			// Values that match no member, such as an undefined number, have no name and get an
			// empty description.
			if (!string.IsNullOrEmpty(valueName))
			{
				var memberInfo = type.GetMember(valueName).Single();
				var descriptionAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(DescriptionAttribute));
				if (descriptionAttribute != null)
				{
					description = descriptionAttribute.Description;
				}
				else
				{
					var local = value as Enum;
					description = EnumDescriptionAttribute.GetDescription(local);
				}
			}

			return description;
		}

		public T Value
		{
			get
			{
				return m_Value;
			}
		}

		public string Description
		{
			get
			{
				return m_Description;
			}
		}

		public override string ToString()
		{
			return m_Description;
		}

		public static explicit operator T(EnumDescriptionValue<T> value)
		{
			// A null wrapper converts to default(T), the enum's zero value, instead of throwing.
			if (value == null)
			{
				return default(T);
			}

			return value.Value;
		}

		public static implicit operator EnumDescriptionValue<T>(T value)
		{
			return new EnumDescriptionValue<T>(value);
		}

		object IEnumDescriptionValue.Value
		{
			get
			{
				return Value;
			}
		}
	}
}
