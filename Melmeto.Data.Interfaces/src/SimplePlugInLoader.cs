using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// This class will scan all of the assemblies relative to the calling assembly
	/// and allow the user to iterate the types that implement a given interface.
	/// This is the only plugin loader, all plugins are loaded the same way
	/// </summary>
	/// <typeparam name="T">The Interface to search for</typeparam>
	[UsedImplicitly]
	public class SimplePlugInLoader<T>
	{
		private const string Tag = "ads.loader: ";

		private static List<Type> SupportedTypeCache { get; set; }


		private static List<Type> TypeCache { get; set; }

		/// <summary>
		/// Only import types defined in this list of assemblies, if no assemblies ahve been added
		/// and scanning is attempted, an exception will be thrown.
		/// </summary>
		private static List<Assembly> AssemblyList { get; set; }

		/// <summary>
		/// Does a cached set exist?
		/// </summary>
		/// <param name="supportedOnly">if set to <c>true</c> get only supported types.</param>
		/// <returns>List of Types.</returns>
		private static bool IsCached(bool supportedOnly)
		{
			// An empty list counts as not cached, so a scan that found no types is redone on every
			// call.
			return (supportedOnly) ? (SupportedTypeCache != null && SupportedTypeCache.Count > 0)
				: (TypeCache != null && TypeCache.Count > 0);
		}

		private static List<Type> GetCache(bool supportedOnly)
		{
			return (!IsCached(supportedOnly)) ? null : (supportedOnly) ? SupportedTypeCache : TypeCache;
		}

		private static void SetCache(List<Type> types, bool supportedOnly)
		{
			if (supportedOnly)
			{
				SupportedTypeCache = types;
			}
			else
			{
				TypeCache = types;
			}
		}
		/// <summary>
		/// Adds the assembly.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		[PublicAPI]
		public static void AddAssembly(Assembly assembly)
		{
			if (AssemblyList == null)
			{
				AssemblyList = new List<Assembly>();
			}

			// Adding an assembly already present leaves the caches alone; adding a new one clears
			// both.
			if (AssemblyList.Contains(assembly))
			{
				return;
			}

			AssemblyList.Add(assembly);
			SupportedTypeCache = null;
			TypeCache = null;
		}

		private static IEnumerable<Type> GetTypes(Assembly assembly)
		{
			var pluginTypes = new List<Type>();

			try
			{
				if (assembly != null)
				{
					// this will return interfaces and abstract classes too
					var types = assembly.GetExportedTypes();

					if (types.Length == 0)
					{
						Tracer.Print(Tag, () => "no types found in assembly " + assembly.CodeBase);
					}

					// Interfaces and abstract types are skipped because they cannot be created by
					// Activator.
					pluginTypes.AddRange(types.Where(type => !type.IsInterface //no interfaces
																																					 && !type.IsAbstract //... or abstract types
																																					 && typeof(T).IsAssignableFrom(type)));
				}
			}
			catch (Exception e) // eat it up and continue
			{
				Tracer.Print(Tag, () => "assembly type load fail: " + e);

				// LoaderExceptions holds the per-type reasons that the outer message omits.
				var re = e as ReflectionTypeLoadException;
				if (re != null)
				{
					Tracer.Print(Tag, () => "reflection error: \n\t" + re.LoaderExceptions.Select(ex => ex.ToString()).Aggregate((a, b) => a + "\n\t" + b));
				}
			}

			if (assembly == null)
			{
				return pluginTypes;
			}

			if (!pluginTypes.Any())
			{
				Tracer.Print(Tag, () => "no suitable types found in assembly " + assembly.CodeBase);
			}
			else
			{
				Tracer.Print(Tag, () => "assembly " + assembly.CodeBase + " has types we can use: \n\t"
					+ pluginTypes.Select(t => t.FullName).Aggregate((a, b) => a + "\n\t" + b));
			}

			return pluginTypes;
		}

		/// <summary>
		/// Compiled out unless LOG_ALL_FOUND_TYPES is defined, so calls to it cost nothing
		/// otherwise.
		/// </summary>
		[Conditional("LOG_ALL_FOUND_TYPES")]
		private static void LogAllFoundTypes(Assembly assembly, Type[] types)
		{
			Tracer.Print(Tag, () => "types found in assembly " + assembly.CodeBase + "\n\t"
				+ types.Select(t => string.Format("{0} Interface:{1} Abstract:{2} Assignable:{3}", t.FullName,
				t.IsInterface, t.IsAbstract, typeof(T).IsAssignableFrom(t)))
				.Aggregate((a, b) => a + "\n\t" + b));
		}

		/// <summary>
		/// Gets the types.
		/// </summary>
		/// <param name="supportedOnly">if set to <c>true</c> [supported only].</param>
		/// <returns>Types.</returns>
		/// <exception cref="System.Exception">At least one Assembly must be added.</exception>
		[PublicAPI]
		public static List<Type> GetTypes(bool supportedOnly)
		{
			if (IsCached(supportedOnly))
			{
				return GetCache(supportedOnly);
			}

			// Scanning without any assembly added is an error instead of an empty result.
			if (AssemblyList == null || AssemblyList.Count == 0)
			{
				throw new Exception("At least one Assembly must be added.");
			}

			var classes = new List<Type>();

			// supportedOnly selects only the cache slot; both slots are filled with the same set
			// of types.
			foreach (var assembly in AssemblyList)
			{
				//Only search for types in supported assemblies
				classes.AddRange(GetTypes(assembly));
			}

			SetCache(classes, supportedOnly);

			return classes;
		}

		/// <summary>
		/// Gets the types from the supplied files.
		/// </summary>
		/// <param name="supportedOnly">if set to <c>true</c> [supported only].</param>
		/// <returns>Types.</returns>
		[PublicAPI]
		public static List<Type> GetTypesFromFiles(bool supportedOnly)
		{
			if (IsCached(supportedOnly))
			{
				return GetCache(supportedOnly);
			}

			var localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			if (localPath == null)
			{
				return new List<Type>();
			}
			var files = Directory.GetFiles(localPath, "*.dll");

			var assemblies = new List<Assembly>(files.Length);


			foreach (var file in files)
			{
				try
				{
					// Assemblies are loaded for execution so GetInstances can create these types;
					// unloadable files are skipped without a trace.
					assemblies.Add(Assembly.LoadFrom(file));
				}
				catch (Exception)
				{
				}
			}

			// This replaces any assemblies added earlier through AddAssembly.
			AssemblyList = assemblies;

			//Only search for types in supported assemblies
			return GetTypes(supportedOnly);
		}

		/// <summary>
		/// Gets a list of instances as object.
		/// </summary>
		/// <param name="supportedOnly">if set to <c>true</c> [supported only].</param>
		/// <returns>List of Instances of Type T.</returns>
		[PublicAPI]
		public static List<T> GetInstances(bool supportedOnly = false)
		{
			var pluginTypes = GetTypes(supportedOnly);

			var ret = new List<T>(pluginTypes.Count);

			// Each type needs a public parameterless constructor, or CreateInstance throws.
			ret.AddRange(pluginTypes.Select(Activator.CreateInstance).Select(plugin => (T)plugin));

			return ret;
		}

		/// <summary>
		/// If a plugin unloads itself, then it should call this method.
		/// </summary>
		[PublicAPI]
		public static void ResetSupportedCache()
		{
			SupportedTypeCache = null;
		}
	}
}
