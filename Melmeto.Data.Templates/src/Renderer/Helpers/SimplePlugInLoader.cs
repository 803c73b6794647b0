using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Melmeto.Data.Templates.Renderer.Helpers
{
   ///<summary>
   /// SimplePlugInLoader<T> is a wrapper that provides a component to our classes.
   ///</summary>
   public class SimplePlugInLoader<T>
   {
      ///<summary>
      /// A simple structure to hold the assemblies loaded.
      ///</summary>
      private static Dictionary<string, Assembly> AssemblyList { get; set; }

      private static object _assemblyListLock = new object();

      /// <summary>
      /// Hold a cached list of supported types
      /// </summary>
      private static List<Type> SupportedTypeCache { get; set; }
      /// <summary>
      /// Hold a cached list of types
      /// </summary>
      private static List<Type> TypeCache { get; set; }
      
      #region Methods

      /// <summary>
      /// Adds an assembly to the list of assemblies to search for modules.
      /// </summary>
      public static void AddAssembly(Assembly assembly)
      {
         lock (_assemblyListLock)
         {
            if (AssemblyList == null)
            {
               AssemblyList = new Dictionary<string, Assembly>();
            }

            // Duplicates are keyed by full name, so adding the same assembly twice leaves the list
            // and both caches untouched.
            if (AssemblyList.ContainsKey(assembly.FullName))
            {
               return;
            }

            AssemblyList.Add(assembly.FullName, assembly);
            
            //This should reset the cache if an assembly is added.
            SupportedTypeCache = null;
            // Both caches are cleared because either could otherwise miss types from the new
            // assembly.
            TypeCache = null;
         }
      }

      ///<summary>
      /// Returns all instances that exist in the loaded assemblies, and that are of the specified parameter type.
      ///</summary>
      public static List<T> GetInstances(bool supportedOnly)
      {
         try
         {
            var types = GetTypes(supportedOnly);
            var plugins = new List<T>(types.Count);
            
            //Instantiate instances of T and add to list to return.
            plugins.AddRange(types.Select(Activator.CreateInstance).Select(plugin => (T)plugin));

            return plugins;
         }
         catch (Exception ex)
         {
            Trace.WriteLine("SimplePluginLoader fault: " + ex);
            
            // Any failure, including having no assemblies added, yields an empty list here rather
            // than an exception.
            return new List<T>();
         }
      }

      public static List<Type> GetTypes(bool supportedOnly)
      {
         // An empty cached list counts as not cached, so a search that found nothing is repeated
         // on every call.
         if (IsCached(supportedOnly))
         {
            return GetCache(supportedOnly);
         }

         var types = new List<Type>();
         lock (_assemblyListLock)
         {
            if (AssemblyList == null || AssemblyList.Count == 0)
            {
               // Unlike GetInstances, this throws when nothing has been added yet.
               throw new Exception("At least one Assembly must be added.");
            }

            foreach (var assembly in AssemblyList.Values)
            {
               types.AddRange(GetTypes(assembly, supportedOnly));
            }

            SetCache(types, supportedOnly);
         }
         
         return types;
      }

      public static List<Type> GetTypesFromFiles(bool supportedOnly)
      {
         if (IsCached(supportedOnly))
         {
            return GetCache(supportedOnly);
         }

         var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
         if (directory == null)
         {
            return new List<Type>();
         }
         
         var assemblyLocations = Directory.GetFiles(directory, "*.dll");

         var assemblies = new Dictionary<string, Assembly>(assemblyLocations.Length);

         foreach (var assemblyLocation in assemblyLocations)
         {
            try
            {
               // Assemblies are loaded for execution so their attributes can be read and their
               // types compared with T and instantiated.
               var assembly = Assembly.LoadFrom(assemblyLocation);
               assemblies.Add(assembly.FullName, assembly);
            }
            catch (Exception ex)
            {
               Trace.WriteLine("SimplePluginLoader warning: " + ex);
            }
         }

         // This replaces, not extends, any assemblies added through AddAssembly, but the caches
         // are not cleared here.
         AssemblyList = assemblies;

         // A cache filled before the swap is still returned by this call.
         return GetTypes(supportedOnly);
      }

      public static void ResetSupportedCache()
      {
         SupportedTypeCache = null;
      }

      #endregion

      #region Utility

      /// <summary>
      /// Returns the cache based on a supported only flag, returning null if not cached.
      /// </summary>
      /// <param name="supportedOnly">Cache we wish to retrieve.</param>
      /// <returns>The cache or null if not cached.</returns>
      private static List<Type> GetCache(bool supportedOnly)
      {
         return IsCached(supportedOnly)
            ? (supportedOnly ? SupportedTypeCache : TypeCache)
            : null;
      }

      ///<summary>
      /// Checks all Types from an assembly and returns ones that implement the parameter type.
      ///</summary>
      private static IEnumerable<Type> GetTypes(Assembly assembly, bool supportedOnly)
      {
         var types = new List<Type>();
         if (assembly != null)
         {
            var assemblyTypes = assembly.GetTypes();

            types.AddRange(assemblyTypes.Where(type =>
            {
               if (type.IsInterface || type.IsAbstract)
               {
                  return false;
               }
               // Unavailable and unsupported types are only filtered when supportedOnly is set;
               // otherwise every concrete T is kept.
               if (!IsAvailible(type) && supportedOnly)
               {
                  return false;
               }
               if (!IsSupported(type) && supportedOnly)
               {
                  return false;
               }

               return typeof(T).IsAssignableFrom(type);
            }));
         }

         return types;
      }

      private static bool IsAvailible(Type type)
      {
         var customAttributes = type.GetCustomAttributes(typeof(RequiresActiveDirectoryAttribute), false);
         // A type without the attribute counts as available; only the first attribute found is
         // read.
         return customAttributes.Length == 0 || ((RequiresActiveDirectoryAttribute)customAttributes[0]).Available;
      }

      /// <summary>
      /// Checks to see if the cache has already been generatedm, based on supported only cache flag.
      /// </summary>
      /// <param name="supportedOnly">Get the supported list (or otherwise).</param>
      /// <returns>True if cached.</returns>
      private static bool IsCached(bool supportedOnly)
      {
         // Null and empty are treated alike, so an empty result is never served from cache.
         return supportedOnly
            ? SupportedTypeCache != null && SupportedTypeCache.Count > 0
            : TypeCache != null && TypeCache.Count > 0;
      }

      private static bool IsSupported(Type type)
      {
         var customAttributes = type.GetCustomAttributes(typeof(Melmeto.Common.Attributes.SupportedProductsAttribute), false);
         // Unlike availability, a type without the attribute counts as unsupported.
         return customAttributes.Length != 0 && ((Melmeto.Common.Attributes.SupportedProductsAttribute)customAttributes[0]).Supported;
      }

      /// <summary>
      /// Sets the cache based on the supported only flag.
      /// </summary>
      /// <param name="types">Types we wish to cache.</param>
      private static void SetCache(List<Type> types, bool supportedOnly)
      {
         // The two flags keep separate caches, so one call never fills the other.
         if (supportedOnly)
         {
            SupportedTypeCache = types;
         }
         else
         {
            TypeCache = types;
         }
      }

      #endregion
   }
}
