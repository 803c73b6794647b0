/*
 * Wraps an index stream and a data stream, each in a ThreadSafeStream, and pairs them with a
 * reader-writer lock that chain code takes around each access. Close and Flush act on the index
 * stream first and then the data stream. Created and Modified are virtual so that subclasses can
 * report real file times, and Delete is an empty hook for subclasses to fill.
 */
using System;
using System.IO;
using System.Threading;

namespace Melmeto.IO.Obsolete
{
    [Serializable]
    [Obsolete]
    public class StreamPair: MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Both times are set once, at construction, so the base Modified never moves as records
        /// are written.
        /// </summary>
        private readonly DateTime m_created = DateTime.Now;
        /// <summary>
        /// StreamPair only takes this lock itself in Dispose; otherwise the lock is left to
        /// callers.
        /// </summary>
        private readonly ReaderWriterLock m_lock = new ReaderWriterLock();
        private readonly DateTime m_modified = DateTime.Now;

        private ThreadSafeStream m_stmData;
        private ThreadSafeStream m_stmIndex;

        public StreamPair(Stream stmIndex, Stream stmData)
        {
            m_stmIndex = new ThreadSafeStream(stmIndex);
            m_stmData = new ThreadSafeStream(stmData);
        }

        #region IDisposable Members

        public virtual DateTime Created
        {
            get { return m_created; }
        }

        public ThreadSafeStream Data
        {
            get { return m_stmData; }
        }

        public ThreadSafeStream Index
        {
            get { return m_stmIndex; }
        }

        public ReaderWriterLock Lock
        {
            get { return m_lock; }
        }

        public virtual DateTime Modified
        {
            get { return m_modified; }
        }

        public virtual void Close()
        {
            Index.Close();
            Data.Close();
        }

        /// <summary>
        /// Has no storage of its own to remove; a subclass deletes its files first and then calls
        /// this.
        /// </summary>
        public virtual void Delete()
        {
        }

        /// <summary>
        /// Takes the writer lock so readers finish first, then closes and drops both streams.
        /// Calling it again does nothing, because the fields are null after the first call.
        /// </summary>
        public void Dispose()
        {
            Lock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (m_stmIndex != null)
                {
                    m_stmIndex.Close();
                    m_stmIndex.Dispose();
                    m_stmIndex = null;
                }
                if (m_stmData != null)
                {
                    m_stmData.Close();
                    m_stmData.Dispose();
                    m_stmData = null;
                }
            }
            finally
            {
                // ReleaseLock frees every nested writer hold at once, not just one level.
                Lock.ReleaseLock();
            }
        }

        public virtual void Flush()
        {
            Index.Flush();
            Data.Flush();
        }

        #endregion

        public override object InitializeLifetimeService()
        {
            // Uses SingletonPattern, while the chain class uses DefaultPattern.
            return Common.LifetimeManagement.SingletonPattern(this);
        }
    }
}
