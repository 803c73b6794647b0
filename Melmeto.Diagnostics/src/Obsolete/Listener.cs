using System;
using System.Collections.Generic;
using System.Threading;

namespace Melmeto.Diagnostics.Obsolete
{
	/// <summary>
	/// EventArgs for an event that triggers when the filters on a listener are changed.
	/// </summary>
	[Serializable]
	[Obsolete]
	public class FilterChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Listener - collects operations to mock/writes to event log
	/// </summary>
	[Obsolete]
	public abstract class Listener : IDisposable
	{
		public List<Operation> _history = new List<Operation>();

		/// <summary>
		/// Holds for example mail smtp, port and sender.
		/// </summary>
		private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

		private int _latency = 0;

		/// <summary>
		/// The time this listener was created or last shouted.
		/// </summary>
		private DateTime _dtStart = DateTime.Now;

		/// <summary>
		/// Dictionary (operation.CurrentState, filter). Filters the messages that are accepted and shouted.
		/// </summary>
		private Dictionary<Operation.State, bool> _filter = new Dictionary<Operation.State, bool>();

		/// <summary>
		/// The maximum size of the history queue, default set to 1.
		/// </summary>
		private int _maxHistorySize;

		/// <summary>
		/// Initializes a new instance of the <see cref="Listener"/> class.
		/// </summary>
		/// <param name="operationMaster">The operation master which produces entries.</param>
		/// <param name="latency">The latency, lag time, used to increase efficiency as operations are batched.</param>
		protected Listener(OperationMaster operationMaster, int latency)
		{
			// The default capacity is one: a second completed operation is dropped until the next
			// shout clears the history.
			_maxHistorySize = 1; // initialise the MaxSize
			OperationMaster = operationMaster;
			// A null master is accepted; the listener then receives nothing.
			if (OperationMaster != null) operationMaster.OperationCompleted += operationMaster_OperationCompleted;
			Latency = latency;
		}


		/// <summary>
		/// Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		public Dictionary<Operation.State, bool> Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}


		/// <summary>
		/// Gets the history.
		/// </summary>
		/// <value>The history - a list of operations that have been completed.</value>
		public List<Operation> History
		{
			get { return _history; }
		}


		/// <summary>
		/// Gets the age of the history.
		/// </summary>
		/// <value>The age of the history.</value>
		public TimeSpan HistoryAge
		{
			get { return DateTime.Now - Start; }
		}


		/// <summary>
		/// Delay (in miliseconds) - 0 implies instant.
		/// </summary>
		/// <value>The latency.</value>
		public int Latency
		{
			get { return _latency; }

			set
			{
				StopTimer();
				// Restarting the timer applies the new period. A value of zero or below leaves no
				// timer running.
				_latency = value;
				StartTimer();
			}
		}

		/// <summary>
		/// Gets or sets the size of the max history.
		/// </summary>
		/// <value>The size of the max history.</value>
		public int MaxHistorySize
		{
			get { return _maxHistorySize; }
			set { _maxHistorySize = value; }
		}


		/// <summary>
		/// Gets the OperationMaster.
		/// </summary>
		/// <value>The operation master.</value>
		public OperationMaster OperationMaster { get; private set; }


		/// <summary>
		/// Gets or sets the attributes of this listener.
		/// </summary>
		/// <value>The attributes.</value>
		protected Dictionary<string, string> Attributes
		{
			get { return _attributes; }
		}


		/// <summary>
		/// Gets or sets the start time - when this init was called.
		/// </summary>
		/// <value>The start.</value>
		protected DateTime Start
		{
			get { return _dtStart; }
			private set { _dtStart = DateTime.Now; }
		}


		/// <summary>
		/// Gets or sets the shout timer.
		/// </summary>
		/// <value>The shout timer.</value>
		private Timer Timer { get; set; }

		#region IDisposable Members
		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// Pending operations are shouted before the timer goes, so nothing queued is lost on
			// dispose.
			DoShout();
			StopTimer();

			if (OperationMaster != null)
				OperationMaster.OperationCompleted -= operationMaster_OperationCompleted;

			lock (History)
				History.Clear();
		}

		#endregion

		/// <summary>
		/// Defines a method by a callback.
		/// </summary>
		/// <param name="stateInfo">The state info.</param>
		public void ShoutCheck(object stateInfo)
		{
			DoShout();
		}

		/// <summary>
		/// Does the shout.
		/// </summary>
		private void DoShout()
		{
			lock (History)
			{
				if (History.Count >= 1)
				{
					Shout();
					History.Clear();
				}
				// Start marks the last shout, so HistoryAge counts from here even when nothing was
				// shouted.
				Start = DateTime.Now;
			}
		}
		/// <summary>
		/// Starts the timer.
		/// </summary>
		private void StartTimer()
		{
			if (Latency <= 0) return;

			var timerDelegate = new TimerCallback(ShoutCheck);
			Timer = new Timer(timerDelegate);
			// The first callback fires immediately, then every Latency milliseconds on a
			// thread-pool thread. DoShout's lock on History serialises it with the completion
			// handler.
			Timer.Change(0, Latency); // latency param is in milliseconds
		}

		/// <summary>
		/// Stops the timer.
		/// </summary>
		private void StopTimer()
		{
			if (Timer == null) return; // the timer may have already been stopped

			Timer.Dispose();
			Timer = null;
		}

		private void operationMaster_OperationCompleted(object sender, OperationCompleteArgs args)
		{
			// States missing from Filter are rejected, so an empty filter accepts nothing.
			if (!Filter.ContainsKey(args.Operation.CurrentState) || !Filter[args.Operation.CurrentState]) return; // the message is not accepted.

			lock (History)
			{
				// Once full, further non-reporting operations are discarded, not queued.
				if (History.Count >= MaxHistorySize && !(args.Operation is ReportingOperation)) return; // DO NOT add any more operations - it will cause timing fault.

				if (args.Operation is ReportingOperation)
				{
					// Reporting operations bypass the history and are never shouted.
					Report(args.Operation as ReportingOperation); // pass the reporting operation to the function.
				}
				else
				{
					History.Add(args.Operation); // add the operation to the history buffer, but don't do any reporting action.
					// This runs inside the lock; Monitor locks are reentrant, so DoShout's own
					// lock on History does not block. A negative latency has no timer, so history
					// then waits for Dispose or a ShoutCheck call.
					if (Latency == 0) DoShout(); // latency is 0 - we don't need to do a timer shout - just shout now.
				}
			}
		}

		/// <summary>
		/// Report specific events- error and info etc.
		/// </summary>
		/// <param name="operation">The operation.</param>
		protected abstract void Report(ReportingOperation operation);

		/// <summary>
		/// Shout the Message - write the message.
		/// </summary>
		protected abstract void Shout();
	}
}
