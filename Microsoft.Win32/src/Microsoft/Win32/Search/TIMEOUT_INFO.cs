/*
 * Holds a size field and two unsigned timeout values in sequential native layout.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Search
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TIMEOUT_INFO
    {
        public uint dwSize;
        public uint dwConnectTimeout;
        public uint dwDataTimeout;
    };
}
