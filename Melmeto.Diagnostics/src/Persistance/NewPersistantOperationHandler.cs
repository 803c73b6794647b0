using System;
using System.Collections.Generic;
using Melmeto.Common;

namespace Melmeto.Diagnostics.Persistance
{
    /// <summary>
    /// Persistant operation construction handler.
    /// </summary>
    /// <param name="sender">source of event.</param>
    /// <param name="args">argument instance containing event data.</param>
    public delegate void NewPersistantOperationHandler(object sender, NewPersistantOperationEventArgs args);

    /// <summary>
    /// Memory persistance context class.
    /// </summary>
    [Serializable]
    public class MemoryPersistance : MarshalByRefObject, IOperationMasterPersistance, IDisposable
    {
        /// <summary>
        /// Handlers run on a thread-pool thread through BeginInvoke, and no EndInvoke is called, so
        /// exceptions they throw are never observed.
        /// </summary>
        public event NewPersistantOperationHandler NewOperation;
        private List<Operation> m_colOperations = new List<Operation>();

        #region Destructors

        /// <summary>
        /// Detach all event handlers.
        /// </summary>
        public void Dispose()
        {
            NewOperation = null;
        }

        #endregion

        #region Access

        #region IOperationMasterPersistance Members

        /// <summary>
        /// Create a new query cache for Master.QueryLogs
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IOperationMasterQuery CreateQuery(OperationFilter filter)
        {
            return new PersistanceQueryCache(this, filter);
        }

        /// <summary>
        /// Add a log entry, invoke notifications.
        /// </summary>
        /// <param name="item">Operation to log.</param>
        public void Add(Operation item)
        {
            int itemNumber;
            lock (m_colOperations)
            {
                m_colOperations.Add(item);
                // The index is read inside the same lock as the Add, so concurrent adds each get
                // their own row.
                itemNumber = m_colOperations.Count - 1;
            }
            NewPersistantOperationHandler handlers = NewOperation;
            if (handlers != null)
            {
                NewPersistantOperationEventArgs args = new NewPersistantOperationEventArgs(item, itemNumber);
                foreach (NewPersistantOperationHandler handler in handlers.GetInvocationList())
                {
                    handler.BeginInvoke(this, args, null, null);
                }
            }
        }

        /// <summary>
        /// Count logs.
        /// </summary>
        public int Count
        {
            get
            {
                int count;
                lock (m_colOperations)
                {
                    count = m_colOperations.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Return log at specified index.
        /// </summary>
        /// <param name="index">Index of Operation in list.</param>
        /// <returns>Operation at that list.</returns>
        public Operation this[int index]
        {
            get
            {
                // The read is not locked, and an index that is out of range throws
                // ArgumentOutOfRangeException.
                return m_colOperations[index];
            }
        }
        #endregion
        #endregion

        public override object InitializeLifetimeService()
        {
            // The singleton helper manages the remoting lifetime instead of the default lease.
            return LifetimeManagement.SingletonPattern(this);
        }
    }
}
