/*
 * Sends errors, warnings and messages to the application event log under the service's event
 * source name, through one shared static ApplicationEventLog. The single-argument LogError passes
 * an empty message.
 */
using System;
using Melmeto.Connectors.MailRules.ExchangeUpdateService.Resources;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
    static class Log
    {

        #region Members

        static Common.ApplicationEventLog s_AppLog = new Common.ApplicationEventLog(Strings.eventSourceName);

        #endregion

        #region Methods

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

        #endregion
    }
}
