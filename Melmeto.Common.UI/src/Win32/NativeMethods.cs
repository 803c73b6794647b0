/*
 * The Win32 calls, structures and message numbers the common UI controls use. Every call goes to
 * the Windows API; where that API is absent (Mono on other systems) each call does nothing and
 * returns zero, so the controls fall back to plain WinForms behaviour.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Melmeto.Common.Win32
{
    /// <summary>
    /// Each public method gates a private extern on IsWin32. P/Invoke resolves a DLL only when an
    /// extern is first called, so off Windows no DLL is ever loaded.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// True where user32, gdi32 and shell32 exist.
        /// </summary>
        internal static readonly bool IsWin32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        #region Messages
        /// <summary>
        /// These are the standard Win32 message numbers. SB_THUMBPOSITION and SB_THUMBTRACK are
        /// scroll request codes carried in the low word of a WM_HSCROLL or WM_VSCROLL wParam.
        /// </summary>
        public const int WM_PAINT = 0x000F;
        public const int WM_SETTEXT = 0x000C;
        public const int WM_GETTEXT = 0x000D;
        public const int WM_GETTEXTLENGTH = 0x000E;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_LBUTTONDBLCLK = 0x0203;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_RBUTTONDBLCLK = 0x0206;
        public const int WM_MBUTTONDOWN = 0x0207;
        public const int WM_MBUTTONDBLCLK = 0x0209;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int SB_THUMBPOSITION = 4;
        public const int SB_THUMBTRACK = 5;
        /// <summary>
        /// List-view messages are offsets from LVM_FIRST, so LVM_GETHEADER is 0x1000 + 31 = 0x101F.
        /// </summary>
        public const int LVM_FIRST = 0x1000;
        public const int LVM_GETHEADER = LVM_FIRST + 31;
        public const int LVM_SETGROUPMETRICS = LVM_FIRST + 155;
        #endregion

        #region Layered windows
        /// <summary>
        /// AC_SRC_OVER as BlendOp with AC_SRC_ALPHA as AlphaFormat blends by the source bitmap's
        /// per-pixel alpha. ULW_ALPHA tells UpdateLayeredWindow to use the BLENDFUNCTION.
        /// </summary>
        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;
        public const int ULW_ALPHA = 0x00000002;

        /// <summary>
        /// Styles combine by OR, for example WS_EX_LAYERED | WS_EX_TOOLWINDOW = 0x00080080.
        /// </summary>
        [Flags]
        public enum WindowStyles : uint
        {
            WS_EX_LAYERED = 0x00080000,
            WS_EX_TRANSPARENT = 0x00000020,
            WS_EX_TOOLWINDOW = 0x00000080
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE
        {
            public int width;
            public int height;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Pack = 1 keeps the four bytes contiguous, matching the 4-byte native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            /// <summary>
            /// Right and Bottom are exclusive, so Left 10 and Right 110 give a Width of 100.
            /// </summary>
            public int Width { get { return Right - Left; } }
            public int Height { get { return Bottom - Top; } }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            /// <summary>
            /// A bool field in a sequential struct marshals as a 4-byte Win32 BOOL by default,
            /// which matches the native field size.
            /// </summary>
            public bool fErase;
            public RECT rcPaint;
            public bool fRestore;
            public bool fIncUpdate;
            /// <summary>
            /// ByValArray embeds the 32 reserved bytes inline, so the managed struct has the native
            /// size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        /// <summary>
        /// The struct is twelve 4-byte ints, so cbSize is 48 when filled from Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LVGROUPMETRICS
        {
            public int cbSize;
            public int mask;
            public int left;
            public int top;
            public int right;
            public int bottom;
            public int crLeft;
            public int crTop;
            public int crRight;
            public int crBottom;
            public int crHeader;
            public int crFooter;
        }

        /// <summary>
        /// These are flags combined by OR, for example Invalidate | UpdateNow = 0x101.
        /// </summary>
        [Flags]
        public enum RedrawWindowFlags : uint
        {
            Invalidate = 0x1,
            InternalPaint = 0x2,
            Erase = 0x4,
            Validate = 0x8,
            NoInternalPaint = 0x10,
            NoErase = 0x20,
            NoChildren = 0x40,
            AllChildren = 0x80,
            UpdateNow = 0x100,
            EraseNow = 0x200,
            Frame = 0x400,
            NoFrame = 0x800
        }

        /// <summary>
        /// Off Windows the GetSystemMetrics wrapper returns 0, which these yes/no metrics read as
        /// false.
        /// </summary>
        public enum SystemMetric
        {
            SM_SLOWMACHINE = 73,
            SM_REMOTESESSION = 0x1000,
            SM_REMOTECONTROL = 0x2001
        }
        #endregion

        #region Folder browsing (shell32)
        /// <summary>
        /// The ulFlags options of a BROWSEINFO; FolderBrowseDialog passes them on unchanged.
        /// </summary>
        [Flags]
        public enum BrowseInfos
        {
        }

        /// <summary>
        /// The delegate must stay reachable for as long as native code may call it, which holds
        /// while the BROWSEINFO referencing it is alive during SHBrowseForFolder.
        /// </summary>
        public delegate int BrowseCallbackProc(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData);

        /// <summary>
        /// As a class it is passed by reference. CharSet.Auto resolves to the Unicode entry point
        /// on Windows NT, so lpszTitle marshals as a wide string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            /// <summary>
            /// This points to a caller-supplied buffer of at least MAX_PATH characters that
            /// receives the chosen folder's display name.
            /// </summary>
            public IntPtr pszDisplayName;
            public string lpszTitle;
            /// <summary>
            /// BrowseInfos values are cast to int and stored here.
            /// </summary>
            public int ulFlags;
            public BrowseCallbackProc lpfn;
            public IntPtr lParam;
            public int iImage;
        }
        #endregion

        #region Word helpers
        /// <summary>
        /// Truncating to short sign-extends, so lParam 0x0032FFF6 gives LOWORD -10 and HIWORD 50.
        /// This keeps coordinates left of or above a window negative.
        /// </summary>
        public static int LOWORD(IntPtr value)
        {
            return unchecked((short)(long)value);
        }

        public static int HIWORD(IntPtr value)
        {
            return unchecked((short)((long)value >> 16));
        }
        #endregion

        #region user32 / gdi32 / kernel32 / uxtheme
        /// <summary>
        /// These are three aliases for SendMessage, each with different parameter types and told
        /// apart by EntryPoint. HandleRef keeps its wrapper object alive until the call returns.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageHR(HandleRef hWnd, int msg, int wParam, int lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageIP(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageGM(IntPtr hWnd, int msg, IntPtr wParam, ref LVGROUPMETRICS lParam);
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessageHR(HandleRef hWnd, int msg, uint wParam, uint lParam);
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        private static extern IntPtr GetDC32(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        private static extern int ReleaseDC32(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll", EntryPoint = "UpdateLayeredWindow")]
        private static extern bool UpdateLayeredWindow32(IntPtr hwnd, IntPtr hdcDst, ref POINT pptDst, ref SIZE psize, IntPtr hdcSrc, ref POINT pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
        [DllImport("user32.dll", EntryPoint = "BeginPaint")]
        private static extern IntPtr BeginPaint32(IntPtr hWnd, ref PAINTSTRUCT ps);
        [DllImport("user32.dll", EntryPoint = "EndPaint")]
        private static extern bool EndPaint32(IntPtr hWnd, ref PAINTSTRUCT ps);
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRect32(IntPtr hWnd, ref RECT rect);
        [DllImport("user32.dll", EntryPoint = "RedrawWindow")]
        private static extern bool RedrawWindow32(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);
        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        private static extern int GetSystemMetrics32(SystemMetric metric);
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        private static extern IntPtr CreateCompatibleDC32(IntPtr hDC);
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        private static extern bool DeleteDC32(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        private static extern IntPtr SelectObject32(IntPtr hDC, IntPtr hObject);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject32(IntPtr hObject);
        /// <summary>
        /// RtlZeroMemory takes its length as SIZE_T, which IntPtr matches in width.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
        private static extern void ZeroMemory32(IntPtr dest, IntPtr size);
        /// <summary>
        /// SetWindowTheme takes only wide strings, hence CharSet.Unicode.
        /// </summary>
        [DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme32(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderLocation")]
        private static extern int SHGetSpecialFolderLocation32(IntPtr hwndOwner, int nFolder, ref IntPtr ppidl);
        [DllImport("shell32.dll", EntryPoint = "SHBrowseForFolder", CharSet = CharSet.Auto)]
        private static extern IntPtr SHBrowseForFolder32([In, Out] BROWSEINFO lpbi);
        /// <summary>
        /// pszPath must point to a buffer of at least MAX_PATH characters.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDList", CharSet = CharSet.Auto)]
        private static extern bool SHGetPathFromIDList32(IntPtr pidl, IntPtr pszPath);

        /// <summary>
        /// Off Windows this returns IntPtr.Zero, which callers see as a zero message result.
        /// </summary>
        public static IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam)
        {
            return IsWin32 ? SendMessageHR(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            return IsWin32 ? SendMessageIP(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        /// <summary>
        /// The struct passes by ref through both layers, so fields written by the list view land in
        /// the caller's variable.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LVGROUPMETRICS lParam)
        {
            return IsWin32 ? SendMessageGM(hWnd, msg, wParam, ref lParam) : IntPtr.Zero;
        }

        /// <summary>
        /// The &amp;&amp; operator short-circuits, so off Windows the extern is never reached and
        /// the result is false.
        /// </summary>
        public static bool PostMessage(HandleRef hWnd, int msg, uint wParam, uint lParam)
        {
            return IsWin32 && PostMessageHR(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// A zero DC off Windows means no drawing surface. A ReleaseDC result of 0 means nothing
        /// was released.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd) { return IsWin32 ? GetDC32(hWnd) : IntPtr.Zero; }
        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) { return IsWin32 ? ReleaseDC32(hWnd, hDC) : 0; }

        public static bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref POINT pptDst, ref SIZE psize, IntPtr hdcSrc, ref POINT pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags)
        {
            return IsWin32 && UpdateLayeredWindow32(hwnd, hdcDst, ref pptDst, ref psize, hdcSrc, ref pprSrc, crKey, ref pblend, dwFlags);
        }

        public static IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT ps) { return IsWin32 ? BeginPaint32(hWnd, ref ps) : IntPtr.Zero; }
        public static bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT ps) { return IsWin32 && EndPaint32(hWnd, ref ps); }
        public static bool GetWindowRect(IntPtr hWnd, ref RECT rect) { return IsWin32 && GetWindowRect32(hWnd, ref rect); }

        public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags)
        {
            return IsWin32 && RedrawWindow32(hWnd, lprcUpdate, hrgnUpdate, flags);
        }

        public static int GetSystemMetrics(SystemMetric metric) { return IsWin32 ? GetSystemMetrics32(metric) : 0; }
        /// <summary>
        /// Off Windows CreateCompatibleDC yields IntPtr.Zero and SelectObject returns no previous
        /// object.
        /// </summary>
        public static IntPtr CreateCompatibleDC(IntPtr hDC) { return IsWin32 ? CreateCompatibleDC32(hDC) : IntPtr.Zero; }
        public static bool DeleteDC(IntPtr hdc) { return IsWin32 && DeleteDC32(hdc); }
        public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject) { return IsWin32 ? SelectObject32(hDC, hObject) : IntPtr.Zero; }
        public static bool DeleteObject(IntPtr hObject) { return IsWin32 && DeleteObject32(hObject); }

        /// <summary>
        /// Clears unmanaged memory; written out in managed code where kernel32 is absent.
        /// </summary>
        public static void ZeroMemory(IntPtr dest, IntPtr size)
        {
            if (IsWin32)
            {
                ZeroMemory32(dest, size);
                return;
            }
            // This clears size bytes one at a time from dest: a size of 16 writes offsets 0
            // through 15.
            long length = (long)size;
            for (long i = 0; i < length; i++)
                Marshal.WriteByte(dest, (int)i, 0);
        }

        /// <summary>
        /// Where shell32 is absent no folder is found (E_FAIL) and no dialog shows, so the browse ends as cancelled.
        /// </summary>
        public static int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, ref IntPtr ppidl)
        {
            // Off Windows ppidl is left exactly as the caller passed it.
            return IsWin32 ? SHGetSpecialFolderLocation32(hwndOwner, nFolder, ref ppidl) : unchecked((int)0x80004005);
        }

        /// <summary>
        /// A zero PIDL is the same result the dialog gives when the user cancels.
        /// </summary>
        public static IntPtr SHBrowseForFolder(BROWSEINFO lpbi) { return IsWin32 ? SHBrowseForFolder32(lpbi) : IntPtr.Zero; }
        public static bool SHGetPathFromIDList(IntPtr pidl, IntPtr pszPath) { return IsWin32 && SHGetPathFromIDList32(pidl, pszPath); }

        /// <summary>
        /// Off Windows this returns 0, which reads the same as a successful S_OK.
        /// </summary>
        public static int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList)
        {
            return IsWin32 ? SetWindowTheme32(hWnd, pszSubAppName, pszSubIdList) : 0;
        }
        #endregion
    }

    /// <summary>
    /// Window message numbers used outside the message-specific NativeMethods members.
    /// </summary>
    internal static class NativeWindowMessages
    {
        public const int WM_SETREDRAW = 0x000B;
        public const int WM_ERASEBKGND = 0x0014;
    }

    /// <summary>
    /// Splits a message parameter into its low and high 16-bit words (for example mouse x and y).
    /// </summary>
    internal static class IntPtrExtensions
    {
        /// <summary>
        /// These are extension forms of the NativeMethods helpers, for example m.LParam.LOWORD().
        /// </summary>
        public static int LOWORD(this IntPtr value)
        {
            return NativeMethods.LOWORD(value);
        }

        public static int HIWORD(this IntPtr value)
        {
            return NativeMethods.HIWORD(value);
        }
    }
}
