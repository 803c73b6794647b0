using System;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Represents IO errors that occur while reading from, or writing to, a zip file.
    /// It adds a reference to the owning zip file to the standard IOException.
    /// </summary>
    public class ZipIOException : ZipException
    {
        /// <summary>
        /// This text is shared by every constructor that takes no message. A caller that only has
        /// an inner exception and the zip file still gets a readable message from the overload
        /// taking a file and an inner exception.
        /// </summary>
        private const string m_defaultMessage = "An IO exception occurred while reading from or" +
            " writing to the zip file.";
        

        /// <summary>
        /// Initializes a new instance of ZipIOException.
        /// </summary>
        public ZipIOException() : base(m_defaultMessage) { }


        /// <summary>
        /// Initializes a new instance of ZipIOException with a specific message.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        public ZipIOException(String message) : base(message) { }


        /// <summary>
        /// Initializes a new instance of ZipIOException with a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public ZipIOException(AbstractFile zipFile) : base(m_defaultMessage, zipFile) { }


        /// <summary>
        /// Initializes a new instance of ZipIOException with a specific message and a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public ZipIOException(String message, AbstractFile zipFile) : base(message, zipFile) { }


        /// <summary>
        /// Initializes a new instance of ZipIOException with a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public ZipIOException(AbstractFile zipFile, Exception inner)
            : base(m_defaultMessage, zipFile, inner) { }


        /// <summary>
        /// Initializes a new instance of ZipIOException with a specific message, a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public ZipIOException(String message, AbstractFile zipFile, Exception inner) 
            : base(message, zipFile, inner) { }
    }
}
