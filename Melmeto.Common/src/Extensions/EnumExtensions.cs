using System;
using System.ComponentModel;
using System.Reflection;

namespace Melmeto.Common.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Returns the DescriptionAttribute text when the member has one, otherwise the member
		/// name.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			Type type = value.GetType();
			string name = Enum.GetName(type, value);
			if (name == null)
			{
				return value.ToString();
			}
			FieldInfo field = type.GetField(name);

			// Enum.GetName returns null for a value with no named member, such as a combined flags
			// value, so that case is handled before GetField is called.
			if (field == null)
			{
				return Enum.GetName(value.GetType(), value);
			}

			var attribute = Attribute.GetCustomAttribute(field, typeof (DescriptionAttribute)) as DescriptionAttribute;
			if (attribute != null)
			{
				return attribute.Description;
			}

			return Enum.GetName(value.GetType(), value);
		}
	}
}
