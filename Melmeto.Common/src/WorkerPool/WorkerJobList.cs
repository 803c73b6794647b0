/*
 * Keeps the pool's jobs in one list, and every member locks that list, so members never
 * interleave. Workers poll GetNextJob for the first job still New, then claim it with the job's
 * Take outside the lock. Two workers may therefore receive the same job, and only one wins.
 */
using System;
using System.Linq;

namespace Melmeto.Common.WorkerPool
{

    #region using

    using System.Collections.Generic;

    #endregion

    public class WorkerJobList
    {

        #region fields

        private readonly List<WorkerJob> _list = new List<WorkerJob>();

        #endregion
        public int Length
        {
            get
            {
                lock (_list)
                    return _list.Count;
            }
        }

        public void Add(WorkerJob job)
        {
            lock (_list)
            {
                _list.Add(job);
            }
        }

        #region methods
        public bool Any()
        {
            lock (_list)
                return _list.Any();
        }

        public void Clear()
        {
            lock (_list)
            {
                _list.Clear();
            }
        }

        public int Count(Func<WorkerJob, bool> filter)
        {
            lock (_list)
                return _list.Count(filter);
        }

        /// <summary>
        /// Cast&lt;T&gt; throws InvalidCastException if an element reached before a match is not a
        /// T; the match comes back as a WorkerJob, or null.
        /// </summary>
        public WorkerJob FirstOrDefault<T>(Func<T, bool> filter)
        {
            lock (_list)
                return _list.Cast<T>().FirstOrDefault(filter) as WorkerJob;
        }

        public void RemoveAll(Predicate<WorkerJob> filter)
        {
            lock (_list)
            {
                _list.RemoveAll(filter);
            }
        }

        /// <summary>
        /// Copies the given list's elements in, so later changes to that list are not seen.
        /// </summary>
        public void Set(List<WorkerJob> list)
        {
            lock (_list)
            {
                _list.Clear();
                _list.AddRange(list);
            }
        }

        internal bool AnyNewJobs()
        {
            lock (_list)
            {
                return _list.Any(job => job.IsNew());
            }
        }

        internal WorkerJob GetNextJob()
        {
            lock (_list)
            {
                return _list.FirstOrDefault(job => job.IsNew());
            }
        }
        #endregion
    }
}
