/*
 * Declares the COM IFilter interface for managed callers. PreserveSig on every method returns the
 * HRESULT as an IFilterReturnCodes value instead of throwing, so callers such as IFilterWrapper
 * compare the codes themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Microsoft.Win32.Search
{
    [ComImport]
    [Guid("89BCB740-6119-101A-BCB7-00DD010655AF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilter
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        IFilterReturnCodes Init(IFILTER_INIT grfFlags, Int32 cAttributes, IntPtr aAttributes, out IFILTER_FLAGS pdwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IFilterReturnCodes GetChunk(out STAT_CHUNK pStat);

        /// <summary>
        /// pcwcBuffer holds the buffer capacity in characters on entry and the count written on
        /// return.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        IFilterReturnCodes GetText(
          ref Int32 pcwcBuffer,
          [System.Runtime.InteropServices.Out]
			[MarshalAs(UnmanagedType.LPWStr)]
			StringBuilder awcBuffer);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IFilterReturnCodes GetValue(ref IntPtr PropVal);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IFilterReturnCodes BindRegion(ref FILTERREGION origPos, ref Guid riid, ref object ppunk);
    }
}
