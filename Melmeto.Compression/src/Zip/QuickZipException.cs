using System;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Represents a attempt to use quicker means of performing an operation on zip files that
    /// failed, and we will instead be compensated to use a slower method.
    /// </summary>
    public class QuickZipException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of QuickZipException with a specific message.
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        public QuickZipException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of QuickZipException with a specific message, and an inner exception
        /// </summary>
        /// <param name="message">The description of the exception.</param>
        /// <param name="inner">The exception that was being handled before this exception was thrown.</param>
        public QuickZipException(string message, Exception inner) : base(message, inner) { }
    }
}
