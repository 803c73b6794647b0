/*
 * Writes log messages to the Windows event log under one source, optionally echoing them to the
 * console and keeping copies in memory. Each Write method formats the message and passes it to
 * LogEvent for the console and retained copies. It then writes the event log entry. Trace goes
 * only to System.Diagnostics trace listeners. Log supplies a shared instance created on first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Melmeto.Data.Configuration
{
    public sealed class EventController
	{
		private static EventController _logger;

		[ReSharper.PublicAPI]
		public EventController(string source)
		{
			Source = source;
			LogName = "Melmeto";

			// Creating an event source needs administrative rights. Once the source exists, its
			// entries go to the log it was registered under, so changing LogName later does not
			// move them.
			if (!EventLog.SourceExists(Source))
				EventLog.CreateEventSource(source, LogName);
		}

		[ReSharper.PublicAPI]
		public static EventController Log => _logger ?? (_logger = new EventController("Melmeto Aggregation Service"));

	    [ReSharper.PublicAPI]
		public string LogName { get; set; }

		[ReSharper.PublicAPI]
		public bool RetainEvents { get; set; }

		[ReSharper.PublicAPI]
		public List<EventEntry> RetainedEvents { get; set; }

		[ReSharper.PublicAPI]
		public string Source { get; set; }

		[ReSharper.PublicAPI]
		public bool WriteToConsole { get; set; }

		[ReSharper.PublicAPI]
		public void Trace(string text, params object[] args)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(text, args), Source);
		}
		[ReSharper.PublicAPI]
		public void Write(EventLogEntryType type, string message, params object[] args)
		{
			// The message is a composite format string, so literal braces must be doubled, e.g.
			// "{{x}}", or string.Format throws.
			var text = string.Format(message, args);
			LogEvent(Source, text, type);
			EventLog.WriteEntry(Source, text, type);
		}
		[ReSharper.PublicAPI]
		public void WriteException(Exception exp, string message, params object[] args)
		{
			var text = ExpandException(exp, message, args);
			LogEvent(Source, text, EventLogEntryType.Error);
			EventLog.WriteEntry(Source, text, EventLogEntryType.Error);
		}

		[ReSharper.PublicAPI]
		public void WriteExceptionAsWarning(Exception exp, string message, params object[] args)
		{
			var text = ExpandException(exp, message, args);
			LogEvent(Source, text, EventLogEntryType.Warning);
			EventLog.WriteEntry(Source, text, EventLogEntryType.Warning);
		}

		private static string ExpandException(Exception exp, string message, params object[] args)
		{
			// The formatted message is followed by exp.ToString(), which includes the exception
			// type, message and stack trace.
			var builder = new StringBuilder();

			builder.AppendLine(string.Format(message, args));
			builder.AppendLine(exp.ToString());
			return builder.ToString();
		}

		private void LogEvent(string source, string message, EventLogEntryType eventLogEntryType)
		{
			if (WriteToConsole)
			{
				Console.WriteLine("{0}: {1}", eventLogEntryType, message);
			}

			if (RetainEvents)
			{
				// The list is created on the first retained event, so it stays null until
				// RetainEvents is true and something is logged.
				if (RetainedEvents == null)
					RetainedEvents = new List<EventEntry>();

				RetainedEvents.Add(new EventEntry
				{
					EventType = eventLogEntryType,
					Message = message,
					Source = source
				});
			}
		}

        [ReSharper.PublicAPI]
        public struct EventEntry
		{
			[ReSharper.PublicAPI]
			public EventLogEntryType EventType { get; set; }

			[ReSharper.PublicAPI]
			public string Message { get; set; }

			[ReSharper.PublicAPI]
			public string Source { get; set; }
		}
	}
}
