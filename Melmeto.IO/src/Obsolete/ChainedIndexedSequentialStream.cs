/*
 * Presents a list of IIndexedSequentialStream segments as one continuous record stream. Row
 * numbers run through the segments in list order, Count and Length are sums, and writes go to the
 * last segment. Every method here that reads or changes m_colStreams locks the list itself, and
 * each segment is guarded by its own ReaderWriterLock. GetFirstStream, GetLastStream and
 * GetStreamForRow return a segment with its reader or writer lock already taken, and each caller
 * here releases that lock in a finally block. Before a write, CheckForRollover runs under the list
 * lock so a derived class can append a new segment first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Melmeto.IO;

namespace Melmeto.IO.Obsolete
{
    [Serializable]
    [Obsolete]
    public class ChainedIndexedSequentialStream<TRec>: MarshalByRefObject, IIndexedSequentialStream<TRec>, IDisposable
        where TRec: class, new()
    {
        /// <summary>
        /// List order is chain order: index 0 holds the lowest rows, and the last entry receives
        /// all new records. Derived classes must lock this list when they touch it.
        /// </summary>
        protected List<IIndexedSequentialStream<TRec>> m_colStreams = new List<IIndexedSequentialStream<TRec>>();
        /// <summary>
        /// Copied onto each segment when it is added and again whenever the property is set, so all
        /// segments share one serializer.
        /// </summary>
        private XmlSerializer m_serializer;

        public ChainedIndexedSequentialStream()
        {
        }

        public ChainedIndexedSequentialStream(Stream stmIndex, Stream stmData)
        {
            AddISStream(new IndexedSequentialStream<TRec>(new StreamPair(stmIndex, stmData)));
        }

        public ChainedIndexedSequentialStream(List<StreamPair> stmPairs)
        {
            foreach (StreamPair PairItem in stmPairs)
            {
                AddISStream(new IndexedSequentialStream<TRec>(PairItem));
            }
        }


        /// <summary>
        /// Appends at the end of the chain, so a new segment's rows follow every existing row.
        /// </summary>
        protected IIndexedSequentialStream<TRec> AddISStream(IIndexedSequentialStream<TRec> isstm)
        {
            lock (m_colStreams)
            {
                m_colStreams.Add(isstm);
                isstm.Serializer = Serializer;
                return isstm;
            }
        }

        protected void RemoveISStream(IIndexedSequentialStream<TRec> isstm)
        {
            lock (m_colStreams)
            {
                m_colStreams.Remove(isstm);
            }
        }

        /// <summary>
        /// Disposes every segment and empties the list. The list object itself stays, so later
        /// calls see an empty chain rather than null.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_colStreams != null)
            {
                lock (m_colStreams)
                {
                    foreach (var isstreamItem in m_colStreams)
                    {
                        isstreamItem.Dispose();
                    }
                    m_colStreams.Clear();
                }
            }

        }

        public override object InitializeLifetimeService()
        {
            return Common.LifetimeManagement.DefaultPattern(this, base.InitializeLifetimeService());
        }

        #region IIndexedSequentialStream<TRec> Members

        public int ChainedStreamCount
        {
            get
            {
                lock (m_colStreams)
                {
                    return m_colStreams.Count;
                }
            }
        }

        public XmlSerializer Serializer
        {
            get { return m_serializer;  }
            set
            {
                m_serializer = value;
                lock (m_colStreams)
                {
                    foreach (var item in m_colStreams)
                    {
                        item.Serializer = Serializer;
                    }
                }
            }
        }
        /// <summary>
        /// The segment's lock is taken while the list lock is held, so a writer holding the last
        /// segment blocks every list operation until it lets go. The caller must release the
        /// matching reader or writer lock. The method throws on an empty chain.
        /// </summary>
        protected IIndexedSequentialStream<TRec> GetLastStream(bool fForWrite)
        {
            lock (m_colStreams)
            {
                if (m_colStreams.Count == 0)
                {
                    throw new ArgumentOutOfRangeException("Count", @"There are no streams available for ChainedIndexedSequentialStream");
                }
                if (fForWrite)
                {
                    m_colStreams[m_colStreams.Count - 1].Lock.AcquireWriterLock(Timeout.Infinite);
                }
                else
                {
                    m_colStreams[m_colStreams.Count - 1].Lock.AcquireReaderLock(Timeout.Infinite);
                }

                return m_colStreams[m_colStreams.Count - 1];
            }
        }

        protected IIndexedSequentialStream<TRec> GetFirstStream(bool fForWrite)
        {
            lock (m_colStreams)
            {
                if (m_colStreams.Count == 0)
                {
                    throw new ArgumentOutOfRangeException("Count", @"There are no streams available for ChainedIndexedSequentialStream");
                }
                if (fForWrite)
                {
                    m_colStreams[0].Lock.AcquireWriterLock(Timeout.Infinite);
                }
                else
                {
                    m_colStreams[0].Lock.AcquireReaderLock(Timeout.Infinite);
                }

                return m_colStreams[0];
            }
        }

        /// <summary>
        /// Turns a chain row into a segment-local row through the ref parameter. For example, with
        /// segments of 10 and 5 records and row 12: 12 is not below 10, so row becomes 2; 2 is
        /// below 5, so the second segment is returned with local row 2. A row past the end returns
        /// null.
        /// </summary>
        protected IIndexedSequentialStream<TRec> GetStreamForRow(ref int row, bool fForWrite)
        {
            lock (m_colStreams)
            {
                foreach (var streamItem in m_colStreams)
                {
                    if (row < streamItem.Count)
                    {
                        if (fForWrite)
                        {
                            streamItem.Lock.AcquireWriterLock(Timeout.Infinite);
                        }
                        else
                        {
                            streamItem.Lock.AcquireReaderLock(Timeout.Infinite);
                        }

                        return streamItem;
                    }

                    row -= streamItem.Count;
                }
            }
            return null;
        }

        /// <summary>
        /// Taken from the first segment and read under its reader lock. It throws on an empty
        /// chain, as Modified does.
        /// </summary>
        public DateTime Created
        {
            get
            {
                var stream = GetFirstStream(false);
                try
                {
                    return stream.Created;
                }
                finally
                {
                    stream.Lock.ReleaseReaderLock();
                }
            }
        }

        public DateTime Modified
        {
            get
            {
                var stream = GetLastStream(false);
                try
                {
                    return stream.Modified;
                }
                finally
                {
                    stream.Lock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// No lock covers the whole chain; callers here lock single segments through the Get
        /// methods instead.
        /// </summary>
        public ReaderWriterLock Lock
        {
            get { throw new NotImplementedException(@"Doesn't make sense to lock the entire chained collection"); }
        }

        public int Count
        {
            get
            {
                lock (m_colStreams)
                {
                    return m_colStreams.Sum(isamStream => isamStream.Count);
                }
            }
        }

        public long Length
        {
            get
            { 
                lock (m_colStreams)
                {
                    return m_colStreams.Sum(isamStream => isamStream.Length);
                }
            }
        }

        public void Flush()
        {
            lock (m_colStreams)
            {
                foreach (IIndexedSequentialStream<TRec> item in m_colStreams)
                {
                    item.Flush();
                }
            }
        }

        public void Close()
        {
            lock (m_colStreams)
            {
                foreach (var item in m_colStreams)
                {
                    item.Close();
                }
            }
        }

        /// <summary>
        /// Each segment's storage is deleted before the list is cleared; the segments are not
        /// disposed here.
        /// </summary>
        public void Delete()
        {
            lock (m_colStreams)
            {
                foreach (IIndexedSequentialStream<TRec> iiss in m_colStreams)
                {
                    iiss.Delete();
                }
                m_colStreams.Clear();
            }
        }

        public void ReadIndexRecord(IndexRecord<TRec> idx)
        {
            throw new NotImplementedException("ReadIndexRecord(IndexRecord<TRec> idx) in ChainedIndexedSequentialStream");
        }

        /// <summary>
        /// Returns null instead of throwing when the row lies beyond the last segment.
        /// </summary>
        public IndexRecord<TRec> ReadIndexRecord(int row)
        {
            var stream = GetStreamForRow(ref row, false);

            if (stream != null) try
            {
                return stream.ReadIndexRecord(row);
            }
            finally
            {
                stream.Lock.ReleaseReaderLock();
            }
            return null;
        }

        protected virtual void CheckForRollover()
        {
            //noop
        }

        /// <summary>
        /// The list lock is released between the rollover check and GetLastStream, so the record
        /// goes to whichever segment is last at that moment.
        /// </summary>
        public IndexRecord<TRec> ReserveIndex(TRec rec)
        {
            lock (m_colStreams)
            {
                CheckForRollover();
            }
            var stream = GetLastStream(true);
            try
            {
                return stream.ReserveIndex(rec);
            }
            finally
            {
                stream.Lock.ReleaseWriterLock();
            }
        }
        public TRec ReadRecord(int row)
        {
            var stream = GetStreamForRow(ref row, false);

            if (stream != null) try
            {
                return stream.ReadRecord(row);
            }
            finally
            {
                stream.Lock.ReleaseReaderLock();
            }

            // TRec is constrained to a class, so this is null.
            return default(TRec);
        }


        public IndexRecord<TRec> WriteRecord(TRec rec)
        {
            lock (m_colStreams)
            {
                CheckForRollover();
            }
            var stream = GetLastStream(true);
            try
            {
                return stream.WriteRecord(rec);
            }
            finally
            {
                stream.Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Writes to the segment recorded in the index record, without taking that segment's lock
        /// here.
        /// </summary>
        public void WriteIndexRecord(IndexRecord<TRec> idx)
        {
            idx.ISStream.WriteIndexRecord(idx);
        }

        public void WriteRecord(IndexRecord<TRec> idx)
        {
            idx.ISStream.WriteRecord(idx);
        }

        /// <summary>
        /// Adds the record counts of all segments before idx.ISStream to the local row. For
        /// example, with segment counts 10 and 5 and an index record in the second segment with Row
        /// 3, the result is 13. If idx.ISStream is not in the chain, every segment's count is
        /// added.
        /// </summary>
        public int NormalizedRow(IndexRecord<TRec> idx)
        {
            int nResult;
            if (!idx.Row.HasValue) throw new ArgumentNullException("Row", @"NormalizedRow must have row set in the index record");

            nResult = 0;

            lock (m_colStreams)
            {
                foreach (var stream in m_colStreams)
                {
                    if (stream.Equals(idx.ISStream))
                        break;
                    nResult += stream.Count;
                }
            }
            return idx.Row.Value + nResult;
        }

        #endregion
    }
}
