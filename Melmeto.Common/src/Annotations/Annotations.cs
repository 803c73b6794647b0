/*
 * Declares marker attributes with no logic of their own, so their only effect is their presence
 * and any constructor values, read back through reflection. Warning 1591, which flags public
 * members without XML documentation comments, is switched off for the whole file and restored
 * after the namespace closes. Each AttributeUsage fixes where the attribute may go and whether it
 * may repeat. The few that take arguments keep them in properties with private setters, so the
 * values are fixed once constructed.
 */
#pragma warning disable 1591
using System;

namespace Melmeto.Common.Annotations
{
	/// <summary>
	/// Holds the name of the parameter that carries the format string; only one is allowed per
	/// method or constructor, and overrides inherit it.
	/// </summary>
	[AttributeUsage (AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName) {
			FormatParameterName = formatParameterName;
		}

		public string FormatParameterName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{
	}

	/// <summary>
	/// AttributeTargets.All lets this go on any element, but still only once on each.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// The bare form chains to true, so applying it without an argument means required.
		/// </summary>
		public LocalizationRequiredAttribute() : this (true)
		{
		}

		public LocalizationRequiredAttribute(bool required)
		{
			Required = required;
		}

		public bool Required { get; private set; }
	}

	/// <summary>
	/// AllowMultiple is true, so one class may carry several of these, each naming a different
	/// type. The type also marks itself with typeof(Attribute).
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		public BaseTypeRequiredAttribute([NotNull] Type baseType)
		{
			BaseType = baseType;
		}

		[NotNull]
		public Type BaseType { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Parameter, Inherited = true)]
	public sealed class InstantHandleAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method, Inherited = true)]
	public sealed class PureAttribute : Attribute
	{
	}

	/// <summary>
	/// The format argument is not stored and no property exposes it, so a reader of this attribute
	/// can see only that it exists, however many times it is applied to the assembly.
	/// </summary>
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
	{
		public AspMvcAreaMasterLocationFormatAttribute(string format)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaPartialViewLocationFormatAttribute(string format)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaViewLocationFormatAttribute(string format)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcMasterLocationFormatAttribute : Attribute
	{
		public AspMvcMasterLocationFormatAttribute(string format)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcPartialViewLocationFormatAttribute(string format)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcViewLocationFormatAttribute : Attribute
	{
		public AspMvcViewLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary>
	/// AllowMultiple is left at its default of false, so a parameter takes this once.
	/// </summary>
	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class AspMvcMasterAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class AspMvcModelTypeAttribute : Attribute
	{
	}

	/// <summary>
	/// Derives from PathReferenceAttribute rather than from Attribute directly, and may go on a
	/// method as well as a parameter.
	/// </summary>
	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.Method)]
	public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
	{
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class AspMvcSupressViewErrorAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class AspMvcDisplayTemplateAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class AspMvcEditorTemplateAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter)]
	public sealed class AspMvcTemplateAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.Method)]
	public sealed class AspMvcViewAttribute : PathReferenceAttribute
	{
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.Property)]
	public sealed class AspMvcActionSelectorAttribute : Attribute
	{
	}

	/// <summary>
	/// The only marker here that may go on both a method and a parameter while also declaring
	/// Inherited.
	/// </summary>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
	public sealed class RazorSectionAttribute : Attribute
	{
	}
}
#pragma warning restore 1591
