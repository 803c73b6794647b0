using System.Text;
using Microsoft.Win32;

namespace Melmeto.Compression.Utils.Strings
{
    /// <summary>
    /// The OEM encoding is looked up once and cached in static fields. Later calls return the
    /// cached value.
    /// </summary>
    internal class Encoding
    {
        /// <summary>
        /// The Current OEM Encoding for the system
        /// </summary>
        public static System.Text.Encoding OEMEncoding
        {
            get
            {
                if (!m_codePageSet)
                {
                    //Get the OEM Code Page
                    int codePage=437;
                    try
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Nls\CodePage"))
                            codePage = int.Parse((string)key.GetValue("OEMCP"));
                    }
                    catch
                    {}

                    try
                    {
                        m_oemEncoding=System.Text.Encoding.GetEncoding(codePage);
                    }
                    catch
                    {
                        // A code page the framework cannot load falls back to the system default
                        // encoding.
                        m_oemEncoding = System.Text.Encoding.Default;
                    }
                    m_codePageSet = true;
                }

                return m_oemEncoding;
            }
        }

        private static System.Text.Encoding m_oemEncoding = System.Text.Encoding.Default;
        private static bool m_codePageSet = false;
    }

    /// <summary>
    /// A set of methods of checking and replacing strings
    /// </summary>
    internal class StringCheck
    {
        /// <summary>
        /// Checks to ensure the specified string is not null. If it is then
        /// it will return string.Empty.
        /// </summary>
        public static string ReplaceNull(string value)
        {
            // A null string becomes an empty string; a non-null string is returned unchanged.
            return (value == null) ? string.Empty : value;
        }
    }
}
