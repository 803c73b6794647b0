/*
 * Runs a list of jobs on a bounded set of workers. StartWorkers creates workers through a caller's
 * factory, up to the smaller of Concurrency and the job count. It gives each worker the
 * WorkerExpiring callback, which removes a finished worker from Workers under its lock.
 * JoinWorkers waits for the workers to drain the New jobs and then drops every job no longer New;
 * StopWorkers asks each worker to stop and waits for it. Both rely on each worker removing itself
 * when it ends.
 */
using System;

namespace Melmeto.Common.WorkerPool
{
    #region using

    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Melmeto.Diagnostics;
    #endregion

    public abstract class WorkerPool
    {
        #region fields

        private readonly int Concurrency;

        public WorkerJobList Jobs = new WorkerJobList();

        private readonly string Name;

        protected readonly List<Worker> Workers = new List<Worker>();

        #endregion
        protected WorkerPool(int concurrency, string name)
        {
            Concurrency = concurrency;
            Name = name;
        }

        private bool AnyJobs => Jobs.Any();

        protected bool AnyWorkers => Workers.Any();

        #region methods


        public void StopWorkers()
        {
            ExDebug.Print("wp", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);

            DoJoinWorkers(true);
        }

        /// <summary>
        /// The first worker is taken under the lock but joined outside it, because its expiry
        /// callback takes the same lock to remove it; the loop ends only once callbacks have
        /// emptied the list.
        /// </summary>
        private void DoJoinWorkers(bool stop = true)
        {
            if (Workers == null)
                return;

            // worker will remove itself from Workers when done so keep joining until list is empty
            while (true)
            {
                Worker worker;
                lock (Workers)
                {
                    if (!Workers.Any())
                        break;
                    worker = Workers.First();
                }
                if (worker != null)
                {
                    worker.Join(stop);
                }
            }
        }

        public void JoinWorkers()
        {
            if (!Workers.Any() && !Jobs.Any())
                return;

            ExDebug.Print("wp", () => Name + MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);

            DoJoinWorkers(false);
            // having joined to workers, there are no jobs running (though there may still be jobs waiting for the next worker which we don't want)

            Jobs.RemoveAll(job => !job.IsNew());

            ExDebug.Print("wp", () => Name + MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - done");
        }

        private void Dump(WorkerJobList jobs)
        {
            if (!jobs.Any())
                return;

            // Each Count takes the list lock separately, so the figures are not one snapshot.
            ExDebug.Print("wp", () => $"ø {Name} -- job final summary {jobs.Count(job => job.IsNew())} new, {jobs.Count(job => job.IsRunning())} running, {jobs.Count(job => job.IsDone())} done {jobs.Count(job => job.IsFailed())} failed, {jobs.Count(job => job.IsAborted())} aborted --");
        }
        public void StartWorkers(Func<int, Worker> makeNewWorker) // this opens the pool and allows new workers to enter based on how many jobs there are
        {
            ExDebug.Print("wp", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);

            if (!AnyJobs)
            {
                ExDebug.Print("wp", () => Name + " no jobs - no point starting any workers");
                return;
            }

            var effective = GetEffectiveConcurrency();
            // remove old workers
            lock (Workers)
            {
                // Workers whose thread is not exactly Running are dropped first, so the loop below
                // counts only those still running.
                foreach (var job in Workers.Where(j => !j.IsRunning()).ToList())
                    Workers.Remove(job);
                // The limit is recomputed after each start, since jobs may be added meanwhile.
                // Example: Concurrency 4, ten jobs and one running worker give new workers with
                // indices 1, 2 and 3.
                for (var i = Workers.Count; i < effective; i++)
                {
                    ExDebug.Print("wp", () => Name + " creating worker " + i);
                    var worker = makeNewWorker(i);
                    worker.ExpiryCallback = WorkerExpiring;

                    Workers.Add(worker);
                    worker.Run();
                    effective = GetEffectiveConcurrency();
                }
            }

            if (DebugSettings.LogJournalJobs)
            {
                $"Worker {Name} started {effective} workers".Log();
            }

        }


        /// <summary>
        /// Removing a worker that is no longer in the list does nothing.
        /// </summary>
        private void WorkerExpiring(Worker expiringWorker)
        {
            if (DebugSettings.LogJournalJobs)
            {
                $"Worker {Name}.{expiringWorker.Index} expired".Log();
            }

            lock (Workers)
            {
                Workers.Remove(expiringWorker);
            }
        }
        /// <summary>
        /// Counts jobs in any state, not only New ones. Example: Concurrency 4 with 2 jobs gives 2;
        /// with no jobs it gives 0.
        /// </summary>
        private int GetEffectiveConcurrency()
        {
            var effective = Concurrency;
            var length = Jobs.Length;
            if (length < effective)
                effective = length;
            return effective;
        }
        #endregion
    }
}
