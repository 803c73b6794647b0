using System;
using System.Collections.Generic;
using Melmeto.Common;
using Melmeto.Diagnostics.Persistance;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Keeps the operations of one host (a service, an agent, a test run): every operation made
	/// through CreateNew goes to Items (in memory unless another persistance is set) and its
	/// completion is raised as OperationCompleted (which the listeners hear). Remotable, so the
	/// console can query a host's operations.
	/// </summary>
	[Serializable]
	public class OperationMaster : MarshalByRefObject, IDisposable
	{
		private readonly object _syncObject = new object();
		private readonly Dictionary<string, ResourceIdentifier> m_customIcons = new Dictionary<string, ResourceIdentifier>();
		private IOperationMasterPersistance m_items = new MemoryPersistance();
		private string m_name;

		public OperationMaster()
			: this(string.Empty)
		{
		}

		public OperationMaster(string name)
		{
			m_name = name;
		}

		/// <summary>
		/// Raised once for each operation of this master, when it completes.
		/// </summary>
		public event Operation.CompleteHandler OperationCompleted;

		/// <summary>
		/// The name the registrar finds the master by.
		/// </summary>
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Where the operations are kept. Operations made before a new value is set stay where they were.
		/// </summary>
		public IOperationMasterPersistance Items
		{
			get
			{
				lock (_syncObject)
				{
					return m_items;
				}
			}
			set
			{
				lock (_syncObject)
				{
					m_items = value;
				}
			}
		}

		/// <summary>
		/// Icons shown for details whose CustomType is the key.
		/// </summary>
		public Dictionary<string, ResourceIdentifier> CustomIcons
		{
			get { return m_customIcons; }
		}

		public void AddCustomIcon(string customType, ResourceIdentifier icon)
		{
			lock (m_customIcons)
			{
				m_customIcons[customType] = icon;
			}
		}

		/// <summary>
		/// Starts a new operation with the caption.
		/// </summary>
		public Operation CreateNew(string caption)
		{
			return CreateNew(new Operation(caption));
		}

		/// <summary>
		/// Takes the operation into this master: it is kept in Items and its completion raised.
		/// </summary>
		public Operation CreateNew(Operation operation)
		{
			if (operation == null)
			{
				throw new ArgumentNullException("operation");
			}
			operation.Complete += OnOperationComplete;
			Items.Add(operation);
			if (operation.IsComplete)
			{
				// Completed before it got here: its Complete event has been raised already.
				OnOperationComplete(operation, new OperationCompleteArgs(operation));
			}
			return operation;
		}

		/// <summary>
		/// A query over Items, kept up to date as operations are added.
		/// </summary>
		public IOperationMasterQuery QueryLogs(OperationFilter filter)
		{
			return Items.CreateQuery(filter);
		}

		private void OnOperationComplete(object sender, OperationCompleteArgs args)
		{
			var operation = args.Operation ?? sender as Operation;
			if (operation == null)
			{
				return;
			}
			// Complete can be raised again (a warning after completion); the master reports each
			// operation once.
			operation.Complete -= OnOperationComplete;
			var handler = OperationCompleted;
			if (handler != null)
			{
				handler(this, new OperationCompleteArgs(operation));
			}
		}

		public void Dispose()
		{
			OperationCompleted = null;
			var items = Items;
			if (items != null)
			{
				items.Dispose();
			}
			LifetimeManagement.Disconnect(this);
		}

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}
	}
}
