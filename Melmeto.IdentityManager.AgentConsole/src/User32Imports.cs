using System;
using System.Runtime.InteropServices;

namespace Melmeto.IdentityManager.AgentConsole
{
    /// <summary>
    /// The user32 calls that bring the running console to the front. Where user32 does not exist (not Windows) they do
    /// nothing and return false.
    /// </summary>
    internal static class User32Imports
    {
        private static readonly bool IsWin32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconicNative(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsyncNative(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindowNative(IntPtr hWnd);

        internal static bool IsIconic(IntPtr hWnd)
        {
            return IsWin32 && IsIconicNative(hWnd);
        }

        internal static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow)
        {
            return IsWin32 && ShowWindowAsyncNative(hWnd, nCmdShow);
        }

        internal static bool SetForegroundWindow(IntPtr hWnd)
        {
            return IsWin32 && SetForegroundWindowNative(hWnd);
        }
    }
}
