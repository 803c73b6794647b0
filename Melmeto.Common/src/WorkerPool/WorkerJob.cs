namespace Melmeto.Common.WorkerPool
{
    #region using

    using System.Threading;
    #endregion

    /// <summary>
    /// A unit of work whose state changes between New, Running, Done, Failed and the abort states.
    /// State is an int so Take can switch it with Interlocked.
    /// </summary>
    public abstract class WorkerJob
    {
        /// <summary>
        /// A job may fail 3 times and still be retried; the 4th failure makes it Failed for good.
        /// </summary>
        private const int MaxFailCount = 3;

        public readonly int Index;

        private int failCount;

        protected object Result;

        // this also allows us to do non locking atomic ops on the state value
        protected int State;

        protected WorkerJob(int index)
        {
            Index = index;
        }

        private States _state => (States)State;

        public void Abort()
        {
            State = (int)States.Aborted;
        }

        public void Complete()
        {
            State = (int)States.Complete;
        }

        /// <summary>
        /// Keeps an abort that arrived while the job ran: an aborted job becomes AbortedDone rather
        /// than Done.
        /// </summary>
        public void Done(object result)
        {
            if (result == null)
            {
                NotDone();
                return;
            }

            Result = result;
            if (this.IsAborted())
            {
                State = (int)States.AbortedDone;
            }
            else
            {
                State = (int)States.Done;
            }
        }

        public bool IsAborted()
        {
            return State == (int)States.Aborted;
        }

        public bool IsDone()
        {
            return State == (int)States.Done;
        }

        public bool IsFailed()
        {
            return State == (int)States.Failed;
        }

        public bool IsNew()
        {
            return State == (int)States.New;
        }

        public bool IsRunning()
        {
            return State == (int)States.Running;
        }

        // flag the job as not done so can retry
        public void NotDone()
        {
            if (this.IsAborted())
                return;

            // Reset to New so the job is picked up again unless this failure goes over the
            // limit. Example: failCount 3 to 4 is more than 3, so the job becomes Failed.
            State = ++failCount > MaxFailCount ? (int)States.Failed : (int)States.New;
        }

        public abstract object Do(Worker parent);

        public bool Take()
        {
            // Atomic New to Running switch; it returns true for exactly one caller and false if
            // the job was already taken or has left New.
            return Interlocked.CompareExchange(ref State, (int)States.Running, (int)States.New) == (int)States.New;
        }

        public override string ToString()
        {
            return new { Index, _state, failCount }.ToString();
        }

        #region public

        protected enum States
        {
            New,

            Running,

            Done,

            Failed,

            Aborted,

            AbortedDone,

            Complete
        }
        #endregion
    }
}
