using System;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Represent an error where a zip file's internal structure is invalid.
    /// </summary>
    public class InvalidZipStructureException : ZipException
    {
        /// <summary>
        /// This text is shared by every constructor that takes no message. It covers both a damaged
        /// archive and a file that was never a zip archive, because the structure check cannot tell
        /// the two apart.
        /// </summary>
        private const string m_defaultMessage = "The internal structure of the zip file is" +
            " invalid. The file may be corrupted, or it may not be a zip file.";
        

        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException.
        /// </summary>
        public InvalidZipStructureException() : base(m_defaultMessage) { }


        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException with a specific message.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        public InvalidZipStructureException(String message) : base(message) { }


        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException with a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public InvalidZipStructureException(AbstractFile zipFile)
            : base(m_defaultMessage, zipFile) { }


        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException with a specific message and a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public InvalidZipStructureException(String message, AbstractFile zipFile) 
            : base(message, zipFile) { }


        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException with a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public InvalidZipStructureException(AbstractFile zipFile, Exception inner)
            : base(m_defaultMessage, zipFile, inner) { }


        /// <summary>
        /// Initializes a new instance of InvalidZipStructureException with a specific message, a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public InvalidZipStructureException(String message, AbstractFile zipFile, Exception inner) 
            : base(message, zipFile, inner) { }
    }
}
