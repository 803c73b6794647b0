/*
 * Allows only one running instance by holding a named mutex. A second launch shows an "already
 * running" message, brings another same-named process's main window to the front (restoring it if
 * minimized) and exits. The first launch sets up visual styles and runs the Console form while it
 * still holds the mutex.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Melmeto.IdentityManager.AgentConsole.Properties;

namespace Melmeto.IdentityManager.AgentConsole
{
    internal static class Program
    {
        /// <summary>
        /// ShowWindow command that restores a minimized window to its previous size.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Its string form is the mutex name, so every copy of this program contends for the same
        /// system-wide mutex.
        /// </summary>
        private static Guid _mutexGuid = new Guid("{DC8C573D-2232-4E51-A53C-1F5544D99643}");

        private static void GiveFocusToExistingInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processesWithSameName = Process.GetProcessesByName(currentProcess.ProcessName);

            // A count of one means only this process matched, so there is no other window to
            // focus.
            if (processesWithSameName.Length > 1)
            {
                foreach (IntPtr handle in processesWithSameName
                    .Where(processWithSameName => processWithSameName.Id != currentProcess.Id)
                    .Select(processWithSameName => processWithSameName.MainWindowHandle))
                {
                    if (User32Imports.IsIconic(handle))
                    {
                        User32Imports.ShowWindowAsync(handle, SW_RESTORE);
                    }
                    User32Imports.SetForegroundWindow(handle);
                    // Only the first other process found is focused; any further matches are
                    // ignored.
                    return;
                }
            }
        }

        [STAThread]
        private static void Main()
        {
            bool applicationNotRunning;
            // The using block keeps the mutex owned until Application.Run returns. The out flag is
            // true only when this call created the mutex, which means no other instance holds it.
            using (new Mutex(true, _mutexGuid.ToString(), out applicationNotRunning))
            {
                if (!applicationNotRunning)
                {
                    MessageBox.Show(Resources.AlreadyRunning, Resources.FullProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    GiveFocusToExistingInstance();
                    return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Launch application
                Application.Run(new Console());
            }
        }
    }
}
