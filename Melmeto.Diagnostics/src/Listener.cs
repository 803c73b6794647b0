using System.Threading;
using System;
using System.Collections.Generic;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Base for listeners that collect completed operations from an OperationMaster and hand them
    /// to Shout, either immediately when Latency is 0 or on a timer every Latency milliseconds.
    /// </summary>
    public abstract class Listener : IDisposable
    {
        private int _latency = 0;
        private OperationMaster _operationMaster = null;
        private Timer _timer = null;
        /// <summary>
        /// With the default of 1, only one operation is held between shouts and later completions
        /// are ignored until History is cleared.
        /// </summary>
        private int _maxHistorySize = 1;
        private Dictionary<string, string> _attributes = new Dictionary<string, string>();
        /// <summary>
        /// A state that is absent from this dictionary is treated the same as one mapped to false.
        /// </summary>
        private Dictionary<Operation.State, bool> _filter = new Dictionary<Operation.State, bool>();
        private DateTime _dtStart = DateTime.Now;
        /// <summary>
        /// If Latency is 0 then this will contain no more than one operation at any time.
        /// </summary>
        public List<Operation> _history = new List<Operation>();

        /// <summary>
        /// The base method for any listener to do whatever it's going to do.
        /// </summary>
        protected abstract void Shout();

        /// <summary>
        /// The method for any lister to do whatever it's going to do with the Reporting Operation.
        /// </summary>
        /// <param name="operation"></param>
        protected abstract void Report(ReportingOperation operation);
        /// <summary>
        /// Public constructor to create a new Listener object.
        /// </summary>
        /// <param name="operationMaster">The OperationMaster.</param>
        /// <param name="latency">The latency.</param>
        public Listener(OperationMaster operationMaster, int latency)
        {
            OperationMaster = operationMaster;
            if (OperationMaster != null)
            {
                operationMaster.OperationCompleted += new Operation.CompleteHandler(operationMaster_OperationCompleted);
            }
            Latency = latency;
        }

        private void operationMaster_OperationCompleted(object sender, OperationCompleteArgs args)
        {
            // Only completions whose final state is switched on in Filter are handled.
            if (Filter.ContainsKey(args.Operation.CurrentState) && Filter[args.Operation.CurrentState])
            {
                lock (History)
                {
                    // Once History holds MaxHistorySize operations, further completions are
                    // dropped rather than queued; ReportingOperations, which bypass History, are
                    // still reported.
                    if (History.Count < MaxHistorySize || args.Operation is ReportingOperation)
                    {
                        // ReportingOperations go straight to Report and are never stored, so the
                        // operations a listener raises about its own mail sending are not sent
                        // again in a later summary.
                        if (args.Operation is ReportingOperation)
                        {
                            Report(args.Operation as ReportingOperation);
                        }
                        else
                        {
                            History.Add(args.Operation);
                            // With no latency there is no timer, so the shout happens here while
                            // the History lock is still held.
                            if (Latency == 0)
                            {
                                DoShout();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// List of operations to be shouted.
        /// </summary>
        public List<Operation> History
        {
            get { return _history; }
        }

        /// <summary>
        /// Shout and clear the history.
        /// </summary>
        private void DoShout()
        {
            List<Operation> lstOperationHistory = History;
            lock (lstOperationHistory)
            {
                // The shout is skipped when nothing was collected, but the age is still reset so
                // HistoryAge measures from this check.
                if (History.Count >= 1)
                {
                    Shout();
                    History.Clear();
                }
                // The setter ignores the assigned value and always stores DateTime.Now.
                Start = DateTime.Now;
            }
        }

        /// <summary>
        /// The time since the first item was added to the history.
        /// </summary>
        public TimeSpan HistoryAge
        {
            get { return DateTime.Now - Start; }
        }

        /// <summary>
        /// The time at which the History Age was restarted last.
        /// </summary>
        protected DateTime Start
        {
            get { return _dtStart; }
            private set { _dtStart = DateTime.Now; }
        }

        /// <summary>
        /// Handles the cleaning up before destroying the object.
        /// </summary>
        /// <remarks>
        /// This will shout all the way history if latency is not 0, stop the attached timer and remove itself from the event registry of the OperationMaster.
        /// </remarks>
        public void Dispose()
        {
            // Sends anything still pending before the timer and the subscription are torn down.
            DoShout();
            StopTimer();
            if (OperationMaster != null)
            {
                OperationMaster.OperationCompleted -= new Operation.CompleteHandler(
                    operationMaster_OperationCompleted);
            }
            lock (History)
            {
                History.Clear();
            }
        }

        /// <summary>
        /// Latency in milliseconds.
        /// </summary>
        public int Latency
        {
            get { return _latency; }
            set
            {
                // Any running timer is disposed before the new value takes effect, so changing
                // Latency never leaves two timers firing.
                StopTimer();
                _latency = value;
                StartTimer();
            }
        }

        /// <summary>
        /// The maximum number of operations held in the History.
        /// </summary>
        public int MaxHistorySize
        {
            get { return _maxHistorySize; }
            set { _maxHistorySize = value; }
        }

        /// <summary>
        /// The OperationMaster CreatedBy this listener.
        /// </summary>
        public OperationMaster OperationMaster
        {
            get { return _operationMaster; }
            private set { _operationMaster = value; }
        }

        /// <summary>
        /// For extending listeners to add other attributes.
        /// </summary>
        protected Dictionary<string, string> Attributes
        {
            get { return _attributes; }
        }

        /// <summary>
        /// Message filter status - if false then ignore, otherwise report.
        /// </summary>
        public Dictionary<Operation.State, bool> Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        /// <summary>
        /// The timer instance that shouts after a specified period of time.
        /// </summary>
        private Timer Timer
        {
            get { return _timer; }
            set { _timer = value; }
        }
        /// <summary>
        /// If there's a timer stop it!
        /// </summary>
        private void StopTimer()
        {
            if (Timer != null)
            {
                Timer.Dispose();
                Timer = null;
            }
        }

        /// <summary>
        /// Timer callback that runs on a thread-pool thread every Latency milliseconds.
        /// </summary>
        public void ShoutCheck(object stateInfo)
        {
            DoShout();
        }

        /// <summary>
        /// If the Latency is greater than 0 then start a timer.
        /// </summary>
        private void StartTimer()
        {
            if (Latency > 0)
            {
                TimerCallback timercallback = new TimerCallback(ShoutCheck);
                Timer = new Timer(timercallback);
                // A due time of 0 makes the first check run at once, and after that it runs once
                // per Latency period.
                Timer.Change(0,Latency);

            }
        }

    }
}
