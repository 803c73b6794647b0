/*
 * Runs pool jobs on one dedicated below-normal-priority thread per worker. Run marks the worker
 * running and starts ThreadProc. ThreadProc repeatedly takes the first New job from the shared
 * WorkerJobList, claims it atomically with Take, runs Do and records the outcome with Done or
 * NotDone. It stops when no New job is left or a stop is requested, then clears isRunning and
 * calls ExpiryCallback, which the owner must assign before Run. Join either stops the thread or
 * waits for pending jobs, then blocks until the thread has ended.
 */
using System;

namespace Melmeto.Common.WorkerPool
{
    #region using

    using System.Threading;

    using Melmeto.Diagnostics;
    #endregion

    public abstract class Worker
    {
        #region fields

        /// <summary>
        /// Number given by the creator, used in log messages.
        /// </summary>
        public readonly int Index;

        /// <summary>
        /// Called when the thread finishes; it must be set before Run, because ThreadProc calls it
        /// without a null check.
        /// </summary>
        internal Action<Worker> ExpiryCallback;

        protected readonly Thread TheThread;

        protected bool Verbose;

        private readonly WorkerJobList JobList;

        private readonly string Name;

        private bool isRunning;

        private bool isStopping;

        #endregion
        /// <summary>
        /// The thread copies the creating thread's culture and UI culture, so jobs format and
        /// localise as the creator would.
        /// </summary>
        protected Worker(string name, int index, WorkerJobList jobs)
        {
            Index = index;
            TheThread = new Thread(ThreadProc)
                            {
                                Priority = ThreadPriority.BelowNormal,
                                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                            };
            Name = name;
            JobList = jobs;
        }

        /// <summary>
        /// True only while the thread state is exactly Running; a thread that is sleeping, blocked,
        /// not yet started or finished reports false.
        /// </summary>
        public bool IsRunning()
        {
#pragma warning disable 420
            return TheThread.ThreadState == ThreadState.Running;
#pragma warning restore 420
        }

        #region methods

        public void Join(bool stop = true)
        {
            ExDebug.Print("save.worker", () => "Join");
            // Stopping sets the flag and interrupts the thread, which raises
            // ThreadInterruptedException in it if it is blocked, or at its next block.
            if (stop)
            {
                isStopping = true;
                TheThread.Interrupt();
            }
            else
            {
                ExDebug.Print("save.worker", () => string.Format("in join, worker {3}.{2} state is: {0}/{1}", isRunning ? "RUNNING" : "NOT-RUNNING", TheThread.ThreadState, Index, Name));
                // Waits while New jobs remain, for at most 49 sleeps of 100 ms: the prefix
                // decrement takes 50 to 49 on the first test and the loop exits when it reaches 0.
                var triesLeft = 50;
                while (isRunning && JobList.AnyNewJobs() && --triesLeft > 0)
                {
                    ExDebug.Print("save.worker", () => string.Format("worker {2}.{1} join waiting for {0} jobs to finish ", JobList.Count(job => job.IsNew()), Index, Name));
                    Thread.Sleep(100);
                }
                if (triesLeft <= 0)
                {
                    ExDebug.Print("save.worker", () => Name + " expiring");
                }
            }
            // In both cases this blocks without a timeout until the thread has ended.
            TheThread.Join();
            ExpiryCallback(this);
            ExDebug.Print("save.worker", () => "Join done");
        }

        /// <summary>
        /// Only sets the flag; the thread sees it after fetching its next job, and a job already
        /// running is not interrupted.
        /// </summary>
        public void Stop()
        {
            isStopping = true;
        }

        #endregion
        internal void Run()
        {
            ExDebug.Print("save.worker", () => "Run");
            // Set before starting, so a joiner sees the worker as running before the thread has
            // begun.
            isRunning = true;
            TheThread.Start(this);
        }

        #region methods


        // worker thread proc
        private static void ThreadProc(object state)
        {
            // Allows ten consecutive outer faults; it is reset after every job handled, so only
            // faults with no progress in between count.
            var noOfTriesLeft = 10;
            var parent = state as Worker;

            while (true)
            {
                var retrying = false;
                try
                {
                    ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker started", parent.Name, parent.Index));
                    //while we're still able to do something
                    while (true)
                    {
                        // check for next job
                        var job = parent.JobList.GetNextJob();
                        //there was no job
                        if (job == null)
                            break;

                        ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker running", parent.Name, parent.Index));
                        //check for a stop request
                        if (parent.isStopping)
                        {
                            ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker quitting [isStopping]", parent.Name, parent.Index));
                            break;
                        }

                        // Moves the job from New to Running atomically; it fails when another
                        // worker claimed the same job after GetNextJob returned it.
                        if (job.Take())
                        {
                            ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker exec job {2}", parent.Name, parent.Index, job.Index));
                            try
                            {
                                // A null result counts as a failure inside Done, the same as an
                                // exception caught below.
                                job.Done(job.Do(parent));
                                ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker done job {2} [{3} remain]", parent.Name, parent.Index, job.Index, parent.JobList.Count(j => j.IsNew())));
                            }
                            catch (Exception ex)
                            {
                                var msg = string.Format("{0}.{1} worker fault with job {2}", parent.Name, parent.Index, job.Index);
                                ex.Log(msg);
                                // Puts the job back to New for another try, or marks it Failed
                                // once its retry limit is passed.
                                job.NotDone();
                            }

                        }
                        else
                        {
                            ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker missed job {2}", parent.Name, parent.Index, job.Index));
                        }
                        noOfTriesLeft = 10;
                    }
                    return;
                }
                catch (Exception ex)
                {
                    ex.Log("worker fault");
                    Thread.Sleep(500);
                    // After ten faults in a row the exception is rethrown; retrying is still false
                    // then, so the finally block still notifies the owner.
                    if (--noOfTriesLeft <= 0)
                        throw;
                    retrying = true;
                }

                finally
                {
                    // The owner is notified only when the thread is about to end, not before a
                    // retry.
                    if (!retrying)
                    {
                        parent.isRunning = false;
                        // its over so notify the owner
                        ExDebug.Print("save.worker", () => string.Format("{0}.{1} worker expired", parent.Name, parent.Index));
                        parent.ExpiryCallback(parent);
                    }
                }

            }
        }

        #endregion
    }
}
