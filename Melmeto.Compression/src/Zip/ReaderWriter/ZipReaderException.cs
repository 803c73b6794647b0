/*
 * Reports a failure while reading an archive. The message and inner exception go to the Exception
 * base, and private copies are also kept, with a null or empty message stored as an empty string.
 */
using System;

namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipReaderException : Exception
    {
        private Exception m_innerException;
        private string m_message;


        public ZipReaderException(string message) : this(message, (Exception)null)
        {
        }

        public ZipReaderException(string message, Exception innerException) : base(message, innerException)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_message = string.Empty;
            }
            else
            {
                m_message = message;
            }
            m_innerException = innerException;
        }
    }
}
