/*
 * Declares a COM interface, bound by its GUID to an unmanaged implementation and derived only from
 * IUnknown, through which managed code queries an item's format, host, class ID, size,
 * modification time, file name, security data and redirected URL and obtains a stream or filter
 * over its content.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace Microsoft.Win32.Search
{
    /// <summary>
    /// With ComImport the runtime maps members to vtable slots in declaration order, so reordering,
    /// inserting or removing methods makes calls land in the wrong native slot.
    /// </summary>
    [ComImport]
    [Guid("0b63e318-9ccc-11d0-bcdb-00805fccce04")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUrlAccessor
    {
        void AddRequestParameter(
            ref PROPSPEC pSpec,
            ref PropVariant pVar);

        void GetDocFormat([MarshalAs(UnmanagedType.LPWStr)] out string wszDocFormat, uint dwSize, out uint pdwLength);

        void GetCLSID(out Guid pClsid);

        void GetHost([MarshalAs(UnmanagedType.LPWStr)] out string wszHost, uint dwSize, out uint pdwLength);

        /// <summary>
        /// PreserveSig returns the raw HRESULT as the int instead of throwing on failure, so
        /// callers can tell different success codes apart and must check failures themselves.
        /// </summary>
        [PreserveSig]
        int IsDirectory();

        void GetSize(out ulong pllSize);

        void GetLastModified(out System.Runtime.InteropServices.ComTypes.FILETIME pftLastModified);

        void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string wszFileName, uint dwSize, out uint pdwLength);

        void GetSecurityDescriptor(out IntPtr pSD, uint dwSize, out uint pdwLength);

        void GetRedirectedURL([MarshalAs(UnmanagedType.LPWStr)] out string wszRedirectedURL, uint dwSize, out uint pdwLength);

        void GetSecurityProvider(out Guid pSPClsid);

        void BindToStream(out IStream ppStream);

        void BindToFilter(out IFilter ppFilter);
    }
}
