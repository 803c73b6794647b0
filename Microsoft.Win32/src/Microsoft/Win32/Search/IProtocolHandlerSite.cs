/*
 * Declares the COM site interface through which a protocol handler requests an IFilter by class
 * ID, content type and extension. ProtocolHelper implements it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.Win32.Search
{
    [ComImport]
    [Guid("0b63e385-9ccc-11d0-bcdb-00805fccce04")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProtocolHandlerSite
    {
        void GetFilter(ref Guid pclsidObj, string pcwszContentType, string pcwszExtension, out IFilter ppFilter);
    }

    
}
