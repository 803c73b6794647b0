/*
 * Keeps the list of persisted operations that match a filter, newest first, for reads through the
 * indexer and Count. With a restrictive filter, RunAsync clears the cache and queues DoWork on the
 * thread pool, which scans rows from the highest index down and records the row numbers that
 * match. OnNewOperation puts later rows at the front, and OnOperationComplete drops rows whose
 * operation no longer matches once it has finished. Without a restrictive filter nothing is
 * cached, and the indexer maps positions straight onto the store in reverse. All cache state is
 * guarded by _syncObject.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Melmeto.Common;

namespace Melmeto.Diagnostics.Persistance
{
	/// <summary>
	/// Provides a query cache of Operation objects that were persisted by OperationMasterPersistance().
	/// </summary>
    [Serializable]
    internal class PersistanceQueryCache : MarshalByRefObject, IOperationMasterQuery, IDisposable
    {
        private OperationFilter m_filter = null;

		/// <summary>
		/// Row numbers in the store, in descending order: DoWork appends while scanning downwards
		/// and OnNewOperation inserts at the front.
		/// </summary>
		private List<int> m_colCache = new List<int>();
		/// <summary>
		/// Maps each matching operation that has not finished to its row, so OnOperationComplete
		/// can find and remove that row and Dispose can unsubscribe.
		/// </summary>
		private Dictionary<Operation, int> m_colIncompleteOperations = 
		    new Dictionary<Operation,int>();
		/// <summary>
		/// Starts signalled because no background filter is running; RunAsync resets it when it
		/// queues DoWork, so IsBusy reads it as unsignalled until that pass has finished.
		/// </summary>
		private ManualResetEvent m_workComplete = new ManualResetEvent(true);
		private ManualResetEvent m_abortWork = new ManualResetEvent(false);
		/// <summary>
		/// Null while running; while paused it holds the store count captured at pause time, which
		/// IndexCount then returns instead of the live count.
		/// </summary>
		private int? m_LastIndex = null;
		private IOperationMasterPersistance m_persist;
        private object _syncObject = new object();


        #region PersistanceQueryCache()

        /// <summary>
		/// Initializes a new instance of the PersistanceQueryCache class.
		/// </summary>
		public PersistanceQueryCache (IOperationMasterPersistance persist,
		    OperationFilter filter)
		{
		    m_filter = filter;
			m_persist = persist;
			m_persist.NewOperation += new NewPersistantOperationHandler(OnNewOperation);
		}

		#endregion

        #region Events

        public event QueryStartedHandler QueryStarted;
        public event QueryCountChangedHandler QueryCountChanged;
        public event QueryCompleteHandler QueryComplete;
        public event QueryExceptionHandler QueryException;
        public event QueryPausedChangedHandler QueryPausedChanged;

        #endregion

        #region Public Properties

        public OperationFilter Filter
        {
            private get { return m_filter; }
            set
            {
                // Changing the filter reruns the whole query.
                m_filter = value;
                RunAsync();
            }
        }


		[OneWay()]
		public void OnNewOperation(object sender, NewPersistantOperationEventArgs args)
		{
		    // New rows are ignored while paused; resuming reruns the query, which picks them up.
		    if (!Paused)
			{
				lock (_syncObject)
				{
					// With no restrictive filter nothing is cached, because Count and the indexer
					// read the store directly.
					if (Filter.IsRestrictive && Filter.Include(args.Operation))
					{
						m_colCache.Insert(0, args.Row);
						
						//If the operation is not complete,
						//then we need to listen to it, so that we can add it/remove it from the cache.
						if (!args.Operation.IsComplete)
						{
						    args.Operation.Complete +=
						        new Operation.CompleteHandler(OnOperationComplete);
						    m_colIncompleteOperations[args.Operation] = args.Row;
						}
					}
				}
				if (QueryCountChanged != null)
					QueryCountChanged(this, new QueryCountChangedArgs(Count));
			}
		}

		[OneWay()]
		public void OnOperationComplete (object sender, OperationCompleteArgs args)
		{
		    int? nCount = null;
			// This locks on _syncObject, so it is serialized against the other cache updates.
			lock (_syncObject)
			{
				if (m_colIncompleteOperations.ContainsKey(args.Operation)) 
				{
					// An operation that matched while it was incomplete is checked again now that
					// it has finished, and its row is dropped if it no longer matches.
					if (!Filter.Include(args.Operation))
					{
					    m_colCache.Remove(m_colIncompleteOperations[args.Operation]);
						nCount = m_colCache.Count;
					}
					m_colIncompleteOperations.Remove(args.Operation);
					args.Operation.Complete -= new Operation.CompleteHandler(OnOperationComplete);
				}
			}
			// The count event fires only when a row was actually removed.
			if (nCount != null && QueryCountChanged != null)
				QueryCountChanged(this, new QueryCountChangedArgs(nCount.Value));
		}

		private void EmptyCache ()
		{
            lock (_syncObject)
			{
				m_colCache.Clear();
			}
			if (QueryCountChanged != null)
			    QueryCountChanged(this, new QueryCountChangedArgs(Count));
		}

		public void RunAsync ()
		{
			try
			{
                // A running pass is told to stop and given up to ten seconds to finish before the
                // cache is cleared under it.
                if (IsBusy)
				{
					m_abortWork.Set();
					m_workComplete.WaitOne(10000, false);
				}

				WaitCallback callback;
                lock (_syncObject)
				{
					if (QueryStarted != null)
						QueryStarted(this, new MelmetoEventArgs());
					EmptyCache();
					// Without a restrictive filter there is nothing to scan, so the query
					// completes at once.
					if (Filter.IsRestrictive)
					{
					    // Both events are reset before queuing, so IsBusy reads true immediately
					    // and DoWork does not see the previous abort request.
					    m_abortWork.Reset();
					    m_workComplete.Reset();
						callback = new WaitCallback(DoWork);
    					ThreadPool.QueueUserWorkItem(callback);
					}
					else if (QueryComplete != null)
						QueryComplete(this, new MelmetoEventArgs());
				}
			}
			catch (Exception ex)
			{
    			throw HandleException(ex);
			}
		}

		public Operation this[DateTime key]
		{
			get
			{
				throw HandleException(
				new Exception("The method or operation is not implemented."));
			}
		}

		/// <summary>
		/// Gets an operation at a certain row in the caché.
		/// </summary>
		/// <param name="index">The row of the operation to get.</param>
		public Operation this[int index]
		{
			get 
			{
			    lock (_syncObject)
				{
                    if (Filter.IsRestrictive)
                        return m_persist[m_colCache[index]];
                    // For example, with 10 rows in the store, index 0 maps to row 9, the newest.
                    return m_persist[Invert(index)];
				}
			}
		}

		public bool Paused 
		{ 
			get
			{
                lock (_syncObject)
				{
				    return m_LastIndex != null;
				}
			}
			set
			{
				bool change = false;
				bool resume = false;
                lock (_syncObject)
				{
					if (value != Paused)
					{
					    // Pausing freezes IndexCount so that positions stay stable while new rows
					    // arrive; unpausing reruns the query to take in the rows skipped
					    // meanwhile.
					    if (value)
						    m_LastIndex = IndexCount;
						else
						{
							m_LastIndex = null;
							resume = true;
						}
						change = true;
					}
				}
				if (resume)
					RunAsync();
				if (change && QueryPausedChanged != null)
				    QueryPausedChanged(this, new MelmetoEventArgs());
			}
		}


		public int Count
		{
			get
			{
			    lock (_syncObject)
				{
					if (Filter.IsRestrictive)
						return m_colCache.Count;
					else
						return IndexCount;
				}
			}
		}

		public virtual void Dispose ()
		{
		    m_abortWork.Set();
			bool bIdle = m_workComplete.WaitOne(10000, false);
			m_persist.NewOperation -= new NewPersistantOperationHandler(OnNewOperation);
			lock (_syncObject)
			{
				foreach (Operation op in m_colIncompleteOperations.Keys)
					op.Complete -= new Operation.CompleteHandler(OnOperationComplete);
				m_colIncompleteOperations.Clear();
			}
			// The wait handles are closed only if the pass finished, because a pass that is still
			// running sets m_workComplete in its finally block.
			if (bIdle)
			{
				m_workComplete.Close();
				m_abortWork.Close();
			}
			LifetimeManagement.Disconnect(this);
		}

		public bool IsBusy
		{ 
			get
			{
			    lock (_syncObject)
				{
					// Unsignalled means a pass queued by RunAsync has not yet finished.
					return !m_workComplete.WaitOne(0, false);
				}
			}
		}

		private bool ReportNow
		{
			get 
			{
				// Throttles progress events as the cache grows: on every add below 5, on even
				// counts up to 19, on multiples of 20 up to 99, on multiples of 100 up to 999,
				// then on multiples of 1000; so a count of 40 reports but 45 does not.
				if (m_colCache.Count < 5)
					return true;
				if (m_colCache.Count < 20)
				{
					if (m_colCache.Count%2 == 0)
						return true;
				}
				else if (m_colCache.Count < 100)
				{
					if (m_colCache.Count%20 == 0)
						return true;
				}
				else if (m_colCache.Count < 1000)
				{
					if (m_colCache.Count%100 == 0)
						return true;
				}
				else if (m_colCache.Count%1000 == 0)
					return true;
				return false;
			}
		}

		#endregion

		public virtual Operation GetOperation(int i)
		{
		    lock (_syncObject)
			{
			    return m_persist[i];
			}
		}

		public void DoWork(object state)
		{
			try 
			{
				//Refresh index count for dynamic index.
				int iIndexCount = IndexCount;

				for(int i = 0; i < iIndexCount; i++)
				{
				    // Scans from the newest row down, which keeps m_colCache in descending order;
				    // with 10 rows, i = 0 reads row 9.
				    int nPos = (iIndexCount - i) - 1;
					Operation op = GetOperation(nPos);
				
					//If it's a corrupt operation or the work was aborted, stop
					if (op == null || m_abortWork.WaitOne(0, false))
						break;

					if (Filter.Include(op))
					{
						bool bReport = false;
					    lock (_syncObject)
                        {
                            m_colCache.Add(nPos);
							bReport = ReportNow;
							if (!op.IsComplete)
							{
							    op.Complete += new Operation.CompleteHandler(OnOperationComplete);
                                m_colIncompleteOperations[op] = nPos;
							}
                        }

						if (bReport && QueryCountChanged != null)
							QueryCountChanged(this, new QueryCountChangedArgs(m_colCache.Count));
					}
				}
            }
			catch (Exception ex)
			{
    			// Failures in the background pass are reported through QueryException and are not
    			// rethrown.
    			HandleException(ex);
			}
            finally
            {
                // An aborted pass skips the final count, but QueryComplete still fires, and
                // m_workComplete is set last so that waiters in RunAsync and Dispose are released.
                if (!m_abortWork.WaitOne(0, false) && QueryCountChanged != null)
					QueryCountChanged(this, new QueryCountChangedArgs(m_colCache.Count));


				if (QueryComplete != null)
					QueryComplete(this, new MelmetoEventArgs());
                m_workComplete.Set();
			}
		}

		private int Invert(int row)
		{
		    return (IndexCount - row) - 1;
		}

		private int IndexCount
		{
			get 
			{
			    return m_LastIndex == null ? m_persist.Count : (int)m_LastIndex;
			}
		}

		private Exception HandleException (Exception ex)
		{
		    // The exception is tagged in its Data with this cache, so QueryException is raised
		    // only once even if the same exception passes through here again; it is returned so
		    // that callers can throw it.
		    if (!ex.Data.Contains(this))
			{
			    if (QueryException != null)
					QueryException(this, new ExceptionEventArgs(ex));
				ex.Data.Add(this, this);
			}
			return ex;
		}

		#region InitializeLifetimeService()

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.DisposableSelfDisconnectingPattern(this);
		}

		#endregion
    }
}
