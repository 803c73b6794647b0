using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.IO;
using Melmeto.IO.Obsolete;

namespace Melmeto.Diagnostics.Persistance
{
	/// <summary>
	/// Keeps a master's operations in files in a folder: a chain of indexed sequential file pairs
	/// (name.idx / name.dat), a new pair started as Rollover says and whole pairs deleted once they
	/// are older than Retention.TimeSpan. An operation gets its row when it is added; its data is
	/// written when it completes (until then the running operation itself is served).
	/// </summary>
	[Serializable]
	public class FilePersistance : MarshalByRefObject, IOperationMasterPersistance, IDisposable
	{
		private readonly ChainedIndexedSequentialFileStream<Operation> m_stream;
		private readonly OperationMaster m_master;
		private readonly Dictionary<Operation, IndexRecord<Operation>> m_running = new Dictionary<Operation, IndexRecord<Operation>>();

		/// <summary>
		/// Opens (creating it if needed) the log folder; the pairs already there are read as they are.
		/// </summary>
		public FilePersistance(string folder, OperationMaster master)
		{
			m_master = master;
			m_stream = new ChainedIndexedSequentialFileStream<Operation>();
			m_stream.Serializer = new XmlSerializer(typeof(Operation), new[] { typeof(ReportingOperation) });
			m_stream.Open(folder, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
		}

		public event NewPersistantOperationHandler NewOperation;

		/// <summary>
		/// The folder the files are in.
		/// </summary>
		public string Folder
		{
			get { return m_stream.Folder; }
		}

		/// <summary>
		/// When file pairs expire (TimeSpan) and how often that is checked.
		/// </summary>
		public RetentionPolicy<Operation> Retention
		{
			get { return m_stream.Retention; }
		}

		/// <summary>
		/// When a new file pair is started.
		/// </summary>
		public RolloverMetrics Rollover
		{
			get { return m_stream.Rollover; }
		}

		public int Count
		{
			get { return m_stream.Count; }
		}

		/// <summary>
		/// The operation of the row, oldest first. A row whose operation is still running here is that
		/// operation; one whose operation never completed (its host stopped) gives what its index holds.
		/// </summary>
		public Operation this[int index]
		{
			get
			{
				lock (m_running)
				{
					foreach (var running in m_running)
					{
						if (m_stream.NormalizedRow(running.Value) == index)
						{
							return running.Key;
						}
					}
				}
				return m_stream.ReadRecord(index) ?? m_stream.ReadIndexRecord(index).Record;
			}
		}

		public IOperationMasterQuery CreateQuery(OperationFilter filter)
		{
			return new PersistanceQueryCache(this, filter);
		}

		public void Add(Operation operation)
		{
			IndexRecord<Operation> idx;
			if (operation.IsComplete)
			{
				idx = m_stream.WriteRecord(operation);
			}
			else
			{
				lock (m_running)
				{
					idx = m_stream.ReserveIndex(operation);
					m_running[operation] = idx;
				}
				operation.Complete += OnOperationComplete;
			}
			var row = m_stream.NormalizedRow(idx);
			var handler = NewOperation;
			if (handler != null)
			{
				// Each subscriber (a query of each client) is told on a thread of its own, so one
				// whose client went away stops none of the others.
				var args = new NewPersistantOperationEventArgs(operation, row);
				foreach (NewPersistantOperationHandler subscriber in handler.GetInvocationList())
				{
					subscriber.BeginInvoke(this, args, null, null);
				}
			}
		}

		private void OnOperationComplete(object sender, OperationCompleteArgs args)
		{
			var operation = args.Operation;
			IndexRecord<Operation> idx;
			lock (m_running)
			{
				if (!m_running.TryGetValue(operation, out idx))
				{
					return;
				}
				m_running.Remove(operation);
			}
			operation.Complete -= OnOperationComplete;
			try
			{
				m_stream.WriteRecord(idx);
			}
			catch (Exception ex)
			{
				ExDebug.Print("operation", () => "failed to write operation to " + Folder + ": " + ex);
			}
		}

		/// <summary>
		/// Writes the operations still running as they are, and closes the files.
		/// </summary>
		public void Dispose()
		{
			NewOperation = null;
			List<KeyValuePair<Operation, IndexRecord<Operation>>> running;
			lock (m_running)
			{
				running = new List<KeyValuePair<Operation, IndexRecord<Operation>>>(m_running);
				m_running.Clear();
			}
			foreach (var item in running)
			{
				item.Key.Complete -= OnOperationComplete;
				try
				{
					m_stream.WriteRecord(item.Value);
				}
				catch (Exception ex)
				{
					ExDebug.Print("operation", () => "failed to write operation to " + Folder + ": " + ex);
				}
			}
			m_stream.Dispose();
			LifetimeManagement.Disconnect(this);
		}

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}
	}
}
