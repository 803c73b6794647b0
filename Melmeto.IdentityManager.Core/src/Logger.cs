/*
 * Routes debug, error, warning and information messages either to the event log or to the
 * Melmeto.Diagnostics extension methods. Debug text is stamped with local time and passed to
 * ExDebug.Print as a delegate. The event-log methods first call IsSourceApplication, which
 * compares Operation.Source with "Application" ignoring case. When it matches, the text goes
 * through Operation or EventLog with event ID 0. Otherwise the string or exception is handed to
 * Error, Warn or Log. Each such check also writes two debug messages of its own.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Melmeto.Diagnostics;


namespace Melmeto.IdentityManager.Core
{
    public static class Logger
    {
        public const string LogAreaCore = "IdentityManager.Core";

        private const int ApplicationDefaultEventID = 0;

        /// <summary>
        /// This formats with the current culture, so a format string whose placeholders exceed args
        /// throws FormatException before anything is printed. The builder's ToString is passed as a
        /// delegate, like the lambdas used elsewhere in this class.
        /// </summary>
        public static void DebugMessage(string area, string format, params object[] args)
        {
            var message = new StringBuilder();
            message.Append(GetFormattedTime() + " : ");
            message.AppendFormat(CultureInfo.CurrentCulture, format, args);

            ExDebug.Print(area, message.ToString);
        }

        public static void DebugMessage(string area, string message)
        {
            var builtMessage = new StringBuilder();
            builtMessage.Append(GetFormattedTime() + " : ");
            builtMessage.Append(message);

            ExDebug.Print(area, builtMessage.ToString);
        }

        /// <summary>
        /// The message is formatted once and used by both paths. Unlike the exception and
        /// information overloads, this path does not catch exceptions from the event-log write.
        /// </summary>
        public static void EventLogError(string format, params object[] args)
        {
            var message = string.Format(CultureInfo.CurrentCulture, format, args);

            if (IsSourceApplication())
            {
                ExDebug.Print("EAM Logger", () => string.Format("Error log: message - '{0}'", message));
                Operation.WriteError(message, ApplicationDefaultEventID);
            }
            else
            {
                message.Error(null);
            }
        }

        /// <summary>
        /// The event text is two newlines followed by the exception's full ToString. A failure
        /// while writing is caught and reported only through ExDebug, together with the original
        /// exception, so logging an error never throws from this branch.
        /// </summary>
        public static void EventLogError(Exception errorException)
        {
            if (IsSourceApplication())
            {
                try
                {
                    ExDebug.Print("EAM Logger",
                                  () => string.Format("Error - exception log: '{0}'", errorException));
                    Operation.WriteError(string.Join(string.Empty,
                                                     new[]
                                                     {
                                                         Environment.NewLine, Environment.NewLine,
                                                         errorException.ToString()
                                                     }), ApplicationDefaultEventID);
                }
                catch (Exception writingException)
                {
                    ExDebug.Print("EAM Logger",
                                  () =>
                                  string.Format(
                                      "Exception caught when trying to write error event for exception. Original exception: '{0}'{1} Writing exception: '{2}'",
                                      errorException, Environment.NewLine, writingException));
                }
            }
            else
            {
                errorException.Log();
            }
        }

        /// <summary>
        /// This writes directly with EventLog.WriteEntry under Operation.Source as an Information
        /// entry. Write failures go only to debug output.
        /// </summary>
        public static void EventLogInformation(string informationalText)
        {
            if (IsSourceApplication())
            {
                try
                {
                    ExDebug.Print("EAM Logger",
                                  () => string.Format("Information log: '{0}'", informationalText));
                    EventLog.WriteEntry(Operation.Source, informationalText,
                                        EventLogEntryType.Information,
                                        ApplicationDefaultEventID);
                }
                catch (Exception writingException)
                {
                    ExDebug.Print("EAM Logger",
                                  () =>
                                  string.Format(
                                      "Exception caught when trying to write informational event. Informational text: '{0}'{1} Writing exception: '{2}'",
                                      informationalText, Environment.NewLine, writingException));
                }
            }
            else
            {
                informationalText.Log();
            }
        }

        /// <summary>
        /// This mirrors the string overload of EventLogError, but writes a warning and has no debug
        /// trace of the message.
        /// </summary>
        public static void EventLogWarning(string format, params object[] args)
        {
            var message = string.Format(CultureInfo.CurrentCulture, format, args);

            if (IsSourceApplication())
            {
                Operation.WriteWarning(message, ApplicationDefaultEventID);
            }
            else
            {
                message.Warn(null);
            }
        }

        /// <summary>
        /// The result is local time, day-first, with five fractional-second digits, in the current
        /// culture.
        /// </summary>
        public static string GetFormattedTime()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:dd-MM-yyyy HH:mm:ss.fffff}", DateTime.Now);
        }

        /// <summary>
        /// This is evaluated on every event-log call rather than cached. A change to
        /// Operation.Source takes effect on the next message, and each call also emits the current
        /// source and event ID as debug text.
        /// </summary>
        private static bool IsSourceApplication()
        {
            DebugMessage(LogAreaCore, "Source is: '{0}'", Operation.Source);
            DebugMessage(LogAreaCore, "ApplicationDefaultEventID is: '{0}'", ApplicationDefaultEventID);
            return string.Equals("Application", Operation.Source, StringComparison.OrdinalIgnoreCase);
        }
    }
}
