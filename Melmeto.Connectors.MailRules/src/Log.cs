/*
 * Writes errors, warnings and messages to one application event log shared by all callers. The log
 * is created lazily on first use under a lock and named from the product declaration, or from a
 * fixed platform name if reading the declaration throws. Each public method tries that log first;
 * if writing throws, it writes a combined error entry, including the logging exception's text,
 * directly to the Windows Application event log instead.
 */
using System;

namespace Melmeto.Connectors.MailRules
{
    public static class Log
    {
        #region Private Properties

        /// <summary>
        /// Guards the one-time creation of s_AppLog so that concurrent first calls build a single
        /// instance.
        /// </summary>
        private static readonly Object s_AppLogLock = new Object();

        private static Common.ApplicationEventLog s_AppLog;

        #endregion

        #region Private Properties

        /// <summary>
        /// Once created, the same instance is returned on every later call and never replaced,
        /// including when it carries the fallback name.
        /// </summary>
        private static Common.ApplicationEventLog EventLog
        {
            get
            {
                lock (s_AppLogLock)
                {
                    if (s_AppLog == null)
                        try
                        {
                            PolicyProcessingEngine.MelmetoDeclaration melmetoDeclaration =
                                PolicyProcessingEngine.MelmetoDeclaration.Create();

                            s_AppLog =
                                new Common.ApplicationEventLog(melmetoDeclaration.
                                    ProductAdaptorDeclaration.ProductAdaptor.FullProductName);
                        }
                        catch (Exception)
                        {
                            s_AppLog =
                                new Common.ApplicationEventLog("Melmeto Mail Rules Platform");
                        }

                    return s_AppLog;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Last-resort path that writes an Error entry straight to the Application log, bypassing
        /// ApplicationEventLog.
        /// </summary>
        private static void FallbackLogError(String message)
        {
            System.Diagnostics.EventLog.WriteEntry
                ("Application", message, System.Diagnostics.EventLogEntryType.Error);
        }

        #endregion 

        #region Overloads

        public static void LogError(Exception ex)
        {
            // Logs the exception with an empty message text.
            LogError(ex, String.Empty);
        }

        public static void LogError(Exception ex, String message)
        {
            try
            {
                EventLog.LogError(ex, message);
            }
            catch (Exception lex)
            {
                // The fallback entry keeps the caller's message, the original exception's message
                // and the logging exception's message.
                FallbackLogError
                    (String.Format("Message: {0}\n\nOriginal Exception: {1}\n\nLog Exception: {2}", message, ex.Message, lex.Message));
            }
        }

        public static void LogMessage(String message)
        {
            try
            {
                EventLog.LogMessage(message);
            }
            catch (Exception lex)
            {
                FallbackLogError(
                    String.Format("Message: {0}\n\nLog Exception: {1}", message, lex.Message));
            }
        }

        public static void LogWarning(String message)
        {
            try
            {
                EventLog.LogWarning(message);
            }
            catch (Exception lex)
            {
                FallbackLogError(
                    String.Format("Message: {0}\n\nLog Exception: {1}", message, lex.Message));
            }
        }

        #endregion
    }
}
