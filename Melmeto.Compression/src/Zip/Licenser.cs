/*
 * Stores one license key and, on each assignment, passes the same string on to the compression and
 * file system licensers, so a single assignment sets all three.
 */
using System;

namespace Melmeto.Compression.Zip
{
    public static class Licenser
    {
        public static string LicenseKey
        {
            get
            {
                return _licenseKey;
            }

            set
            {
                // A null key throws before any of the three licensers changes.
                if (value == null)
                {
                    throw new ArgumentNullException("LicenseKey");
                }

                _licenseKey = value;
                Melmeto.Compression.Compression.Licenser.LicenseKey = _licenseKey;
                Melmeto.Compression.FileSystem.Licenser.LicenseKey = _licenseKey;
            }
        }
        private static string _licenseKey = string.Empty;
    }
}
