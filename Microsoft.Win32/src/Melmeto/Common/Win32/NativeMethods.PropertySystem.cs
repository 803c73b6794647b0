using System.Runtime.InteropServices;
using Microsoft.Win32.Search;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		#region Property system (propsys)

		/// <summary>
		/// The canonical name of a property key (such as "System.Title"); returns an HRESULT.
		/// </summary>
		[DllImport("propsys.dll", CharSet = CharSet.Unicode)]
		public static extern int PSGetNameFromPropertyKey(ref PROPERTYKEY propkey, [MarshalAs(UnmanagedType.LPWStr)] out string ppszCanonicalName);

		#endregion
	}
}
