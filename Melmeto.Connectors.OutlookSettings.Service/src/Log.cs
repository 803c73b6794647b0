/*
 * Routes errors, messages and warnings to one shared application event log, created once under the
 * resource event source name; each method forwards straight to that instance.
 */
using Melmeto.Common;
using Melmeto.Connectors.OutlookSettings.Service.Resources;
using System;

namespace Melmeto.Connectors.OutlookSettings
{
    static class Log
    {
        static ApplicationEventLog s_AppLog = new ApplicationEventLog(Strings.eventSourceName);

        public static void LogError(Exception ex)
        {
            // Passes an empty message so the exception is logged on its own.
            LogError(ex, string.Empty);
        }

        public static void LogError(Exception ex, string message)
        {
            s_AppLog.LogError(ex, message);
        }

        public static void LogMessage(string message)
        {
            s_AppLog.LogMessage(message);
        }

        public static void LogWarning(string message)
        {
            s_AppLog.LogWarning(message);
        }
    }
}
