/*
 * Copies a counted vector of wide-string pointers from a PropVariant into a managed string array,
 * which Value returns as is.
 */
using System;

namespace System.Runtime.InteropServices.ComTypes
{
    public class CaLPWSTR
    {
        private CaLPWSTR()
        {

        }

        internal CaLPWSTR(PropVariant propVar)
        {
            cElems = propVar._array.cElems;
            pElems = new string[cElems];

            IntPtr curVar = propVar._array.pElems;
            for (int i = 0; i < cElems; ++i)
            {
                IntPtr strPtr = Marshal.ReadIntPtr(curVar);
                pElems[i] = Marshal.PtrToStringUni(strPtr);
                // Element slots are pointer-sized, so the cursor advances by IntPtr.Size, which is
                // 8 bytes in a 64-bit process.
                curVar = curVar + IntPtr.Size;
            }
        }

        public UInt32 cElems { get; set; }

        public string[] pElems { get; set; }

        public object Value
        {
            get
            {
                return pElems;
            }
        }
    }
}
