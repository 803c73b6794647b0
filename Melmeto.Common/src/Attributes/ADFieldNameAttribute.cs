/*
 * Tags a property with one field-name string, stored as given (null included) and exposed
 * read-only.
 */
using System;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ADFieldNameAttribute : Attribute
	{
		private readonly string _adFieldName;

		public ADFieldNameAttribute(string adFieldName)
		{
		    _adFieldName = adFieldName;
		}

		public string ADFieldName
		{
			get { return _adFieldName; }
		}
	}
}
