/*
 * Tags a property with a sort string; the parameterless form stores an empty string, which
 * IsDefaultAttribute treats, like null, as the default.
 */
using System;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class SortAttribute : Attribute
	{
		private readonly string _sort;

		public SortAttribute()
			: this(string.Empty)
		{
		}

		public SortAttribute(string sort)
		{
			_sort = sort;
		}

		public string Sort
		{
			get { return _sort; }
		}

		public override bool IsDefaultAttribute()
		{
			return string.IsNullOrEmpty(Sort);
		}
	}
}
