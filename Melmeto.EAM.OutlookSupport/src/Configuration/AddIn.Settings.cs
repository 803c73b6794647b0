/*
 * Reads the add-in's address settings as values under one registry key. Each value is read from
 * the current-user key when it exists there and otherwise from the machine-wide key. The
 * string-list properties pass an empty array as their default, except the include patterns, which
 * pass a single catch-all pattern. The proxy-address flag is stored as a number and turned into a
 * boolean by comparing it with zero.
 */
using Melmeto.EAM.OutlookSupport.Configuration;

namespace Melmeto.EAM.OutlookSupport.Configuration
{
    public sealed class Settings : RegistrySettingsBase, ISettings
    {
        private const string ExcludePatternsValueName = @"ExcludePatterns";
        private const string ExtraAddressesValueName = @"ExtraAddresses";
        private const string ExtraDomainsValueName = @"ExtraDomains";
        private const string IncludeADProxyAddressesValueName = @"IncludeADProxyAddresses";
        private const string IncludePatternsValueName = @"IncludePatterns";
        private const string RegistryKeyName = @"Software\Melmeto Ltd\Email Alias Manager\Settings";
        
        public Settings() : base() 
        {
            // KeyName is set in the body, after the base constructor has already run, so it is in
            // place only for reads made once construction is finished.
            this.KeyName = RegistryKeyName;
        }

        public System.Collections.Generic.IEnumerable<string> ExtraAddresses
        {
            // The default is an empty array rather than null, so callers can enumerate the result
            // without a null check.
            get { return ReadGlobalSetting(ExtraAddressesValueName, new string[0]); }
        }

        

        public System.Collections.Generic.IEnumerable<string> ExtraDomains
        {
            get { return ReadGlobalSetting(ExtraDomainsValueName, new string[0]); }
        }

        /// <summary>
        /// A value in the current-user key overrides the machine-wide one, even when it is empty.
        /// </summary>
        private T ReadGlobalSetting<T>(string valueName, T defaultValue)
        {
            return ValueExistsInCurrentUserKey(valueName)
                ? ReadCurrentUserSetting(valueName, defaultValue)
                : ReadLocalMachineSetting(valueName, defaultValue);
        }

        public System.Collections.Generic.IEnumerable<string> ExcludePatterns
        {
            // The override specification adds one exclude modifier per string here, so the empty
            // default means that no addresses are excluded.
            get { return ReadGlobalSetting(ExcludePatternsValueName, new string[0]); }
        }

       

        public bool IncludeADProxyAddresses
        {
            get
            {
                // Missing reads as 1, so proxy addresses are included unless this is set to 0 or
                // less.
                var  includeADProxyAddresses = ReadGlobalSetting(IncludeADProxyAddressesValueName, defaultValue: 1);
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Value of IncludeADProxyAddresses is {0}", includeADProxyAddresses);
                return 0 < includeADProxyAddresses;
            }
        }

        public System.Collections.Generic.IEnumerable<string> IncludePatterns
        {
            // The default of "*@*" keeps every address when no include patterns are set.
            get { return ReadGlobalSetting(IncludePatternsValueName, new[] { "*@*" }); }
        }
    }
}
