/*
 * Mirrors a native property key, a format GUID plus a numeric property id, with 4-byte packing.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Search
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct PROPERTYKEY
    {
        public Guid fmtid;
        public uint pid;
    }
}
