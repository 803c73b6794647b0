/*
 * Writes entries to the Windows event log through EventLog and, in DEBUG builds only, makes sure
 * an event source is bound to the wanted log. Callers should run RegisterEventSource before
 * WriteEntry, because an entry goes to whichever log its source is registered under. If WriteEntry
 * cannot write through the given source, it writes a report to the Application source instead.
 */
namespace Melmeto.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Security.Principal;

    public static class EventLogger
    {
        public const string DefaultEventLogName = "Melmeto";

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeregisterEventSource(IntPtr handle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ReportEvent(
            IntPtr hHandle,
            ushort wType,
            ushort wCategory,
            uint dwEventID,
            IntPtr uSid,
            ushort wStrings,
            uint dwDataSize,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeConst = 1)] string[] lpStrings,
            byte bData);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(
            IntPtr handle,
            TOKEN_INFORMATION_CLASS token,
            IntPtr uSid,
            uint size,
            out uint tokenSize);

        /// <summary>
        /// Values follow the Win32 TOKEN_INFORMATION_CLASS numbering, which starts at 1, so they
        /// must stay in this order.
        /// </summary>
        private enum TOKEN_INFORMATION_CLASS
        {
            TokenUser = 1,

            TokenGroups = 2,

            TokenPrivileges = 3,

            TokenOwner = 4,

            TokenPrimaryGroup = 5,

            TokenDefaultDacl = 6,

            TokenSource = 7,

            TokenType = 8,

            TokenImpersonationLevel = 9,

            TokenStatistics = 10,

            TokenRestrictedSids = 11,

            TokenSessionId = 12,

            TokenGroupsAndPrivileges = 13,

            TokenSessionReference = 14,

            TokenSandBoxInert = 15,

            TokenAuditPolicy = 16,

            TokenOrigin = 17
        }

        private struct SID_AND_ATTRIBUTES
        {
            public int Attributes;

            public IntPtr Sid;
        }

        private struct TOKEN_USER
        {
            public SID_AND_ATTRIBUTES User;
        }

        /// <summary>
        /// Calls are compiled out of callers built without DEBUG, so release builds never create or
        /// move sources.
        /// </summary>
        [Conditional("DEBUG")]
        public static void RegisterEventSource(string eventSource, string eventLogName = EventLogger.DefaultEventLogName)
        {
            try
            {
                if (!EventLog.SourceExists(eventSource))
                {
                    EventLog.CreateEventSource(eventSource, eventLogName);
                }
                else
                {
                    // "." means the local machine.
                    string actualLogName = EventLog.LogNameFromSourceName(eventSource, ".");
                    if (actualLogName != eventLogName)
                    {
                        // A source belongs to one log only, so it must be deleted before it can be
                        // created under eventLogName.
                        EventLog.DeleteEventSource(eventSource);
                        EventLog.CreateEventSource(eventSource, eventLogName);
                        ExDebug.Print("logger", () => string.Format("Moved event source [{0}] from log [{1}] to [{2}]", eventSource, actualLogName, eventLogName));
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                //Must have UAC privileges
            }
        }

        /// <summary>
        /// eventLogName does not pick the target log; the entry goes to the log the source is
        /// registered under, and eventLogName only appears in the fallback text.
        /// </summary>
        internal static void WriteEntry(string source, string message, EventLogEntryType type, int eventId = 0, string eventLogName = DefaultEventLogName)
        {
            try
            {
                EventLog.WriteEntry(source, message, type, eventId);
            }
            catch (Exception ex)
            {
                // {3} is used twice to leave a blank line before the exception text; if this write
                // also throws, the exception is not caught.
                EventLog.WriteEntry("Application", string.Format("Error writing event {0}:{1} to log {2}{3}{3}{4}", source, message, eventLogName, Environment.NewLine, ex));
            }
        }
    }
}
