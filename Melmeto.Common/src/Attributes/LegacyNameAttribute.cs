/*
 * Tags a property with alternative names; Contains checks a name against them, and is false when
 * none were given.
 */
using System;
using System.Linq;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class LegacyNameAttribute : Attribute
	{
		private readonly string[] _altNames;

		public LegacyNameAttribute()
		{
		}

		public LegacyNameAttribute(params string[] names)
		{
			_altNames = names;
		}

		public string[] AltNames
		{
			get { return _altNames; }
		}

		public bool Contains(string name)
		{
			if (_altNames == null)
				return false;

			// Matching ignores case under the current culture; a null name matches nothing, since
			// string.Equals returns false for null.
			return _altNames.Any(altName => altName.Equals(name, StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
