/*
 * Stores records across the two streams of a StreamPair. The index stream holds one fixed-size
 * entry per row, and the data stream holds each record serialized as XML. The entry size is fixed
 * at construction from the record type's IndexRecordValue attributes, so a row's entry lies at row
 * × entry size and Count is the index length divided by that size. Writing a record appends its
 * XML to the data stream first and then writes the entry pointing at it. A reserved row has an
 * entry with DataOffset -1 and no data until WriteRecord(IndexRecord) fills it. _syncObject
 * serializes appends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Melmeto.IO.Obsolete;

namespace Melmeto.IO
{
    /// <summary>
    /// An indexed sequential stream over a pair of streams. Each index entry is the record data's
    /// offset (Int64) and length (Int32) in the data stream, followed by the values of the record's
    /// properties marked with IndexRecordKey / IndexRecordValue, in IndexPosition order. Each record's
    /// data is its XML.
    /// </summary>
    [Serializable]
    public class IndexedSequentialStream<TRec> : MarshalByRefObject, IIndexedSequentialStream<TRec>
        where TRec : class, new()
    {
        /// <summary>
        /// This is the fixed part of every entry: the Int64 data offset plus the Int32 data length,
        /// 12 bytes in all.
        /// </summary>
        private const int HeaderSize = sizeof(long) + sizeof(int);

        private readonly object _syncObject = new object();
        private readonly StreamPair m_pair;
        private readonly IndexRecordValue[] m_values;
        private readonly int m_entrySize;
        private XmlSerializer m_serializer;

        public IndexedSequentialStream(StreamPair pair)
        {
            if (pair == null)
            {
                throw new ArgumentNullException("pair");
            }
            m_pair = pair;
            m_values = GetIndexValues();
            // For example, values whose SizeOf is 4 and 8 give 12 + 12 = 24 bytes per entry, so
            // row 3 starts at byte 72 of the index.
            m_entrySize = HeaderSize + m_values.Sum(value => value.SizeOf);
        }

        public XmlSerializer Serializer
        {
            // The serializer is built from TRec on first use. Setting it to null makes the next
            // read build a default one again.
            get { return m_serializer ?? (m_serializer = new XmlSerializer(typeof(TRec))); }
            set { m_serializer = value; }
        }

        public DateTime Created
        {
            get { return m_pair.Created; }
        }

        public DateTime Modified
        {
            get { return m_pair.Modified; }
        }

        public ReaderWriterLock Lock
        {
            get { return m_pair.Lock; }
        }

        public int Count
        {
            // The division truncates, so a partly written trailing entry is not counted as a row.
            get { return (int)(m_pair.Index.Length / m_entrySize); }
        }

        public long Length
        {
            get { return m_pair.Index.Length + m_pair.Data.Length; }
        }

        public void Flush()
        {
            m_pair.Flush();
        }

        public void Close()
        {
            m_pair.Close();
        }

        public void Delete()
        {
            m_pair.Delete();
        }

        public void Dispose()
        {
            m_pair.Dispose();
        }

        public void ReadIndexRecord(IndexRecord<TRec> idx)
        {
            if (!idx.Row.HasValue)
            {
                throw new ArgumentNullException("Row", @"ReadIndexRecord must have row set in the index record");
            }
            var row = idx.Row.Value;
            // Rows outside 0 to Count - 1 are rejected before any read takes place.
            if (row < 0 || row >= Count)
            {
                throw new ArgumentOutOfRangeException("Row");
            }
            var entry = new byte[m_entrySize];
            // The long cast keeps row × entry size from overflowing int when the index is large.
            if (m_pair.Index.ReadAt((long)row * m_entrySize, entry, 0, entry.Length) != entry.Length)
            {
                throw new EndOfStreamException();
            }
            using (var reader = new BinaryReader(new MemoryStream(entry)))
            {
                idx.DataOffset = reader.ReadInt64();
                idx.DataLength = reader.ReadInt32();
                // Only the indexed properties are filled; every other property keeps the value a
                // new TRec gives it.
                var record = new TRec();
                foreach (var value in m_values)
                {
                    value.Deserialize(reader, record);
                }
                idx.Record = record;
            }
            idx.ISStream = this;
        }

        public IndexRecord<TRec> ReadIndexRecord(int row)
        {
            var idx = new IndexRecord<TRec> { Row = row };
            ReadIndexRecord(idx);
            return idx;
        }

        public IndexRecord<TRec> ReserveIndex(TRec rec)
        {
            lock (_syncObject)
            {
                // Row = Count takes the next free row, and the lock keeps two callers from taking
                // the same one. DataOffset stays -1 from the IndexRecord constructor, so the row
                // reads as having no data.
                var idx = new IndexRecord<TRec> { Row = Count, Record = rec, ISStream = this };
                WriteIndexRecord(idx);
                return idx;
            }
        }

        public TRec ReadRecord(int row)
        {
            var idx = ReadIndexRecord(row);
            if (!idx.HasData)
            {
                return null;
            }
            // Exactly DataLength bytes are read from DataOffset. If fewer come back, the data part
            // ends early and the method throws.
            var data = new byte[idx.DataLength];
            if (m_pair.Data.ReadAt(idx.DataOffset, data, 0, data.Length) != data.Length)
            {
                throw new EndOfStreamException();
            }
            using (var stream = new MemoryStream(data))
            {
                return (TRec)Serializer.Deserialize(stream);
            }
        }

        public IndexRecord<TRec> WriteRecord(TRec rec)
        {
            lock (_syncObject)
            {
                // The next row is chosen the same way as in ReserveIndex, under the same lock. The
                // Monitor lock is reentrant, so the inner WriteRecord can take it again.
                var idx = new IndexRecord<TRec> { Row = Count, Record = rec, ISStream = this };
                WriteRecord(idx);
                return idx;
            }
        }

        public void WriteIndexRecord(IndexRecord<TRec> idx)
        {
            if (!idx.Row.HasValue)
            {
                throw new ArgumentNullException("Row", @"WriteIndexRecord must have row set in the index record");
            }
            var entry = new MemoryStream(m_entrySize);
            using (var writer = new BinaryWriter(entry))
            {
                writer.Write(idx.DataOffset);
                writer.Write(idx.DataLength);
                foreach (var value in m_values)
                {
                    // A null record writes zeros in place of each value, which keeps the entry at
                    // its fixed size.
                    if (idx.Record != null)
                    {
                        value.Serialize(writer, idx.Record);
                    }
                    else
                    {
                        writer.Write(new byte[value.SizeOf]);
                    }
                }
                writer.Flush();
                lock (_syncObject)
                {
                    // This runs inside the using block because disposing the writer closes entry,
                    // after which its Length can no longer be read. GetBuffer can return more than
                    // the content, so only entry.Length bytes are written.
                    m_pair.Index.WriteAt((long)idx.Row.Value * m_entrySize, entry.GetBuffer(), 0, (int)entry.Length);
                    m_pair.Index.Flush();
                }
            }
        }

        public void WriteRecord(IndexRecord<TRec> idx)
        {
            byte[] data;
            using (var stream = new MemoryStream())
            {
                // The record is serialized before the lock is taken, so the XML work does not hold
                // up other writers.
                Serializer.Serialize(stream, idx.Record);
                data = stream.ToArray();
            }
            lock (_syncObject)
            {
                // The position that WriteAt returns becomes the entry's DataOffset. The data is
                // flushed before the entry pointing at it is written.
                idx.DataOffset = m_pair.Data.WriteAt(-1, data, 0, data.Length);
                idx.DataLength = data.Length;
                m_pair.Data.Flush();
                idx.ISStream = this;
                WriteIndexRecord(idx);
            }
        }

        public int NormalizedRow(IndexRecord<TRec> idx)
        {
            if (!idx.Row.HasValue)
            {
                throw new ArgumentNullException("Row", @"NormalizedRow must have row set in the index record");
            }
            // A single stream needs no row mapping, so the normalized row is the row itself.
            return idx.Row.Value;
        }

        public override object InitializeLifetimeService()
        {
            // Hands the remoting lease to Common.LifetimeManagement.DefaultPattern, given this
            // stream and the lease the base class would use.
            return Common.LifetimeManagement.DefaultPattern(this, base.InitializeLifetimeService());
        }

        /// <summary>
        /// The record type's key and index values in IndexPosition order; a value without a
        /// serialization type is stored as its property's type.
        /// </summary>
        private static IndexRecordValue[] GetIndexValues()
        {
            var values = new List<IndexRecordValue>();
            foreach (var property in typeof(TRec).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                foreach (IndexRecordValue value in property.GetCustomAttributes(typeof(IndexRecordValue), true))
                {
                    value.PropInfo = property;
                    // An attribute whose type is still IndexRecordValue is treated as having no
                    // type set, so the property's own type is used instead.
                    if (value.SerializationType == typeof(IndexRecordValue))
                    {
                        value.SerializationType = property.PropertyType;
                    }
                    values.Add(value);
                }
            }
            // OrderBy is stable, so values with the same IndexPosition keep the order in which
            // they were found.
            return values.OrderBy(value => value.IndexPosition).ToArray();
        }
    }
}
