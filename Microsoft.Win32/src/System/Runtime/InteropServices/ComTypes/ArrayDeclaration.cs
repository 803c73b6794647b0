/*
 * Internal native layout of a counted array: an element count followed by a pointer to the
 * elements.
 */
using System;
using System.Runtime.InteropServices;

namespace System.Runtime.InteropServices.ComTypes
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct ArrayDeclaration
    {
        public uint cElems;
        public IntPtr pElems;
    }
}
