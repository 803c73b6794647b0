/*
 * Reports a failure while writing an archive. It is shaped like ZipReaderException: it passes the
 * message and inner exception to the base Exception and keeps private copies, with a null or empty
 * message stored as an empty string.
 */
using System;

namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipWriterException : Exception
    {
            private Exception m_innerException;
            private string m_message;


            public ZipWriterException(string message) : this(message, (Exception)null)
            {
            }

            public ZipWriterException(string message, Exception innerException) : base(message, innerException)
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
