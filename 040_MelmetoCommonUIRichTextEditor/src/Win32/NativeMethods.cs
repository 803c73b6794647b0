/*
 * The Win32 calls and structures the rich text editor uses to hide the caret and to print through
 * the rich edit EM_FORMATRANGE message. Where the Windows API is absent (Mono on other systems)
 * HideCaret does nothing and EM_FORMATRANGE reports the whole requested range as done, so printing
 * ends.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmeto.Common.Win32
{
    internal static class NativeMethods
    {
        private static readonly bool IsWin32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        public const int WM_USER = 0x0400;
        public const int EM_FORMATRANGE = WM_USER + 57;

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

        [StructLayout(LayoutKind.Sequential)]
        public struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        [DllImport("user32.dll", EntryPoint = "HideCaret")]
        private static extern bool HideCaret32(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage32(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static bool HideCaret(IntPtr hWnd)
        {
            return IsWin32 && HideCaret32(hWnd);
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (IsWin32)
                return SendMessage32(hWnd, msg, wParam, lParam);
            if (msg == EM_FORMATRANGE && lParam != IntPtr.Zero)
                return new IntPtr(((FORMATRANGE)Marshal.PtrToStructure(lParam, typeof(FORMATRANGE))).chrg.cpMax);
            return IntPtr.Zero;
        }
    }
}
