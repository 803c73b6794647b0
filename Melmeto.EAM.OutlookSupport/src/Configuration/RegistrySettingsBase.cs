/*
 * Reads typed settings from a registry key, named by KeyName, under the current-user or
 * local-machine hive. A missing value yields the caller's default, and the raw value is converted
 * according to T.
 */
using System;
using Microsoft.Win32;
using System.Globalization;

namespace Melmeto.EAM.OutlookSupport.Configuration
{
    public class RegistrySettingsBase
    {
        private const string RegistryCurrentUserRoot = @"HKEY_CURRENT_USER\";
        private const string RegistryLocalMachineRoot = @"HKEY_LOCAL_MACHINE\";

        /// <summary>
        /// The key path relative to the hive root, used both in the Registry.GetValue path and in
        /// OpenSubKey; it must be set before any read.
        /// </summary>
        internal string KeyName { get; set; }

        protected T ReadCurrentUserSetting<T>(string key, T defaultValue)
        {
            return ReadSetting(RegistryCurrentUserRoot, key, defaultValue);
        }

        protected T ReadLocalMachineSetting<T>(string key, T defaultValue)
        {
            return ReadSetting(RegistryLocalMachineRoot, key, defaultValue);
        }

        /// <summary>
        /// A missing key opens as null, so it counts as the value being absent.
        /// </summary>
        protected bool ValueExistsInCurrentUserKey(string valueName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(this.KeyName, writable: false))
            {
                if (key != null && key.GetValue(valueName) != null)
                {
                    return true;
                }
            }

            return false;
        }

        private T ReadSetting<T>(string root, string valueName, T defaultValue)
        {
            // Passing null as the default makes both a missing key and a missing value come back
            // null.
            object value = Registry.GetValue(root + this.KeyName, valueName, null);
            if (value == null)
            {
                return defaultValue;
            }

            var type = typeof(T);

            if (type == typeof(bool))
            {
                // Expects a DWORD stored as an int, so any nonzero value such as 2 reads as true,
                // and a value of another type throws InvalidCastException.
                return (T)(object)((int)value != 0);
            }

            if (type == typeof(Uri))
            {
                // These branches expect a string value, and an empty string returns the default.
                if (!String.IsNullOrEmpty((string)value))
                {
                    return (T)(object)(new Uri((string)value));
                }
                return defaultValue;
            }

            if (type == typeof(DateTime))
            {
                if (!String.IsNullOrEmpty((string)value))
                {
                    return (T)(object)DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                }
                return defaultValue;
            }

            if (type.IsEnum)
            {
                if (!String.IsNullOrEmpty((string)value))
                {
                    // Matches enum names ignoring case, for example "ad" for AD.
                    return (T)Enum.Parse(type, (string)value, ignoreCase: true);
                }
                return defaultValue;
            }

            // Any other T needs an exact type match with the stored value, such as int for a DWORD
            // or string[] for a multi-string.
            return (T)value;
        }
    }
}
