/*
 * Exposes fixed directory source names and a preview user, plus two flags derived from one
 * registry-backed boolean that is read once and then cached.
 */
namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// Hold all the global DirectoryServices settings
    /// </summary>
    public static class DirectoryServicesSettings
    {
        #region Properties

        /// <summary>
        /// Always the inverse of UseAlternateDataSouce, so exactly one of the two flags is true.
        /// </summary>
        public static bool ActiveDirectoryEnabled
        {
            get { return !DirectoryServicesSettings.UseAlternateDataSouceFromRegistry; }
        }

        public static string ActiveDirectorySourceName
        {
            get { return "AD"; }
        }

        public static string DataSourceName
        {
            get { return "ADS"; }
        }

        public static string DefaultPreviewUser
        {
            get { return "[Preview@YourCompany.com]"; }
        }

        public static bool UseAlternateDataSouce
        {
            get { return UseAlternateDataSouceFromRegistry; }
        }

        private static bool UseAlternateDataSouceFromRegistry
        {
            get
            {
                if (_useADSReg.HasValue)
                {
                    return _useADSReg.Value;
                }

                var regValue = DirectoryServicesSettingsRegHelpers.FindADSEnabledPath();
                bool res;
                // Missing, empty or unparsable registry text yields false, and the result is
                // cached, so later reads skip the registry even if it changes.
                _useADSReg = bool.TryParse(regValue, out res) && res;

                return _useADSReg.Value;
            }
        }

        private static bool? _useADSReg;

        #endregion Properties
    }
}
