using System;
using System.ComponentModel;

namespace Melmeto.Common
{
	/// <summary>
	/// A description read from the resources of the given type's assembly on each access.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private readonly Type _resourceType;
		private readonly string _resourceName;

		public LocalizedDescriptionAttribute(Type resourceType, string resourceName)
		{
			_resourceType = resourceType;
			_resourceName = resourceName;
		}

		public override string Description
		{
			get { return LocalizeResource.GetLocalizedValue(_resourceType, _resourceName); }
		}
	}

	/// <summary>
	/// The description of an enum member, read from the resources of the given type's assembly.
	/// EnumConverter and EnumDescriptionValue read it as a DescriptionAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class LocalizedEnumDescriptionAttribute : DescriptionAttribute
	{
		private readonly Type _resourceType;
		private readonly string _resourceName;

		public LocalizedEnumDescriptionAttribute(Type resourceType, string resourceName)
		{
			_resourceType = resourceType;
			_resourceName = resourceName;
		}

		public override string Description
		{
			get { return LocalizeResource.GetLocalizedValue(_resourceType, _resourceName); }
		}
	}

	/// <summary>
	/// A display name read from the resources of the given type's assembly on each access.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
	public class LocalizedDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly Type _resourceType;
		private readonly string _resourceName;

		public LocalizedDisplayNameAttribute(Type resourceType, string resourceName)
		{
			_resourceType = resourceType;
			_resourceName = resourceName;
		}

		public override string DisplayName
		{
			get { return LocalizeResource.GetLocalizedValue(_resourceType, _resourceName); }
		}
	}

	/// <summary>
	/// A category whose name is the resource name; CategoryAttribute asks GetLocalizedString once for the text.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedCategoryAttribute : CategoryAttribute
	{
		private readonly Type _resourceType;

		public LocalizedCategoryAttribute(Type resourceType, string resourceName)
			: base(resourceName)
		{
			_resourceType = resourceType;
		}

		protected override string GetLocalizedString(string value)
		{
			return LocalizeResource.GetLocalizedValue(_resourceType, value);
		}
	}

	/// <summary>
	/// A category that depends on the current product (SupportedProductsAttribute.CurrentProduct): the
	/// resource name at the position of the first product flags that match is used, else the first name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class ProductSpecificLocalizedCategoryAttribute : CategoryAttribute
	{
		private readonly Type _resourceType;
		private readonly string[] _resourceNames;
		private readonly SupportedProductFlags[] _products;

		public ProductSpecificLocalizedCategoryAttribute(Type resourceType, string[] resourceNames, SupportedProductFlags[] products)
			: base(resourceNames[0])
		{
			_resourceType = resourceType;
			_resourceNames = resourceNames;
			_products = products;
		}

		protected override string GetLocalizedString(string value)
		{
			var current = Attributes.SupportedProductsAttribute.CurrentProduct;
			for (var i = 0; i < _resourceNames.Length && i < _products.Length; i++)
			{
				if ((_products[i] & current) != 0)
					return LocalizeResource.GetLocalizedValue(_resourceType, _resourceNames[i]);
			}
			return LocalizeResource.GetLocalizedValue(_resourceType, value);
		}
	}

	/// <summary>
	/// A default value (a string) read from the resources of the given type's assembly on each access.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedDefaultValueAttribute : DefaultValueAttribute
	{
		private readonly Type _resourceType;
		private readonly string _resourceName;

		public LocalizedDefaultValueAttribute(Type resourceType, string resourceName)
			: base(resourceName)
		{
			_resourceType = resourceType;
			_resourceName = resourceName;
		}

		public override object Value
		{
			get { return LocalizeResource.GetLocalizedValue(_resourceType, _resourceName); }
		}
	}
}
