using System;
using System.Runtime.InteropServices;

namespace Melmeto.EAM.AddIn
{
	/// <summary>
	/// The COM interface an Outlook inspector gives its window handle through (used for the maximized-window resize fix).
	/// </summary>
	[ComImport]
	[Guid("00000114-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IOLEWindow
	{
		void GetWindow(out IntPtr phwnd);

		void ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
	}
}
