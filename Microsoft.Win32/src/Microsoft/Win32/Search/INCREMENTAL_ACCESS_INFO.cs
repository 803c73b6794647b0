/*
 * Native layout, packed to 4 bytes, of a size field followed by a FILETIME last-modified time.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.Win32.Search
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct INCREMENTAL_ACCESS_INFO
	{
		public uint dwSize;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftLastModifiedTime;
	};
}
