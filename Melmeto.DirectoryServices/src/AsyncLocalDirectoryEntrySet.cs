/*
 * Runs a directory search on a BackgroundWorker thread and reports the outcome through
 * SearchComplete. The private constructor is reached through Create. It stores the query settings,
 * subscribes the handlers and starts the worker at once, so the search is already running when
 * Create returns. On the worker thread DoWork calls the inherited DoSearch. Each
 * DirectoryEntryFound event passes first through CheckCancel, which copies the worker's
 * pending-cancellation flag onto the event args. Cancel and Stop both request cancellation, but
 * Stop also sets a flag so that completion is reported as stopped rather than cancelled.
 */
using System.ComponentModel;
using System.DirectoryServices;

namespace Melmeto.DirectoryServices
{
    public class AsyncLocalDirectoryEntrySet : LocalDirectoryEntrySet, System.IDisposable
    {
        private BackgroundWorker directorySearchThread = new BackgroundWorker();

        public delegate void DirectorySearchComplete(object sender, DirectoryEntrySearchCompleteEventArgs eventArgs);
        public event DirectorySearchComplete SearchComplete;

        private AsyncLocalDirectoryEntrySet(LocalDirectoryEntry searchRoot, string ldapQuery, System.Collections.Specialized.StringCollection requiredProperties, bool deep, DirectoryEntryFound entryFound, DirectorySearchComplete searchComplete, SortOption sortOption)
            : base()
        {
            this.SearchRoot = searchRoot;
            this.LDAPQuery = ldapQuery;
            this.PopulateRequiredProperties(requiredProperties);
            this.Deep = deep;
            this.SortOption = sortOption;
            // CheckCancel is added before the caller's handler, so for each found entry it sets
            // CancelSearch first and the caller's handler sees that value on the shared args.
            this.EntryFound += CheckCancel;
            if (entryFound != null) this.EntryFound += entryFound;
            if (searchComplete != null) this.SearchComplete += searchComplete;

            this.directorySearchThread.WorkerSupportsCancellation = true;
            this.directorySearchThread.DoWork += DoWork;
            // Everything above must be set before this call, because the worker may read the
            // fields at once; handlers subscribed after Create may miss early events.
            this.directorySearchThread.RunWorkerAsync();
        }

        public static AsyncLocalDirectoryEntrySet Create(LocalDirectoryEntry searchRoot, string ldapQuery, System.Collections.Specialized.StringCollection requiredProperties, bool deep, DirectoryEntryFound entryFound, DirectorySearchComplete searchComplete, SortOption sortOption)
        {
            return new AsyncLocalDirectoryEntrySet(searchRoot, ldapQuery, requiredProperties, deep, entryFound, searchComplete, sortOption);
        }

        private void PublishComplete(System.Exception e, bool cancel, bool stopped)
        {
            if (this.SearchComplete != null)
            {
                // Cancelled is reported only when Stop was not called: Stop gives (cancelled
                // false, stopped true), Cancel alone gives (true, false), and a search left to
                // finish gives (false, false).
                this.SearchComplete(this, new DirectoryEntrySearchCompleteEventArgs(e, cancel && !stopped, stopped));
            }
        }

        private void CheckCancel(object sender, DirectoryEntryFoundEventArgs entryFoundEventArgs)
        {
            entryFoundEventArgs.CancelSearch = this.directorySearchThread.CancellationPending;
        }

        public void Cancel()
        {
            this.directorySearchThread.CancelAsync();
        }

        public void Stop()
        {
            // Set before CancelAsync; it is volatile because DoWork reads it on the worker thread.
            this.stopped = true;
            this.directorySearchThread.CancelAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so SearchComplete handlers run there too; an exception from
        /// the search is not rethrown but handed to SearchComplete.
        /// </summary>
        private void DoWork(object sender, System.EventArgs args)
        {
            try
            {
                this.DoSearch(this.SearchRoot, this.LDAPQuery, this.Deep, this.SortOption, int.MaxValue);
                this.PublishComplete(null, this.directorySearchThread.CancellationPending, this.stopped);
            }
            catch (System.Exception e)
            {
                this.PublishComplete(e, this.directorySearchThread.CancellationPending, this.stopped);
            }
        }

        private LocalDirectoryEntry SearchRoot
        {
            get { return this.searchRoot; }
            set { this.searchRoot = value; }
        }
        private SortOption SortOption
        {
            get { return this.sortOption; }
            set { this.sortOption = value; }
        }
        private string LDAPQuery
        {
            get { return this.ldapQuery; }
            set { this.ldapQuery = value; }
        }
        private bool Deep
        {
            get { return this.deep; }
            set { this.deep = value; }
        }

        private LocalDirectoryEntry searchRoot;
        private SortOption sortOption;
        private string ldapQuery;
        private bool deep;
        private volatile bool stopped = false;

        #region IDisposable Members

        public void Dispose()
        {
            Cancel();
        }

        #endregion
    }
}
