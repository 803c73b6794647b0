/*
 * Creates a Windows Search protocol handler for a URL's scheme and asks it for a URL accessor.
 * BindToUrl takes the scheme from the URL. CreateProtocolHandler then has
 * CreateProtocolHandlerObject look up the scheme's ProgID in the registry and instantiate the COM
 * object. It initializes that object with fixed timeouts, preconfigured proxy settings and a new
 * ProtocolHelper as the handler site. The return code of the accessor call then decides whether
 * BindToUrl returns the accessor, returns null or throws.
 */
using Microsoft.Win32.Search;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Melmeto.Common.Win32.Search
{
    public class ProtocolHelper : IProtocolHandlerSite
    {

        public static string OutputTimeFormat = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>
        /// A handler that calls back to this site for a filter receives NotImplementedException.
        /// </summary>
        public void GetFilter(ref Guid pclsidObj, string pcwszContentType, string pcwszExtension, out IFilter ppFilter)
        {
            throw new NotImplementedException();
        }

        public static IUrlAccessor BindToUrl(string url, ref INCREMENTAL_ACCESS_INFO incrementalAccessInfo)
        {
            uint incrementalAccessInfoSize = incrementalAccessInfo.dwSize;
            IntPtr incrementalAccInfo = IntPtr.Zero;
            // Incremental access data is passed only when the caller sets dwSize above zero. The
            // struct is then copied into COM memory of that many bytes, which the finally block
            // frees on every path.
            if (incrementalAccessInfoSize > 0)
            {
                incrementalAccInfo = Marshal.AllocCoTaskMem((int) incrementalAccessInfoSize);
                Marshal.StructureToPtr(incrementalAccessInfo, incrementalAccInfo, true);
            }
            IUrlAccessor accessor;
            try
            {
                // The scheme is the text before the first colon, so "file:C:/a.txt" gives "file".
                // A URL with no colon makes Substring throw.
                string protocol = url.Substring(0, url.IndexOf(':'));
                ISearchProtocol searchProtocol = CreateProtocolHandler(protocol);
                var bindResult = searchProtocol.CreateAccessor(url, IntPtr.Zero, incrementalAccInfo, IntPtr.Zero,
                    out accessor);
                switch (bindResult)
                {
                    // Zero returns the accessor and 266755 returns null. -2147216889 becomes a
                    // FileNotFoundException naming the URL, and any other code becomes a
                    // COMException carrying it.
                    case 0:
                        return accessor;
                    case 266755:
                        return null;
                    case -2147216889:
                        throw new System.IO.FileNotFoundException("Can't bind to URL", url);
                    default:
                        throw new COMException(string.Format("Failed to create URL accessor {0:X8}", bindResult),
                            bindResult);
                }
            }
            finally
            {
                if (incrementalAccInfo != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(incrementalAccInfo);
                }
            }
        }

        public static IUrlAccessor BindToUrl(string url)
        {
            INCREMENTAL_ACCESS_INFO access_info = new INCREMENTAL_ACCESS_INFO();
            access_info.dwSize = 0;
            return BindToUrl(url, ref access_info);
        }



        public static ISearchProtocol CreateProtocolHandler(string protocol)
        {
            TIMEOUT_INFO timeoutInfo = new TIMEOUT_INFO();
            timeoutInfo.dwSize = (uint)Marshal.SizeOf(timeoutInfo);
            timeoutInfo.dwConnectTimeout = 20;
            timeoutInfo.dwDataTimeout = 20;

            PROXY_INFO proxyInfo = new PROXY_INFO();
            proxyInfo.dwSize = (uint)Marshal.SizeOf(proxyInfo);
            proxyInfo.paUseProxy = PROXY_ACCESS.PROXY_ACCESS_PRECONFIG;
            proxyInfo.fLocalBypass = false;
            proxyInfo.pcwszUserAgent = "Melmeto.Archive.Store.Test";
            proxyInfo.pcwszBypassList = string.Empty;
            proxyInfo.pcwszProxyName = string.Empty;

            // A fresh ProtocolHelper serves as the site the handler may call back into.
            var host = new ProtocolHelper();
            var searchProtocol = CreateProtocolHandlerObject(protocol);
            searchProtocol.Init(ref timeoutInfo, host, ref proxyInfo);
            return searchProtocol;
        }

        public static ISearchProtocol CreateProtocolHandlerObject(string protocol)
        {
            return Activator.CreateInstance(Type.GetTypeFromProgID(GetProgIDFromProtocolString(protocol))) as ISearchProtocol;
        }

        public static string GetProgIDFromProtocolString(string protocol)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    @"Software\Microsoft\Windows Search\ProtocolHandlers"))
            {
                // Reads the value named by the scheme under the ProtocolHandlers key. A missing or
                // non-string value gives null, and a missing key throws NullReferenceException
                // here.
                return key.GetValue(protocol) as string;
            }
        }
    }
}
