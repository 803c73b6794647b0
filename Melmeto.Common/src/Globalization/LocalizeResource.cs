using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Melmeto.Common
{
	/// <summary>
	/// Looks a resource string up among the string resources embedded in the assembly of a given type,
	/// nearest namespace first, in the current UI culture. A name found nowhere comes back as itself.
	/// </summary>
	public static class LocalizeResource
	{
		private static readonly Dictionary<Assembly, ResourceManager[]> Managers = new Dictionary<Assembly, ResourceManager[]>();

		public static string GetLocalizedValue(Type baseType, string resourceName)
		{
			if (baseType == null || string.IsNullOrEmpty(resourceName))
				return resourceName;

			foreach (var manager in GetManagers(baseType))
			{
				string value;
				try
				{
					value = manager.GetObject(resourceName) as string;
				}
				catch (MissingManifestResourceException)
				{
					continue;
				}
				if (value != null)
					return value;
			}
			return resourceName;
		}

		private static IEnumerable<ResourceManager> GetManagers(Type baseType)
		{
			var assembly = baseType.Assembly;
			ResourceManager[] managers;
			lock (Managers)
			{
				if (!Managers.TryGetValue(assembly, out managers))
				{
					const string suffix = ".resources";
					managers = assembly.GetManifestResourceNames()
						.Where(name => name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
						.Select(name => new ResourceManager(name.Substring(0, name.Length - suffix.Length), assembly))
						.ToArray();
					Managers.Add(assembly, managers);
				}
			}
			// The resources whose names share most of the type's namespace are asked first.
			var ns = baseType.Namespace ?? string.Empty;
			return managers.OrderByDescending(manager => CommonPrefixLength(manager.BaseName, ns));
		}

		private static int CommonPrefixLength(string a, string b)
		{
			var i = 0;
			while (i < a.Length && i < b.Length && a[i] == b[i])
				i++;
			return i;
		}
	}
}
