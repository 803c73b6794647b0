/*
 * Reports whether the session has limited display conditions: a terminal server session, a
 * remote-controlled session, a remote session or a slow machine. The first read computes the
 * answer and caches it in a nullable static, so later session changes are not seen for the rest of
 * the process.
 */
using System.Windows.Forms;
using Melmeto.Common.Win32;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// Collection UI specFic information. 
    /// Note: this class is mainly used to work around issues in managed wrapper functions not working.
    /// </summary>
    public static class UIInformation
    {
        #region Fields

        private static bool? isLimitedDisplayCapabilities = null;

        #endregion


        /// <summary>
        /// Gets the current display state meeting the minimum display settings.
        /// </summary>
        public static bool IsLimitedDisplayCapabilities
        {
            get
            {
                // Null only before the first read; after that the cached value is returned
                // directly.
                if (!isLimitedDisplayCapabilities.HasValue)
                {
                    // first try the simple Managed function call
                    bool isLimited = SystemInformation.TerminalServerSession;

                    // if not a terminal server session, check for remote control.
                    if (!isLimited)
                    {
                        // GetSystemMetrics returns nonzero when the queried condition holds. Each
                        // later check runs only while all earlier ones were false, so the first
                        // true result decides.
                        isLimited = NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_REMOTECONTROL) != 0;
                    }

                    if (!isLimited)
                    {
                        // check remote session
                        isLimited = NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_REMOTESESSION) != 0;
                    }

                    if (!isLimited)
                    {
                        isLimited = NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_SLOWMACHINE) != 0;
                    }

                    // Caches the result, whether true or false, so the checks run only once.
                    isLimitedDisplayCapabilities = isLimited;
                }

                return isLimitedDisplayCapabilities.Value;
            }
        }
    }
}
