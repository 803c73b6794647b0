using System;
using System.Runtime.InteropServices;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		/// <summary>
		/// True where user32, gdi32 and kernel32 exist. Elsewhere the window and drawing calls below
		/// do nothing and return zero, so the controls keep their plain WinForms behaviour.
		/// </summary>
		public static readonly bool IsWin32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

		#region Window messages (user32)

		public const int EM_FORMATRANGE = 0x0400 + 57;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}

		/// <summary>
		/// What EM_FORMATRANGE renders: the characters of chrg into rc on the hdc device.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public RECT rc;
			public RECT rcPage;
			public CHARRANGE chrg;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessageNative(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Off Windows every message answers zero, except EM_FORMATRANGE, which answers the end of the
		/// requested range (all of it counted as done), so a print loop over the pages ends.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			if (IsWin32)
				return SendMessageNative(hWnd, msg, wParam, lParam);
			if (msg == EM_FORMATRANGE && lParam != IntPtr.Zero)
				return new IntPtr(((FORMATRANGE)Marshal.PtrToStructure(lParam, typeof(FORMATRANGE))).chrg.cpMax);
			return IntPtr.Zero;
		}

		public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			return SendMessage(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam));
		}

		[DllImport("user32.dll", EntryPoint = "HideCaret")]
		private static extern bool HideCaretNative(IntPtr hWnd);

		public static bool HideCaret(IntPtr hWnd)
		{
			return IsWin32 && HideCaretNative(hWnd);
		}

		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		private static extern bool ReleaseCaptureNative();

		public static bool ReleaseCapture()
		{
			return IsWin32 && ReleaseCaptureNative();
		}

		#endregion

		#region Device contexts and fonts (user32, gdi32)

		public enum dCharSet : byte
		{
			ANSI_CHARSET = 0,
			DEFAULT_CHARSET = 1,
			SYMBOL_CHARSET = 2,
			SHIFTJIS_CHARSET = 128,
			HANGEUL_CHARSET = 129,
			GB2312_CHARSET = 134,
			CHINESEBIG5_CHARSET = 136,
			OEM_CHARSET = 255,
			JOHAB_CHARSET = 130,
			HEBREW_CHARSET = 177,
			ARABIC_CHARSET = 178,
			GREEK_CHARSET = 161,
			TURKISH_CHARSET = 162,
			VIETNAMESE_CHARSET = 163,
			THAI_CHARSET = 222,
			EASTEUROPE_CHARSET = 238,
			RUSSIAN_CHARSET = 204,
			MAC_CHARSET = 77,
			BALTIC_CHARSET = 186,
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class LogFont
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class ENUMLOGFONTEX
		{
			public LogFont elfLogFont = new LogFont();
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string elfFullName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfStyle;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfScript;
		}

		public delegate int FONTENUMPROC(ENUMLOGFONTEX f, int lpntme, int FontType, int lParam);

		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDCNative(IntPtr hWnd);

		public static IntPtr GetDC(IntPtr hWnd)
		{
			return IsWin32 ? GetDCNative(hWnd) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int ReleaseDCNative(IntPtr hWnd, IntPtr hDC);

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			return IsWin32 ? ReleaseDCNative(hWnd, hDC) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "EnumFontFamiliesEx", CharSet = CharSet.Auto)]
		private static extern int EnumFontFamiliesExNative(IntPtr hdc, [In] LogFont logFont, FONTENUMPROC lpEnumFontFamExProc, int lParam, int dwFlags);

		/// <summary>
		/// Calls the procedure for each font matching the face and charset; returns the procedure's last value.
		/// </summary>
		public static int EnumFontFamiliesEx(IntPtr hdc, LogFont logFont, FONTENUMPROC lpEnumFontFamExProc, int lParam, int dwFlags)
		{
			return IsWin32 ? EnumFontFamiliesExNative(hdc, logFont, lpEnumFontFamExProc, lParam, dwFlags) : 0;
		}

		#endregion

		#region Metafiles (GDI+)

		public enum EmfToWmfBitsFlags
		{
			EmfToWmfBitsFlagsDefault = 0x00000000,
			EmfToWmfBitsFlagsEmbedEmf = 0x00000001,
			EmfToWmfBitsFlagsIncludePlaceable = 0x00000002,
			EmfToWmfBitsFlagsNoXORClip = 0x00000004,
		}

		/// <summary>
		/// Converts an enhanced metafile handle to Windows metafile bits; with no buffer it gives the size needed.
		/// </summary>
		[DllImport("gdiplus.dll")]
		public static extern uint GdipEmfToWmfBits(IntPtr hEmf, uint bufferSize, byte[] buffer, int mappingMode, EmfToWmfBitsFlags flags);

		#endregion
	}
}
