using Melmeto.Common;
using Microsoft.Win32;

namespace Melmeto.PolicyProcessingEngine.Services
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Helper wrapper for saving and restoring service configuration inside 
    /// the registry system.
    /// </summary>
    public static class ServiceRegistrySettings
    {
        /// <summary>
        /// Static configuration available for reading the configured String value from Windows Registry.
        /// </summary>
        /// <param name="subKeyName">The sub key within the Root registry context, typically "Services\MyService"</param>
        /// <param name="valueName">The name of the value to read</param>
        /// <param name="isMachineContext">True if sub key is under HKEY_LOCAL_MACHINE; False if sub key is under HKEY_CURRENT_USER.</param>
        /// <returns>Returns the configuration value</returns>
        public static string GetConfiguredAddress(string subKeyName, string valueName, bool isMachineContext)
        {
            // The root is assumed non-null here, so a missing root throws at OpenSubKey.
            using (RegistryKey root = isMachineContext ? Information.LocalMachineRegistryRoot : Information.CurrentUserRegistryRoot)
            using (RegistryKey subKey = root.OpenSubKey(subKeyName))
            {
                if (subKey == null)
                {
                    return null;
                }

                try
                {
                    object v = subKey.GetValue(valueName, null);
                    // Any stored value kind is converted to text, e.g. a DWORD 80 gives "80".
                    return v == null ? null : Convert.ToString(v);
                }
                catch (IOException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Static configuration available for writing a configured String value to Windows Registry.
        /// </summary>
        /// <param name="subKeyName">The sub key within the Root registry context, typically "Services\MyService"</param>
        /// <param name="valueName">The name of the value to write</param>
        /// <param name="isMachineContext">True if sub key is under HKEY_LOCAL_MACHINE; False if sub key is under HKEY_CURRENT_USER.</param>
        /// <param name="value">The value to be written.</param>
        /// <returns>Returns s boolean value indicating if the action was successful</returns>
        public static bool SetConfiguredAddress(string subKeyName, string valueName, bool isMachineContext, string value)
        {
            using (RegistryKey root = isMachineContext ? Information.LocalMachineRegistryRoot : Information.CurrentUserRegistryRoot)
            using (RegistryKey subKey = OpenOrCreateWritableSubKey(subKeyName, root))
            {

                // A null result occurs when the key can be neither opened writable nor created.
                if (subKey == null)
                {
                    Trace.WriteLine(string.Format("FAILED to open or create subkey for save configured address: {0} {1}", isMachineContext ? "HKLM" : "HKCU", subKeyName));
                    return false;
                }

                try
                {
                    // The value is written as a string. A null value makes SetValue throw, and
                    // that is logged and reported as false.
                    subKey.SetValue(valueName, value);
                    return true;
                }
                catch (Exception e1)
                {
                    e1.Log(string.Format("FAULT during save configured address: {0} {1}", isMachineContext ? "HKLM" : "HKCU", subKeyName));
                    return false;
                }
            }
        }

        private static RegistryKey OpenOrCreateWritableSubKey(
            string subKeyName, 
            RegistryKey baseKey)
        {
            // An existing key is opened for writing, otherwise it is created. CreateSubKey already
            // opens an existing key writable.
            return baseKey.OpenSubKey(subKeyName, true) ?? baseKey.CreateSubKey(subKeyName);
        }
    }

}
