using System;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Represent an error where the data of a zip file item cannot be decrypted because the 
    /// supplied decryption password is invalid.
    /// </summary>
    public class InvalidDecryptionPasswordException : ZipException
    {
        /// <summary>
        /// This text is shared by every constructor that takes no message, so an error raised
        /// without one still gives the same wording whether or not a zip file is attached. Changing
        /// it changes what all those callers report.
        /// </summary>
        private const string m_defaultMessage = "The data could not be decrypted with the" +
            " supplied decryption password.";

        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException.
        /// </summary>
        public InvalidDecryptionPasswordException() : base(m_defaultMessage) { }


        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException with a specific 
        /// message.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        public InvalidDecryptionPasswordException(String message) : base(message) { }


        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException with a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public InvalidDecryptionPasswordException(AbstractFile zipFile) : base(m_defaultMessage, zipFile) { }


        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException with a specific message and a reference 
        /// to the zip file that the exception occured in.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        public InvalidDecryptionPasswordException(String message, AbstractFile zipFile) : base(message, zipFile) { }


        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException with a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public InvalidDecryptionPasswordException(AbstractFile zipFile, Exception inner)
            : base(m_defaultMessage, zipFile, inner) { }


        /// <summary>
        /// Initializes a new instance of InvalidDecryptionPasswordException with a specific message, a reference 
        /// to the zip file that the exception occured in, and the exception that was being handled before
        /// this exception was thrown.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="zipFile">The zip file thas was being processed when the error took place.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public InvalidDecryptionPasswordException(String message, AbstractFile zipFile, Exception inner) 
            : base(message, zipFile, inner) { }
    }
}
