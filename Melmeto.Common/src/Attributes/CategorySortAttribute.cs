/*
 * Tags a property with one category sort string, stored as given (null included) and exposed
 * read-only.
 */
using System;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class CategorySortAttribute : Attribute
	{
		private readonly string _categorySort;

		public CategorySortAttribute(string categorySort)
		{
			_categorySort = categorySort;
		}

		public string CategorySort
		{
			get { return _categorySort; }
		}
	}
}
