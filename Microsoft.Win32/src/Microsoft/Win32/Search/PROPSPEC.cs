/*
 * Lays out a property specifier for native code as a kind code followed by a union.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Search
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PROPID_AND_STRING
    {
        /// <summary>
        /// Both fields sit at offset 0, so writing one overwrites the other.
        /// </summary>
        [FieldOffset(0)]
        public uint propid;

        [FieldOffset(0)]
        public IntPtr lpwstr;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct PROPSPEC
    {
        public int ulKind;
        public PROPID_AND_STRING propAndString;
    }
}
