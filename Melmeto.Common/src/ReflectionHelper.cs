using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Melmeto.Common
{
	/// <summary>
	/// Finds plug-in assemblies and types by the file names the declarations hold, and creates their
	/// instances. A file name without a folder is looked for beside the program and beside this assembly.
	/// </summary>
	public static class ReflectionHelper
	{
		/// <summary>
		/// The name of the assembly in the file; null for no file name.
		/// </summary>
		public static AssemblyName GetAssemblyName(string assemblyFile)
		{
			if (string.IsNullOrEmpty(assemblyFile))
				return null;

			var loaded = FindLoadedAssembly(assemblyFile);
			if (loaded != null)
				return loaded.GetName();

			return AssemblyName.GetAssemblyName(ResolveAssemblyFile(assemblyFile));
		}

		/// <summary>
		/// The type named in the assembly file (or assembly name); throws when it cannot be found.
		/// </summary>
		public static Type GetType(string assemblyFile, string typeName)
		{
			return LoadAssembly(assemblyFile).GetType(typeName, true);
		}

		public static T CreateInstance<T>(string assemblyFile, string className, Action<T> initialize = null, params object[] args)
		{
			return CreateInstance(LoadAssembly(assemblyFile), className, initialize, args);
		}

		public static T CreateInstance<T>(Assembly assembly, string className, Action<T> initialize = null, params object[] args)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			var type = assembly.GetType(className, true);
			var instance = (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
			                                           null, args == null || args.Length == 0 ? null : args, null);
			if (initialize != null)
				initialize(instance);
			return instance;
		}

		/// <summary>
		/// The type's properties by name, chosen by the options: Get/Set ask for an accessor of the chosen
		/// visibility, Public/NonPublic (Public when neither) and Static/Instance (Instance when neither)
		/// choose the members, DeclaredOnly leaves out inherited ones, and indexers only with IncludeIndexer.
		/// </summary>
		public static IDictionary<string, PropertyInfo> GetProperties(Type type, PropertyOptions options)
		{
			var flags = BindingFlags.Default;
			var nonPublic = (options & PropertyOptions.NonPublic) != 0;
			if ((options & PropertyOptions.Public) != 0 || !nonPublic)
				flags |= BindingFlags.Public;
			if (nonPublic)
				flags |= BindingFlags.NonPublic;
			if ((options & PropertyOptions.Static) != 0)
				flags |= BindingFlags.Static;
			if ((options & PropertyOptions.Instance) != 0 || (options & PropertyOptions.Static) == 0)
				flags |= BindingFlags.Instance;
			if ((options & PropertyOptions.DeclaredOnly) != 0)
				flags |= BindingFlags.DeclaredOnly;

			var result = new Dictionary<string, PropertyInfo>();
			foreach (var property in type.GetProperties(flags))
			{
				if ((options & PropertyOptions.IncludeIndexer) == 0 && property.GetIndexParameters().Length > 0)
					continue;
				if ((options & PropertyOptions.Get) != 0 && property.GetGetMethod(nonPublic) == null)
					continue;
				if ((options & PropertyOptions.Set) != 0 && property.GetSetMethod(nonPublic) == null)
					continue;
				// A property hidden by a derived one ("new") is listed once, the most derived first.
				if (!result.ContainsKey(property.Name))
					result.Add(property.Name, property);
			}
			return result;
		}

		private static Assembly LoadAssembly(string assemblyFile)
		{
			if (string.IsNullOrEmpty(assemblyFile))
				throw new ArgumentNullException("assemblyFile");

			var loaded = FindLoadedAssembly(assemblyFile);
			if (loaded != null)
				return loaded;

			var path = ResolveAssemblyFile(assemblyFile);
			if (File.Exists(path))
			{
				try
				{
					return Assembly.Load(AssemblyName.GetAssemblyName(path));
				}
				catch (FileNotFoundException)
				{
					// Not in the probing path: load it from where it lies.
					return Assembly.LoadFrom(path);
				}
			}

			// Not a file: an assembly name.
			return Assembly.Load(assemblyFile);
		}

		private static Assembly FindLoadedAssembly(string assemblyFile)
		{
			var fileName = Path.GetFileName(assemblyFile);
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(assembly => !(assembly is System.Reflection.Emit.AssemblyBuilder))
				.FirstOrDefault(assembly =>
				{
					string location;
					try
					{
						location = assembly.Location;
					}
					catch (NotSupportedException)
					{
						return false;
					}
					return !string.IsNullOrEmpty(location)
					       && (Path.IsPathRooted(assemblyFile)
						       ? string.Equals(Path.GetFullPath(location), Path.GetFullPath(assemblyFile), StringComparison.OrdinalIgnoreCase)
						       : string.Equals(Path.GetFileName(location), fileName, StringComparison.OrdinalIgnoreCase));
				});
		}

		private static string ResolveAssemblyFile(string assemblyFile)
		{
			if (Path.IsPathRooted(assemblyFile))
				return assemblyFile;

			var folders = new[]
			              {
				              AppDomain.CurrentDomain.BaseDirectory,
				              Path.GetDirectoryName(typeof(ReflectionHelper).Assembly.Location)
			              };
			foreach (var folder in folders.Where(folder => !string.IsNullOrEmpty(folder)))
			{
				var path = Path.Combine(folder, assemblyFile);
				if (File.Exists(path))
					return path;
			}
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile);
		}
	}
}
