using System;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class SupportedProductsAttribute : Attribute
	{
		public SupportedProductsAttribute(SupportedProductFlags formats)
		{
			ApplicableProducts = formats;
		}

		/// <summary>
		/// Supported by every product.
		/// </summary>
		public SupportedProductsAttribute()
			: this(SupportedProductFlags.AllProducts)
		{
		}

		/// <summary>
		/// True when any of the products is among the current ones.
		/// </summary>
		public static bool IsActiveProduct(SupportedProductFlags products)
		{
			return (products & CurrentProduct) != 0;
		}

		public static SupportedProductFlags CurrentProduct { get; set; }

		public bool Supported
		{
			// True when any flag in ApplicableProducts is also set in CurrentProduct. It is
			// evaluated on every read, so later changes to CurrentProduct apply.
			get { return (ApplicableProducts & CurrentProduct) != 0; }
		}

		public SupportedProductFlags ApplicableProducts { get; set; }
	}
}
