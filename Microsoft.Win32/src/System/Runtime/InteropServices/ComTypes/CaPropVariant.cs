/*
 * Copies a counted vector of PropVariant structs out of a PropVariant's array and unwraps them on
 * demand. Value builds a fresh object array from each element's Value, so an unsupported element
 * type throws NotSupportedException there.
 */
using System;

namespace System.Runtime.InteropServices.ComTypes
{
    public class CaPropVariant
    {
        private CaPropVariant()
        {

        }

        internal CaPropVariant(PropVariant propVar)
        {
            cElems = propVar._array.cElems;
            pElems = new PropVariant[cElems];

            IntPtr curVar = propVar._array.pElems;
            for (int i = 0; i < cElems; ++i)
            {
                pElems[i] = (PropVariant)Marshal.PtrToStructure(curVar, typeof(PropVariant));
                // Elements sit back to back, so the cursor steps by the marshaled size of one
                // PropVariant.
                curVar = curVar + Marshal.SizeOf(typeof(PropVariant));
            }
        }

        public UInt32 cElems { get; set; }

        public PropVariant[] pElems { get; set; }

        public object Value
        {
            get
            {
                object[] values = new object[cElems];
                for (int i = 0; i < cElems; ++i)
                {
                    values[i] = pElems[i].Value;
                }
                return values;
            }
        }
    }
}
