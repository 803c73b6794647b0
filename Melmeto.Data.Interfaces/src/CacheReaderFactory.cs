using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Microsoft.Win32;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// A factory for finding a Cache Reader.
	/// The Cache Reader fetches aggregated data from a data source.
	/// Obsolete V1 FACTORY - PLEASE USE V2
	/// </summary>
	public static class CacheReaderFactory
	{
		/// <summary>
		/// These constants fix where the factory looks; the install path comes from HKLM under the
		/// native key first, then the Wow6432Node key.
		/// </summary>
		private const string ADSProgramDataFolder = @"Melmeto Ltd\Alternate Data Source";
		private const string DefaultDbFileName = "Cache.sdf";
		private const string InstallLocationKey = "InstallLocation";
		private const string InstallRegKeyPath = @"Software\Melmeto Ltd\Alternate Data Source\Install";
		private const string InstallRegKeyWowPath = @"Software\Wow6432Node\Melmeto Ltd\Alternate Data Source\Install";
		private const string ProductDisplayName = "Alternate Data Source";
		private const string Tag = "ads:crf: ";
		private static List<Assembly> _adsAssemblies;
		private static string _adsInstallPath;

		/// <summary>
		/// Gets the path for the default local ADS Cache.
		/// Obsolete V1 FACTORY - PLEASE USE V2
		/// </summary>
		/// <value>The default local path.</value>
		public static string DefaultLocalPath
		{
			get
			{
				string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string adsDataFolder = Path.Combine(dataFolder, ADSProgramDataFolder);
				string filePath = Path.Combine(adsDataFolder, DefaultDbFileName);

				return filePath;
			}
		}

		private static Type CacheReaderType { get; set; }

		/// <summary>
		/// Loads the aggregation controller.
		/// </summary>
		/// <param name="adsInstallPath">The ads install path.</param>
		/// <returns>IAggregationController.</returns>
		public static IAggregationController LoadAggregationController(string adsInstallPath = null)
		{
			// An empty string is treated like null, so callers cannot force a lookup of the
			// current directory by passing "".
			if (string.IsNullOrEmpty(adsInstallPath))
			{
				adsInstallPath = FindADSInstallPath();
			}

			// No registry entry means no installed service; callers get null instead of an
			// exception.
			if (adsInstallPath == null)
			{
				return null;
			}

			Type controllerType = FindInterfaceType<IAggregationController>(adsInstallPath);

			// If no assembly in the folder implements the interface, controllerType is null and
			// CreateInstance throws ArgumentNullException.
			return (IAggregationController)Activator.CreateInstance(controllerType);
		}

		/// <summary>
		/// Loads the aggregation status.
		/// </summary>
		/// <param name="adsInstallPath">The ads install path.</param>
		/// <returns>IAggregationStatus.</returns>
		public static IAggregationStatus LoadAggregationStatus(string adsInstallPath = null)
		{
			if (string.IsNullOrEmpty(adsInstallPath))
			{
				adsInstallPath = FindADSInstallPath();
			}

			if (adsInstallPath == null)
			{
				return null;
			}

			Type aggregationStatus = FindInterfaceType<IAggregationStatus>(adsInstallPath);

			return (IAggregationStatus)Activator.CreateInstance(aggregationStatus);
		}

		/// <summary>
		/// Load V1 Cachereader - Obsolete Version
		/// </summary>
		/// <param name="localADSPath">The local ads path.</param>
		/// <param name="location">The location.</param>
		/// <param name="canUseRemote">if set to <c>true</c> [can use remote].</param>
		/// <param name="adsInstallPath">The ads install path.</param>
		/// <returns>ICacheReaderV1.</returns>
		public static ICacheReaderV1 LoadCacheReaderV1(string localADSPath,
			CacheReaderLocationEnum location = CacheReaderLocationEnum.Local, bool canUseRemote = true,
			string adsInstallPath = null)
		{
			if (string.IsNullOrEmpty(adsInstallPath))
			{
				adsInstallPath = FindADSInstallPath();
			}

			if (adsInstallPath == null)
			{
				return null;
			}

			// A local reader is chosen only when the cache file already exists on disk; a missing
			// file falls through to the remote rules below.
			if (!string.IsNullOrEmpty(localADSPath))
			{
				if (File.Exists(localADSPath))
				{
					if (location == CacheReaderLocationEnum.Local || location == CacheReaderLocationEnum.LocalOnly)
					{
						return FindCacheReaderV1(localADSPath, adsInstallPath, CacheReaderLocationEnum.Local);
					}
				}
			}
			// Precedence is (Local and canUseRemote) or Remote; LocalOnly with a missing file
			// therefore reaches the final throw.
			if (location == CacheReaderLocationEnum.Local && canUseRemote || location == CacheReaderLocationEnum.Remote)
			{
				return FindCacheReaderV1(localADSPath, adsInstallPath, CacheReaderLocationEnum.Remote);
			}

			if (location == CacheReaderLocationEnum.Cloud)
			{
				throw new NotSupportedException();
			}

			throw new NotSupportedException("Unable to load ICacheReaderV1 with the specified options");
		}

		private static String FindADSInstallPath()
		{
			string adsInstallPath = FindADSInstallPath(InstallRegKeyPath);
			if (string.IsNullOrEmpty(adsInstallPath))
			{
				adsInstallPath = FindADSInstallPath(InstallRegKeyWowPath);
			}

			return adsInstallPath;
		}

		private static String FindADSInstallPath(string regKeyPath)
		{
			using (RegistryKey instRegKey = TryOpenSubKey(regKeyPath))
			{
				if (instRegKey == null)
				{
					return null;
				}

				if (string.IsNullOrEmpty(ProductDisplayName))
				{
					return null;
				}
				// Returns null when the value is absent, so the caller moves on to the Wow6432Node
				// key.
				return instRegKey.GetValueNames().Contains(InstallLocationKey) ? (string) instRegKey.GetValue(InstallLocationKey) : null;
			}
		}

		private static Type FindCacheReaderType(String adsInstallPath, CacheReaderLocationEnum location = CacheReaderLocationEnum.Local)
		{
			var candidateFiles = Directory.GetFiles(adsInstallPath, "*.dll");

			foreach (var file in candidateFiles)
			{
				try
				{
					var assembly = Assembly.LoadFile(file);

					if (assembly != null)
					{
						SimplePlugInLoader<ICacheReaderV1>.AddAssembly(assembly);
					}
				}
				catch (Exception ex)
				{
					Tracer.Print(Tag, () => "ignoring candidate dll " + file + " - " + ex.Message);
				}
			}

			// The loader cache is shared per T across the process, so types found in earlier scans
			// are included here too.
			var types = SimplePlugInLoader<ICacheReaderV1>.GetTypes(false);

			var results = types.Select(cacheReaderType =>
						new
						{
							cacheReaderType,
							attributes = cacheReaderType.GetCustomAttributes(typeof(CacheReaderAttribute), false)
						})
						.Where(a => a.attributes.Length > 0)
						.Select(a => new
						{
							a,
							attribute = a.attributes[0] as CacheReaderAttribute
						})
						.Where(a => a.attribute != null && a.attribute.Location == location)
						.Select(a => a.a.cacheReaderType);

			return results.FirstOrDefault();
		}

		private static ICacheReaderV1 FindCacheReaderV1(string localADSPath, String adsInstallPath, CacheReaderLocationEnum location = CacheReaderLocationEnum.Local)
		{
			try
			{
				_adsInstallPath = adsInstallPath;
				// The found type is cached for the process and looked up again when a call asks
				// for a different location.
				if (CacheReaderType == null ||
					((CacheReaderAttribute)CacheReaderType.GetCustomAttributes(typeof(CacheReaderAttribute), false)[0]).Location != location)
				{
					CacheReaderType = FindCacheReaderType(adsInstallPath, location);
				}

				// The resolver is attached only while the reader is constructed, so dependencies
				// in the install folder can be found by full name; the finally detaches it.
				AppDomain.CurrentDomain.AssemblyResolve += ResolveADSAssemblies;

				if (CacheReaderType == null)
				{
					return null;
				}

				if (location == CacheReaderLocationEnum.Local)
				{
					// A Local reader needs a constructor taking the cache file path; a Remote one
					// needs a parameterless constructor.
					return (ICacheReaderV1)Activator.CreateInstance(CacheReaderType, localADSPath);
				}
				return (ICacheReaderV1)Activator.CreateInstance(CacheReaderType);
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= ResolveADSAssemblies;
			}
		}

		private static Type FindInterfaceType<T>(string adsInstallPath)
		{
			var candidateFiles = new List<string>();

			candidateFiles.AddRange(Directory.GetFiles(adsInstallPath, "*.dll"));
			// Executables are scanned too, unlike the cache reader lookup, which reads only .dll
			// files.
			candidateFiles.AddRange(Directory.GetFiles(adsInstallPath, "*.exe"));

			foreach (var file in candidateFiles)
			{
				try
				{
					var assembly = Assembly.LoadFile(file);
					if (assembly != null)
					{
						SimplePlugInLoader<T>.AddAssembly(assembly);
					}
				}
				catch (Exception ex)
				{
					Tracer.Print(Tag, () => "ignoring interface candidate dll " + file + " - " + ex.Message);
				}
			}

			// The first matching type wins; the order depends on the order the assemblies were
			// added.
			return SimplePlugInLoader<T>.GetTypes(false).FirstOrDefault();
		}

		private static Assembly ResolveADSAssemblies(object sender, ResolveEventArgs args)
		{
			// The assembly list is built once from the first install path seen and reused even if
			// _adsInstallPath changes later.
			if (_adsAssemblies != null)
			{
				return _adsAssemblies.FirstOrDefault(fi => fi.FullName == args.Name);
			}

			_adsAssemblies = new List<Assembly>();
			foreach (var file in Directory.GetFiles(_adsInstallPath, "*.dll"))
			{
				try
				{
					_adsAssemblies.Add(Assembly.LoadFile(file));
				}
				catch (Exception exp)
				{
					Tracer.Print(Tag, () => string.Format("Unable to load ADS Assembly {0}", exp));
				}
			}

			return _adsAssemblies.FirstOrDefault(fi => fi.FullName == args.Name);
		}

		// TryOpenSubKey: helper method to robustly read values from the registry.
		private static RegistryKey TryOpenSubKey(string regKeyPath)
		{
			try
			{
				// Returns null when the key is absent; a permission failure is rethrown to the
				// caller.
				return Registry.LocalMachine.OpenSubKey(regKeyPath);
			}
			catch (ArgumentException)
			{
				// the registry key was not found, but all of the keys
				// required should have been created by the installer package.

				return null;
			}
			catch (System.Security.SecurityException)
			{
				// security exception generated if process does not have
				// permission to read the registry key.

				throw;
			}
		}
	}
}
