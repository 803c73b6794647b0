/*
 * Lets a property carry an Icon read from a static property of another type. The Icon getter finds
 * it by reflection on first use and caches it twice: on this instance and in a table shared by
 * every instance, keyed by type and then by property name. A lock on that table makes concurrent
 * first reads run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace Melmeto.Common.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class IconResourceAttribute : Attribute
	{
		private static readonly Dictionary<Type, Dictionary<string, Icon>> StaticCache = new Dictionary<Type, Dictionary<string, Icon>>();
		private readonly string _name;
		private readonly Type _type;
		private Icon _icon;

		public IconResourceAttribute()
		{
		}

		public IconResourceAttribute(Type type, string name)
		{
			_type = type;
			_name = name;
		}

		public Icon Icon
		{
			get
			{
				// An icon given through the setter, or cached earlier, wins; the parameterless
				// constructor leaves _type null, so such an instance returns null until something
				// is set.
				if (_icon != null)
					return _icon;
				if (_type == null)
					return null;

				lock (StaticCache)
				{
					if (StaticCache.ContainsKey(_type) == false)
						StaticCache[_type] = new Dictionary<string, Icon>();

					if (StaticCache[_type].ContainsKey(_name) == false)
					{
						// Both public and non-public static properties are searched.
						var property = _type.GetProperty(_name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
						// A missing or non-Icon property returns null without caching anything, so
						// each later read repeats the reflection lookup.
						if (property == null)
							return null;
						if (property.PropertyType != typeof(Icon))
							return null;
						StaticCache[_type][_name] = property.GetValue(null, null) as Icon;
					}
					_icon = StaticCache[_type][_name];
				}
				return _icon;
			}
			set { _icon = value; }
		}
	}
}
