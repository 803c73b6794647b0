/*
 * Wraps the Windows shell SHBrowseForFolder dialog so a caller can pick a folder and read back its
 * file system path and display name. Callers set Title, Flags and Root, then call ShowDialog.
 * ShowDialog fills a BROWSEINFO, turns Root into a shell item id list, allocates unmanaged
 * buffers, shows the dialog and copies the results into DirectoryPath and DisplayName. Those two
 * fields are assigned only after the dialog returns a selection, so a cancelled call leaves the
 * values from an earlier call in place. A finally block releases the unmanaged memory whatever the
 * outcome.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using Melmeto.Common.Win32;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// Represents a common folder dialog.
    /// </summary>
    public class FolderBrowseDialog
    {
        #region Fields
        /// <summary>
        /// Represents the selected directory path.
        /// </summary>
        private string m_DirectoryPath;

        /// <summary>
        /// Title of the dialog box.
        /// </summary>
        private string m_Title;

        /// <summary>
        /// Represents the display name of the selected directory.
        /// </summary>
        private string m_DisplayName;

        /// <summary>
        /// Flags to control the appearance of the dialog.
        /// </summary>
        private NativeMethods.BrowseInfos m_Flags;

        /// <summary>
        /// Root folder of the browse dialog box.
        /// </summary>
        private RootFolder m_RootFolder;

        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public FolderBrowseDialog()
        {
            // Zero passes no BrowseInfos options to the shell. An empty title makes ShowDialog
            // keep its own "Select Folder" caption, and Root starts at DESKTOP because the enum's
            // zero member is DESKTOP.
            m_Flags = 0;
            m_Title = String.Empty;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the folder that was selected by the user.
        /// </summary>
        public string DirectoryPath
        {
            // Null until a ShowDialog call has returned OK. A later call that ends in Cancel does
            // not clear it.
            get
            {
                return m_DirectoryPath;
            }
        }

        /// <summary>
        /// Gets the display name of the folder.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        /// <summary>
        /// Gets or sets the description to display above the tree view control in the dlg box.
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                // A null or empty value is not an error: ShowDialog then keeps the default "Select
                // Folder" caption.
                m_Title = value;
            }
        }

        /// <summary>
        /// Gets or sets the flags that specify the options for the browse dialog
        /// </summary>
        // Internal as its type is: this assembly's NativeMethods stays internal beside 023's public one of the same name.
        internal NativeMethods.BrowseInfos Flags
        {
            get
            {
                return m_Flags;
            }
            set
            {
                // Cast to int and passed unchanged as the ulFlags of the BROWSEINFO.
                m_Flags = value;
            }
        }

        /// <summary>
        /// Gets or sets the root folder where the browsing starts from.
        /// </summary>
        public RootFolder Root
        {
            get
            {
                return m_RootFolder;
            }
            set
            {
                // Takes effect only when ShowDialog receives a non-null parent, because resolving
                // the folder needs that window's handle.
                m_RootFolder = value;
            }
        }

        /// <summary>
        /// Shows the dialog with a parent, the HWND will be retrieved, wraps HWND around IWin32Window
        /// </summary>
        /// <param name="parent">IWin32 Window</param>
        /// <returns></returns>
        public DialogResult ShowDialog(IWin32Window parent)
        {
            NativeMethods.BROWSEINFO bi = new NativeMethods.BROWSEINFO();
            IntPtr buffer = IntPtr.Zero;
            IntPtr pidlRoot = IntPtr.Zero;
            IntPtr pidlReturned = IntPtr.Zero;

            bi.pszDisplayName = IntPtr.Zero;
            bi.lpfn = new NativeMethods.BrowseCallbackProc(BrowseCallbackProc);
            bi.lParam = IntPtr.Zero;
            // A caption is always set; the check on m_Title below replaces it only when a
            // non-empty Title was given.
            bi.lpszTitle = "Select Folder";

            try
            {
                // The Root value, cast to int, is the folder id. If parent is null or the lookup
                // returns nonzero, pidlRoot stays zero in bi and browsing is not limited to a
                // subtree.
                if (parent != null && NativeMethods.SHGetSpecialFolderLocation(parent.Handle, (int)Root, ref pidlRoot) == 0)
                {
                    bi.pidlRoot = pidlRoot;
                }

                if (!String.IsNullOrEmpty(m_Title))
                {
                    bi.lpszTitle = m_Title;
                }

                // Set the how flags...
                bi.ulFlags = (int)m_Flags;

                // We require a buffer to put the Display name in...
                bi.pszDisplayName = Marshal.AllocHGlobal(260 * sizeof(char));

                // Show the dialog...
                pidlReturned = NativeMethods.SHBrowseForFolder(bi);

                // No match found?
                if (pidlReturned == IntPtr.Zero)
                {
                    // The shell returns no id list when the user closes the dialog without
                    // choosing. The finally block still runs and frees the display-name buffer.
                    return DialogResult.Cancel;
                }

                // Get the path and assign it to the m_DirectoryPath member...
                buffer = Marshal.AllocHGlobal(260 * sizeof(char));
                Marshal.WriteInt16(buffer, (short)0);
                // Writes the folder's file system path into the MAX_PATH-character buffer, which
                // PtrToStringAuto then reads up to its terminator. A folder with no file system
                // path leaves the buffer empty.
                NativeMethods.SHGetPathFromIDList(pidlReturned, buffer);
                m_DirectoryPath = Marshal.PtrToStringAuto(buffer);
                // The shell wrote the chosen item's display name into this buffer while the dialog
                // was open.
                m_DisplayName = Marshal.PtrToStringAuto(bi.pszDisplayName);
            }
            catch
            {
                // Any exception from the allocations or the shell calls is reported as Abort
                // rather than rethrown.
                return DialogResult.Abort;
            }
            finally
            {
                // Each zero check skips a block that was never allocated because an earlier return
                // or exception cut the try short.
                if (pidlReturned != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pidlReturned);
                }

                if (pidlRoot != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pidlRoot);
                }

                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }

                // bi is created before the try, so this check always passes.
                if (bi != null)
                {
                    Marshal.FreeHGlobal(bi.pszDisplayName);
                }
            }

            // Reached only when the try finished without returning, after both properties were
            // set.
            return DialogResult.OK;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The BrowseCallbackProc method is used by the Explorer multiple times to manage user interaction with the Browse for Folder dialog box.
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="msg">Message</param>
        /// <param name="lParam">Parameter for the Message</param>
        /// <param name="lpData">Parameter for the Message</param>
        /// <returns></returns>
        private int BrowseCallbackProc(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData)
        {
            return 0;
        }
        #endregion

        #region Enumerator

        /// <summary>
        /// Defines root folders in the shell's namespace
        /// </summary>
        public enum RootFolder
        {
            /// <summary>
            /// Namespace root or desktop
            /// </summary>
            DESKTOP = 0,
            /// <summary>
            /// Each value is passed, cast to int, as the folder id to SHGetSpecialFolderLocation.
            /// </summary>
            PROGRAMS = 2,
            CONTROLS = 3,
            PRINTERS = 4,
            DOCUMENTS = 5,
            FAVORITES = 6,
            STARTUP = 7,
            RECENT = 8,
            SENDTO = 9,
            BITBUCKET = 10,
            STARTMENU = 11,
            /// <summary>
            /// Logical "Desktop" folder that is aggregate of user's and all users' desktop directories
            /// </summary>
            DESKTOPFOLDER = 16,
            /// <summary>
            /// My Computer
            /// </summary>
            DRIVES = 17,
            /// <summary>
            /// Network Neighborhood root
            /// </summary>
            NETWORK = 18,
            /// <summary>
            /// File system directory that contain the directories in the network neighborhood root folder
            /// </summary>
            NETHOOD = 19,
            FONTS = 20,
            SHELLNEW = 21
        }
        #endregion
    }
}
