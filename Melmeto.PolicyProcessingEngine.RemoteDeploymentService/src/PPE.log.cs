/*
 * Static wrapper that forwards errors, messages and warnings to one application event log created
 * with the event source name from the resources; the message-less error overload passes an empty
 * message.
 */
using System;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
    static class Log
    {
        #region fields

        private static ApplicationEventLog s_AppLog = new ApplicationEventLog(Resources.Strings.eventSourceName);

        #endregion fields

        #region public

        public static void LogError(Exception ex)
        {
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

        #endregion public
    }
}
