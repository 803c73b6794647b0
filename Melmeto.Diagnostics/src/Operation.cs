using System;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;

namespace Melmeto.Diagnostics
{
    public partial class Operation : IDisposable
    {
        /// <summary>
        /// Changing an XmlEnum name changes the XML this type writes and reads.
        /// </summary>
        public enum State
        {
            [XmlEnum(Name = "s")]
            Started,
            [XmlEnum(Name = "e")]
            Error,
            [XmlEnum(Name = "w")]
            Warning,
            [XmlEnum(Name = "c")]
            Complete,
        }

        public delegate void CompleteHandler(object sender, OperationCompleteArgs args);
        public delegate void InformationHandler(object sender, OperationInformationEventArgs args);

        /// <summary>
        /// These are defaults for the static Write methods when no event code is passed. Instance
        /// entries use EventID instead.
        /// </summary>
        private const int eventIdentifierError = 2702;
        private const int eventIdentifierInformation = 2700;
        private const int eventIdentifierWarning = 2701;

        /// <summary>
        /// Guards m_state and _baseDetail. The Complete event is raised outside this lock.
        /// </summary>
        private readonly object _syncObject = new object();
        // member variables
        private OperationDetail _baseDetail;
        // maintain the state of this Operation
        private State m_state;
        /// <summary>
        /// Static, so one setting applies to every operation on every thread.
        /// </summary>
        private static string s_defaultSource;

        public Operation()
        {
            // The root detail starts as Information with the creation time. Caption and Created
            // read and write it.
            _baseDetail = new OperationDetail(this);
        }

        public Operation(string caption) : this()
        {
            ExDebug.Print("operation", () => "INFO: " + caption);
            Caption = caption;
        }

        /// <summary>
        /// Occurs when operation is complete.
        /// </summary>
        public event CompleteHandler Complete;
        public event InformationHandler Information;

        /// <summary>
        /// Specifies a special source to write the log entry to
        /// </summary>
        public string LocalSource { get; set; }

        /// <summary>
        /// Allows the user to override the default
        /// </summary>
        public static string Source
        {
            // A null value restores the "Application" default.
            get { return s_defaultSource ?? "Application"; }
            set { s_defaultSource = value; }
        }

