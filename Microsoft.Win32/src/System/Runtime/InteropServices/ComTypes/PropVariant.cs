/*
 * Mirrors the native PROPVARIANT: a 2-byte type tag and three reserved words, then a union at byte
 * 8 that the private fields overlay for each supported type. Value switches on the tag to read the
 * matching overlay. It builds managed strings from BSTR or wide-string pointers and hands counted
 * vectors to CaPropVariant or CaLPWSTR through _array. Clear hands native-owned contents to
 * PropVariantClear and resets the tag to VT_EMPTY, so it must run only after Value has been read.
 */
using System;

namespace System.Runtime.InteropServices.ComTypes
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PropVariant
    {
        [FieldOffset(0)]
        private UInt16 _vt;
        [FieldOffset(2)]
        private UInt16 _wReserved1;
        [FieldOffset(4)]
        private UInt16 _wReserved2;
        [FieldOffset(6)]
        private UInt16 _wReserved3;
        /// <summary>
        /// Every field at offset 8 shares the same bytes, so only the one matching _vt holds a
        /// meaningful value.
        /// </summary>
        [FieldOffset(8)]
        private IntPtr _unionmember;

        [FieldOffset(8)]
        private SByte cVal;
        [FieldOffset(8)]
        private Byte bVal;
        [FieldOffset(8)]
        private Int16 iVal;
        [FieldOffset(8)]
        private UInt16 uiVal;
        [FieldOffset(8)]
        private Int32 lVal;
        [FieldOffset(8)]
        private UInt32 ulVal;
        [FieldOffset(8)]
        private Int32 intVal;
        [FieldOffset(8)]
        private UInt32 uintVal;
        [FieldOffset(8)]
        private Int64 hVal;
        [FieldOffset(8)]
        private UInt64 uhVal;
        [FieldOffset(8)]
        private UInt32 boolVal;
        [FieldOffset(8)]
        private System.Runtime.InteropServices.ComTypes.FILETIME filetime;

        [FieldOffset(8)]
        internal ArrayDeclaration _array;

        [DllImport("ole32.dll")]
        static extern int PropVariantClear(ref PropVariant pvar);

        public static PropVariant Empty
        {
            get
            {
                PropVariant pv = new PropVariant();
                pv._vt = (ushort)VarEnum.VT_EMPTY;
                pv._wReserved1 = 0;
                pv._wReserved2 = 0;
                pv._wReserved3 = 0;
                pv._unionmember = IntPtr.Zero;
                return pv;
            }
        }

        public void Clear()
        {
            // An empty value returns at once, so a second Clear does nothing.
            if (_vt == (ushort)VarEnum.VT_EMPTY) return;

            // The native call clears a copy, and then this instance's own fields are reset to the
            // Empty state.
            PropVariant pv = this;
            PropVariantClear(ref pv);
            _vt = (ushort)VarEnum.VT_EMPTY;
            _wReserved1 = _wReserved2 = _wReserved3 = 0;
            _unionmember = IntPtr.Zero;
        }

        public VarEnum vt
        {
            get { return (VarEnum)_vt; }
        }

        public object Value
        {
            get
            {
                switch (vt)
                {
                    case VarEnum.VT_I1:
                        return cVal;
                    case VarEnum.VT_UI1:
                        return bVal;
                    case VarEnum.VT_I2:
                        return iVal;
                    case VarEnum.VT_UI2:
                        return uiVal;
                    case VarEnum.VT_I4:
                        return lVal;
                    case VarEnum.VT_UI4:
                        return ulVal;
                    case VarEnum.VT_BSTR:
                        return Marshal.PtrToStringBSTR(_unionmember);
                    case VarEnum.VT_I8:
                        return hVal;
                    case VarEnum.VT_UI8:
                        return uhVal;
                    case VarEnum.VT_BOOL:
                        // Any nonzero value counts as true, so 0xFFFF reads as true.
                        return boolVal == 0 ? false : true;
                    case VarEnum.VT_FILETIME:
                        // A FILETIME's two 32-bit halves occupy the same 8 bytes as hVal, so they
                        // are read as one Int64 of 100-nanosecond UTC intervals.
                        return DateTime.FromFileTimeUtc(hVal);
                    case VarEnum.VT_LPWSTR:
                        return Marshal.PtrToStringUni(_unionmember);
                    case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
                        CaPropVariant caPropVar = new CaPropVariant(this);
                        return caPropVar.Value;
                    case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
                        CaLPWSTR caLpwstr = new CaLPWSTR(this);
                        return caLpwstr.Value;
                    default:
                        // Any other tag throws. The enum's hex format pads to eight digits, so
                        // VT_R8 reports "0x00000005".
                        throw new NotSupportedException("PropVariant: The type of this variable is not supported ('0x" + vt.ToString("X") + "')");
                }
            }
        }
    }
}
