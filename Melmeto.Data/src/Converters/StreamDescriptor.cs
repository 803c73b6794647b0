/*
 * Pairs a location string with either a stream or an exception, depending on the constructor used;
 * the image and PDF parsers mark their image streams with LeafNode.
 */
using System;
using System.IO;

namespace Melmeto.Data.Converters
{
    public class StreamDescriptor
    {
        public StreamDescriptor(Stream stream, string location)
        {
            Location = location;
            Stream = stream;
        }

        public StreamDescriptor(Exception ex, string location)
        {
            Location = location;
            Exception = ex;
        }

        public string Location { get; set; }

        public Stream Stream { get; set; }

        public Exception Exception { get; set; }

        internal bool LeafNode { get; set; }
    }
}