        [XmlIgnore]
        public Int16 Category { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is complete.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is complete; otherwise, <c>false</c>.
        /// </value>
        public bool IsComplete
        {
            get
            {
                lock (_syncObject)
                {
                    return !(m_state == State.Started);
                }
            }
        }

        /// <summary>
        /// Gets and sets the root detail of this operation
        /// </summary>
        /// <value></value>
        [XmlElement(ElementName = "d")]
        public OperationDetail Detail
        {
            get
            {
                lock (_syncObject)
                {
                    return _baseDetail;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    _baseDetail = value;
                }
            }
        }

        [XmlIgnore]
        public Int32 EventID { get; set; }

        /// <summary>
        /// Records a single atomic operation with a caption and an event number
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="eventId"></param>
        public static void RecordAtomicOperation(string caption, int eventId)
        {
            try
            {
                // Disposing right after SetComplete writes nothing more, because the operation is
                // already complete.
                using (var op = new Operation(caption))
                {
                    op.EventID = eventId;
                    op.SetComplete();
                }
            }
            catch (Exception ex)
            {
                // Failures are swallowed; they show only as trace output when the "operation" area
                // is enabled.
                ExDebug.Print("operation",
                    () => "record atomic operation failed " + ex);
                ExDebug.Print("operation",
                    () => caption + " " + eventId);
            }
        }

        /// <summary>
        /// logs an error message to the event log
        /// </summary>
        public static void WriteError(string message, int? eventCode = null)
        {
            try
            {
                ExDebug.Print("error",
                    () => string.Format("ERROR: {0} : {1}", Source, message));
                // An explicit eventCode of 0 is kept; only null selects the default.
                EventLogger.WriteEntry(Source, message, EventLogEntryType.Error, eventCode ?? Operation.eventIdentifierError,
                    "Melmeto");
            }
            catch (Exception ex)
            {
                ExDebug.Print("operation",
                    () => "write error failed" + ex);
                ExDebug.Print("operation",
                    () => message);
            }
        }

        /// <summary>
        /// logs an error message to the event log
        /// </summary>
        public static void WriteException(string message, Exception ex)
        {
            try
            {
                // With message "Save failed", the entry reads "Save failed", then two line breaks,
                // then ex.ToString().
                WriteError(string.Format("{0}{1}{1}{2}", message, Environment.NewLine, ex));
            }
            catch (Exception inner)
            {
                ExDebug.Print("operation",
                    () => "write exception failed" + inner);
                ExDebug.Print("operation",
                    () => ex.ToString());
            }
        }

        /// <summary>
        /// Logs an information message to the eventlog
        /// </summary>
        public static void WriteInfo(string message)
        {
            try
            {
                ExDebug.Print("operation",
                    () => string.Format("INFO: {0} : {1}", Source, message));
                EventLogger.WriteEntry(Source, message, EventLogEntryType.Information, eventIdentifierInformation,
                    "Melmeto");
            }
            catch (Exception ex)
            {
                ExDebug.Print("operation",
                    () => "write info failed" + ex);
                ExDebug.Print("operation",
                    () => message);
            }
        }

        /// <summary>
        /// logs a warning message to the event log
        /// </summary>
        public static void WriteWarning(string message, int? eventCode = null)
        {
            try
            {
                ExDebug.Print("operation",
                    () => string.Format("WARNING: {0} : {1}", Source, message));
                EventLogger.WriteEntry(Source, message, EventLogEntryType.Warning, eventCode ?? eventIdentifierWarning,
                    "Melmeto");
            }
            catch (Exception ex)
            {
                ExDebug.Print("operation",
                    () => "write warning failed" + ex);
                ExDebug.Print("operation",
                    () => message);
            }
        }

        /// <summary>
        /// Completes the operation.
        /// </summary>
        public void Dispose()
        {
            // A using block therefore logs the operation once when it ends.
            SetComplete();
        }

        /// <summary>
        /// Appends a new error message and causes any additional messages to be
        /// placed inside this error
        /// </summary>
        /// <param name="exceptionMessage">The exception message.</param>
        /// <param name="exceptionToString">The exception to string.</param>
        /// <returns></returns>
        public OperationDetail Error(string exceptionMessage, string exceptionToString)
        {
            ExDebug.Print("error",
                () => exceptionMessage + " - " + exceptionToString);
            // Marks the root Error, then completes: the operation is written at once with Error
            // state and entry type. On an already complete operation the detail is added, but
            // nothing is written.
            var d = Detail.Error(exceptionMessage, exceptionToString);
            SetComplete();
            return d;
        }

        /// <summary>
        /// Appends a new exception message and causes any additional messages to be placed
        /// inside this exception
        /// </summary>
        /// <returns></returns>
        public OperationDetail Exception(Exception ex)
        {
            ExDebug.Print("error",
                () => ex.ToString());
            // ex must be non-null, because its message is read when the detail is added.
            var d = Detail.Except(ex);
            SetComplete();
            return d;
        }

        /// <summary>
        /// Called for every new detail at any depth, passing the root detail rather than the new
        /// one.
        /// </summary>
        public void FireInformation()
        {
            if (Information != null)
                Information(this, new OperationInformationEventArgs(Detail));
        }

        /// <summary>
        /// Logs an informational entry in the operation
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public OperationDetail Info(string message)
        {
            ExDebug.Print("operation", () => "INFO: " + message);
            // Leaves the state and the detail types unchanged.
            return Detail.Info(message);
        }

        /// <summary>
        /// Allows an operation to set its state as complete
        /// </summary>
        public void SetComplete()
        {
            // Once complete, later calls write nothing.
            if (IsComplete) return; // no need to write it more than once
            // Reading CurrentState here folds in the detail types: a started operation holding a
            // warning completes as Warning, otherwise as Complete.
            CurrentState = CurrentState == State.Started ? State.Complete : CurrentState;
            WriteLog();
        }

        /// <summary>
        /// Format a string for output, creating an
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var op = new StringBuilder();
            op.Append(Caption);
            op.Append(Environment.NewLine);
            op.Append("Started: ");
            op.Append(Created);
            op.Append(Environment.NewLine);
            op.Append("Status: ");
            // Uses the stored state, so a still-running operation with a warning prints Started.
            op.Append(m_state.ToString());
            op.Append(Environment.NewLine);

            // Details follow at one tab per nesting level, each as "HH:mm:ss.fff: Type: message".
            Detail.ToString(op, string.Empty);

            return op.ToString();
        }

        /// <summary>
        /// Appends a new warning message and causes any additional messages to be
        /// placed inside this warning
        /// </summary>
        /// <returns></returns>
        public OperationDetail Warning(string message)
        {
            ExDebug.Print("warning",
                () => message);
            var d = Detail.Warning(message);
            // Does not complete the operation. Reassigning the same state re-raises Complete if
            // the operation has already finished; while it is started, nothing fires.
            CurrentState = m_state;
            return d;
        }

        /// <summary>
        /// Writes the log.
        /// </summary>
        private void WriteLog()
        {
            try
            {
                var l = EventLogEntryType.Information;
                switch (Detail.Type)
                {
                    case OperationDetail.DetailType.Error:
                        l = EventLogEntryType.Error;
                        break;
                    case OperationDetail.DetailType.Warning:
                        l = EventLogEntryType.Warning;
                        break;
                    case OperationDetail.DetailType.Information:
                        l = EventLogEntryType.Information;
                        break;
                }

                // EventID is zero unless set, unlike the static writers' defaults. A non-empty
                // LocalSource overrides Source for this entry only.
                EventLogger.WriteEntry(string.IsNullOrEmpty(LocalSource) ? Source : LocalSource, ToString(), l, EventID, "Melmeto");
            }
            catch (Exception ex)
            {
                ExDebug.Print("operation", () => "failed to write operation to event log: " + ex);
            }
        }
    }
}
