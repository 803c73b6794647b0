/*
 * Declares ISearchProtocol2, which adds CreateAccessorEx to ISearchProtocol so that
 * authentication, incremental access and item details can be passed when creating a URL accessor.
 * ITEM_INFO is the item-details record it takes by reference, laid out field by field in
 * declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.Win32.Search
{
    [ComImport]
    [Guid("7789F0B2-B5B2-4722-8B65-5DBD150697A9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISearchProtocol2 : ISearchProtocol
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT surfaces as a COMException instead of a return
        /// value.
        /// </summary>
        void CreateAccessorEx(
            string pcwszURL,
            ref AUTHENTICATION_INFO pAuthenticationInfo,
            ref INCREMENTAL_ACCESS_INFO pIncrementalAccessInfo,
            ref ITEM_INFO pItemInfo,
            IntPtr pUserData,
            out IUrlAccessor ppAccessor);
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ITEM_INFO
    {
        public uint dwSize;
        /// <summary>
        /// Because of CharSet.Unicode, each of these string fields marshals as a pointer to a
        /// UTF-16 string.
        /// </summary>
        public string pcwszFromEMail;
        public string pcwszApplicationName;
        public string pcwszCatalogName;
        public string pcwszContentClass;
    }
}
