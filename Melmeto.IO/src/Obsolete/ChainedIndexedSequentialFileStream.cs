/*
 * Keeps a chain of indexed sequential segments as .idx/.dat file pairs in one folder. It adds a
 * new segment, named from the current time, when the rollover metrics say the last one is full or
 * old, and it removes segments the retention policy finds expired. Open must run first: it stores
 * the folder and the file mode, access and share that CreateNewInstance reuses, and it loads the
 * existing segments in name order. The base class calls CheckForRollover under its list lock
 * before each write, and this may append a segment and raise NewInstance. The retention timer's
 * event runs OnEnforceRetentionPolicy, which removes expired segments from the chain, raises
 * RetentionEnforced, then closes, deletes and disposes each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using Melmeto.IO;

namespace Melmeto.IO.Obsolete
{
    [Serializable]
    [Obsolete]
    public class ChainedIndexedSequentialFileStream<TRec>: ChainedIndexedSequentialStream<TRec>, IDisposable
        where TRec: class, new()
    {
        private FileAccess m_access;
        private string m_folder;
        /// <summary>
        /// Passed to DateTime.Now.ToString to name new segments. With this minute-level default,
        /// two rollovers within the same minute map to the same file name, and CreateNewInstance
        /// then throws.
        /// </summary>
        private string m_NameFormat = @"yyyy-MM-dd-HH-mm";
        private FileMode m_mode;
        /// <summary>
        /// Created and wired to OnEnforceRetentionPolicy in the constructor. Dispose unhooks it,
        /// disposes it and sets it to null.
        /// </summary>
        [OptionalField]
        private RetentionPolicy<TRec> m_retentionPolicy;

        private RolloverMetrics m_rolloverMetrics = new RolloverMetrics();
        private FileShare m_share;

        /// <summary>
        /// Only subscribes here; the policy's timer does not run until Retention.TimeSpan is given
        /// a value.
        /// </summary>
        public ChainedIndexedSequentialFileStream()
        {
            m_retentionPolicy = new RetentionPolicy<TRec>();
            m_retentionPolicy.EnforceRetentionPolicy += OnEnforceRetentionPolicy;
        }

        public event NewInstanceHandler NewInstance;
        public event RetentionEnforcedHandler RetentionEnforced;

        public string Folder
        {
            get { return m_folder;  }
            set
            {
                m_folder = value;
            }
        }

        public string NameFormat
        {
            get { return m_NameFormat; }
            set { m_NameFormat = value; }
        }

        public RetentionPolicy<TRec> Retention
        {
            get { return m_retentionPolicy;  }
        }

        public RolloverMetrics Rollover
        {
            get { return m_rolloverMetrics;  }
            set { m_rolloverMetrics = value; }
        }

        /// <summary>
        /// The retention timer is unhooked and disposed first, so no enforcement pass starts while
        /// base.Dispose is disposing the segments.
        /// </summary>
        public override void Dispose()
        {
            if (m_retentionPolicy != null)
            {
                m_retentionPolicy.EnforceRetentionPolicy -= OnEnforceRetentionPolicy;
                m_retentionPolicy.Dispose();
                m_retentionPolicy = null;
            }
            NewInstance = null;
            RetentionEnforced = null;
            base.Dispose();
        }

        /// <summary>
        /// Only the selection of expired segments runs under the list lock; removing, closing and
        /// deleting them happen after that lock is released.
        /// </summary>
        public void OnEnforceRetentionPolicy(object sender, ElapsedEventArgs args)
        {
            List<IIndexedSequentialStream<TRec>> colExpiredStreams = null;
            lock (m_colStreams)
            {
                colExpiredStreams = m_colStreams.FindAll(Retention.Expired);

            }
            foreach (IIndexedSequentialStream<TRec> itemExpired in colExpiredStreams)
            {
                // Taken out of the chain first, so row lookups and writes stop reaching the
                // segment before subscribers hear of it and before it is closed.
                RemoveISStream(itemExpired);
                if (RetentionEnforced != null)
                    RetentionEnforced(this, new RetentionEnforcedArgs<TRec>(itemExpired));

                // Waits without limit until any reader or writer that still holds the segment has
                // finished, so no one is using it while its files are closed and deleted.
                itemExpired.Lock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    itemExpired.Close();
                    itemExpired.Delete();
                }
                finally
                {
                    itemExpired.Lock.ReleaseWriterLock();
                }
                // Dispose takes the writer lock itself and lets go of every hold the thread has
                // (ReleaseLock), so it runs after the lock above is released.
                itemExpired.Dispose();
            }
        }

        /// <summary>
        /// Loads every existing .idx file in the folder as one chain segment, in name order.
        /// The mode, access and share values given here are reused
        /// for new segments.
        /// </summary>
        public void Open(string folder, FileMode mode, FileAccess access, FileShare share)
        {
            // Kept so that later segments made by CreateNewInstance open with the same mode,
            // access and share.
            m_folder = folder;
            m_mode = mode;
            m_access = access;
            m_share = share;

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            // Names are times (NameFormat), so name order is the order the segments were made in;
            // Directory.GetFiles gives that order on NTFS only.
            var paths = Directory.GetFiles(folder, "*.idx", SearchOption.TopDirectoryOnly);
            Array.Sort(paths, StringComparer.Ordinal);
            foreach (var pathItem in paths)
            {
                // FileStreamPair.Open also opens the .dat file with the same base name, so each
                // .idx needs a matching data file.
                AddISStream(new IndexedSequentialStream<TRec>(FileStreamPair.Open(pathItem, m_mode, m_access, m_share)));
            }
        }
        /// <summary>
        /// An empty chain gets its first segment with reason First. Otherwise the last segment's
        /// length, record count and creation time are checked under its reader lock. For example,
        /// with Rollover.Count = 1000 and 1000 records in the last segment, the result is Records
        /// and a new segment is appended.
        /// </summary>
        protected override void CheckForRollover()
        {
            if (ChainedStreamCount == 0)
            {
                CreateNewInstance(RolloverMetrics.enumRolloverResult.First);
                return;
            }
            var stream = GetLastStream(false);
            try
            {
                var e = Rollover.ShouldRollover(stream.Length, stream.Count, stream.Created);
                if (e != RolloverMetrics.enumRolloverResult.None)
                {
                    CreateNewInstance(e);
                }
            }
            finally
            {
                stream.Lock.ReleaseReaderLock();
            }

        }

        private void CreateNewInstance(RolloverMetrics.enumRolloverResult reason)
        {
            // A chain opened with read access cannot grow, so a write that needs a new segment
            // fails here.
            if (m_access == FileAccess.Read)
                throw new Exception(@"Access denied. This chained file stream is read-only");

            // The name comes from local time in NameFormat. The existence check below stops a new
            // segment from reopening, and writing into, an older segment's files.
            string filename = Path.Combine(m_folder, DateTime.Now.ToString(NameFormat) + @".idx");
            if (File.Exists(filename))
                throw new Exception(@"ChainedIndexedSequentialFileStream needed to create a new chained instance, but the file [" + filename + @"] already existed.");
            AddISStream(new IndexedSequentialStream<TRec>(FileStreamPair.Open(filename, m_mode, m_access, m_share)));
            // Raised after the segment has been added, so handlers already see it as the last
            // stream.
            if (NewInstance != null) NewInstance(this, new NewInstanceEventArgs(reason));
        }
        #region Nested type: NewInstanceHandler

        public delegate void NewInstanceHandler(object sender, NewInstanceEventArgs args);

        #endregion

        #region Nested type: RetentionEnforcedHandler

        public delegate void RetentionEnforcedHandler(object sender, RetentionEnforcedArgs<TRec> args);

        #endregion
    }
}
