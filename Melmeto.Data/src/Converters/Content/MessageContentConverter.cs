/*
 * Defines an abstract stream-to-stream content conversion that holds a source and a target
 * encoding for subclasses, and rejects a null for either at construction. The two-argument Convert
 * passes null options to the abstract three-argument overload, so every subclass must accept null
 * options.
 */
using System;
using System.IO;
using System.Text;
using Melmeto.Messaging;

namespace Melmeto.Data.Converters.Content
{
    public abstract class MessageContentConverter
    {
        private readonly Encoding m_SourceEncoding;
        private readonly Encoding m_TargetEncoding;

        /// <summary>
        /// One encoding serves as both source and target.
        /// </summary>
        protected MessageContentConverter(Encoding encoding)
            : this(encoding, encoding)
        { }

        protected MessageContentConverter(Encoding sourceEncoding, Encoding targetEncoding)
        {
            if (sourceEncoding == null) { throw new ArgumentNullException("sourceEncoding"); }
            if (targetEncoding == null) { throw new ArgumentNullException("targetEncoding"); }

            m_SourceEncoding = sourceEncoding;
            m_TargetEncoding = targetEncoding;
        }

        protected Encoding SourceEncoding
        {
            get { return m_SourceEncoding; }
        }

        protected Encoding TargetEncoding
        {
            get { return m_TargetEncoding; }
        }

        public void Convert(Stream sourceStream, Stream destinationStream)
        {
            Convert(sourceStream, destinationStream, null);
        }

        public abstract void Convert(Stream sourceStream, Stream destinationStream, IConvertibleMessageOptions options);
    }
}
