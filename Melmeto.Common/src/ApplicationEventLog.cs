/*
 * Every Log method passes its text and a severity to Write. The first Write checks for the source
 * and creates it under the Application log before any entry goes out.
 */
using System;
using System.Diagnostics;

namespace Melmeto.Common
{
	/// <summary>
	/// Writes entries to the Application event log under the given source, which is registered on
	/// first use when it is missing.
	/// </summary>
	public class ApplicationEventLog
	{
		private const string LogName = "Application";
		private readonly string m_Source;
		/// <summary>
		/// Set only after the check succeeds, so later writes skip it and a check that throws is
		/// tried again on the next write.
		/// </summary>
		private bool m_SourceChecked;

		public ApplicationEventLog(string source)
		{
			m_Source = source;
		}

		public string Source
		{
			get { return m_Source; }
		}

		public void LogError(Exception exception, string message)
		{
			// With an empty message the entry is the exception text alone; otherwise it is the
			// message, a blank line, then the exception.
			Write(string.IsNullOrEmpty(message) ? exception.ToString() : message + Environment.NewLine + Environment.NewLine + exception, EventLogEntryType.Error);
		}

		public void LogError(string message)
		{
			Write(message, EventLogEntryType.Error);
		}

		public void LogWarning(string message)
		{
			Write(message, EventLogEntryType.Warning);
		}

		public void LogMessage(string message)
		{
			Write(message, EventLogEntryType.Information);
		}

		private void Write(string message, EventLogEntryType type)
		{
			if (!m_SourceChecked)
			{
				if (!EventLog.SourceExists(m_Source))
					EventLog.CreateEventSource(m_Source, LogName);
				m_SourceChecked = true;
			}
			EventLog.WriteEntry(m_Source, message, type);
		}
	}
}
