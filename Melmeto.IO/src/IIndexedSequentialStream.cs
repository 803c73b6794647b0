using System;
using System.Threading;
using System.Xml.Serialization;

namespace Melmeto.IO
{
    /// <summary>
    /// A store of records of one type: an index of fixed-size entries (one per row, holding where the
    /// record's data lies and the record's key and index values) and a data part holding each record
    /// as XML.
    /// </summary>
    public interface IIndexedSequentialStream<TRec> : IDisposable
        where TRec : class, new()
    {
        /// <summary>
        /// Writes and reads the records' data.
        /// </summary>
        XmlSerializer Serializer { get; set; }

        DateTime Created { get; }

        DateTime Modified { get; }

        /// <summary>
        /// Held by the callers around each use of the stream.
        /// </summary>
        ReaderWriterLock Lock { get; }

        /// <summary>
        /// The number of rows.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The bytes taken by index and data.
        /// </summary>
        long Length { get; }

        void Flush();

        void Close();

        /// <summary>
        /// Removes the stream's backing storage.
        /// </summary>
        void Delete();

        /// <summary>
        /// Reads the index entry of idx.Row into idx.
        /// </summary>
        void ReadIndexRecord(IndexRecord<TRec> idx);

        IndexRecord<TRec> ReadIndexRecord(int row);

        /// <summary>
        /// Adds a row for the record without writing its data; WriteRecord(IndexRecord) writes it later.
        /// </summary>
        IndexRecord<TRec> ReserveIndex(TRec rec);

        /// <summary>
        /// The record of the row, or null while its row is only reserved.
        /// </summary>
        TRec ReadRecord(int row);

        /// <summary>
        /// Appends the record as a new row.
        /// </summary>
        IndexRecord<TRec> WriteRecord(TRec rec);

        /// <summary>
        /// Rewrites the index entry of idx.Row from idx.
        /// </summary>
        void WriteIndexRecord(IndexRecord<TRec> idx);

        /// <summary>
        /// Writes the data of idx.Record and points the row's index entry at it.
        /// </summary>
        void WriteRecord(IndexRecord<TRec> idx);

        /// <summary>
        /// The row of idx across all the streams it is part of.
        /// </summary>
        int NormalizedRow(IndexRecord<TRec> idx);
    }
}
