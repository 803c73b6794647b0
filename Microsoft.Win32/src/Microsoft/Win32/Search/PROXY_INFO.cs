/*
 * Defines proxy settings for native code as an access-mode enum and a sequential structure whose
 * string fields marshal as UTF-16 pointers.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Search
{
    public enum PROXY_ACCESS
    {
        /// <summary>
        /// Explicit values fix the integers marshalled for each mode.
        /// </summary>
        PROXY_ACCESS_PRECONFIG = 0,
        PROXY_ACCESS_DIRECT = 1,
        PROXY_ACCESS_PROXY = 2
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PROXY_INFO
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pcwszUserAgent;
        public PROXY_ACCESS paUseProxy;
        /// <summary>
        /// A bool field marshals by default as a 4-byte Win32 BOOL, keeping later offsets aligned.
        /// </summary>
        public bool fLocalBypass;
        public uint dwPortNumber;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pcwszProxyName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pcwszBypassList;
    }
}
