using System;

namespace Melmeto.IO
{
    /// <summary>
    /// One row's index entry: the record it belongs to, where the record's data lies in the data part,
    /// and the stream holding it.
    /// </summary>
    [Serializable]
    public class IndexRecord<TRec>
        where TRec : class, new()
    {
        public IndexRecord()
        {
            DataOffset = -1;
        }

        /// <summary>
        /// The row within ISStream; null until the entry is written or read.
        /// </summary>
        public int? Row { get; set; }

        /// <summary>
        /// The stream holding the row.
        /// </summary>
        public IIndexedSequentialStream<TRec> ISStream { get; set; }

        /// <summary>
        /// The record; when read from the index only, it holds only the key and index values.
        /// </summary>
        public TRec Record { get; set; }

        /// <summary>
        /// Where the record's data starts in the data part; -1 while the row is only reserved.
        /// </summary>
        public long DataOffset { get; set; }

        /// <summary>
        /// The length of the record's data.
        /// </summary>
        public int DataLength { get; set; }

        /// <summary>
        /// Whether the record's data has been written.
        /// </summary>
        public bool HasData
        {
            get { return DataOffset >= 0; }
        }
    }
}
