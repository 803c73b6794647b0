using System;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.Win32;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// Helpers for updating settings in registry
    /// </summary>
    internal static class DirectoryServicesSettingsRegHelpers
    {
        #region Constants

        private const string InstallRegKeyPath = @"Software\Melmeto Ltd\{0}";
        private const string InstallRegKeyWowPath = @"Software\Wow6432Node\Melmeto Ltd\{0}";
        private const string UseADSKeyName = "UseAlternateDataSource";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Read on every call, not cached; the first product attribute found is used.
        /// </summary>
        private static string AssemblyProduct
        {
            get
            {
                var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                var productName = attributes.Length == 0 ? String.Empty : ((AssemblyProductAttribute)attributes[0]).Product;
                if (!string.IsNullOrEmpty(productName))
                {
                    // Strips the company word so the key path ends in the bare product, e.g.
                    // "Melmeto Reader" becomes "Reader".
                    return productName.Replace("Melmeto", "").Trim();
                }
                return productName;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads the UseAlternateDataSource setting from the registry, falling back to the Wow6432Node path.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> value holding the setting, or null if not found.
        /// </returns>
        public static string FindADSEnabledPath()
        {
            // The native path is tried first; the Wow6432Node path is read only when the first
            // gives null or an empty string.
            var result = FindUseADSPath(string.Format(InstallRegKeyPath, AssemblyProduct));
            if (string.IsNullOrEmpty(result))
            {
                result = FindUseADSPath(string.Format(InstallRegKeyWowPath, AssemblyProduct));
            }
            
            return result;
        }

        private static string FindUseADSPath(string regKeyPath)
        {
            using (var subKey = TryOpenSubKey(regKeyPath))
            {
                if (subKey == null)
                {
                    return null;
                }

                // An empty product would make the path point at the company key itself, so no
                // value is read.
                if (string.IsNullOrEmpty(AssemblyProduct))
                {
                    return null;
                }

                // The value is cast to string, so it must be stored as a string value in the
                // registry.
                return subKey.GetValueNames().Contains(UseADSKeyName) ? (string)subKey.GetValue(UseADSKeyName) : null;
            }
        }

        /// <summary>
        /// Tries to open a sub key from a registry key.
        /// </summary>
        /// <param name="regKeyPath">
        /// A <see cref="String"/> value.
        /// </param>
        /// <returns>
        /// A <see cref="RegistryKey"/> object or null if can't open.
        /// </returns>
        /// <exception cref="SecurityException">
        /// Thrown when some security error has occurred.
        /// </exception>
        private static RegistryKey TryOpenSubKey(string regKeyPath)
        {
            try
            {
                var baseKey = Registry.LocalMachine;
                // Opened read-only under the machine hive, so the flag is shared by all users.
                return baseKey.OpenSubKey(regKeyPath, false);
            }
            catch (ArgumentException)
            {
                //Base key corrupted or removed
                return null;
            }
            catch (SecurityException)
            {
                // Permission failures propagate to the settings getter instead of being treated as
                // a missing key.
                throw;
            }
        }

        #endregion Methods
    }
}
