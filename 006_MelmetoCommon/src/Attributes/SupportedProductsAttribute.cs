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
