#region

using System;
using Melmeto.Common;

#endregion

namespace Melmeto.Messaging.Store.E2007
{
    #region  Public Exceptions

    /// <summary>
    ///   The exception that is thrown when an Exchange connectivity cannot be
    ///   determined using the Autodiscover service
    /// </summary>
    public class ExchangeAutodiscoverException : MelmetoException
    {
        #region public

        /// <summary>
        ///   Initializes a new instance of the ExchangeAutodiscoverException class
        /// </summary>
        public ExchangeAutodiscoverException()
        {
        }

        /// <summary>
        ///   Initializes a new instance of the ExchangeAutodiscoverException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        public ExchangeAutodiscoverException(string message) : base(message)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the ExchangeAutodiscoverException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception</param>
        public ExchangeAutodiscoverException(string message, Exception innerException) : base(message, innerException)
        {
        }

        #endregion
    }

    /// <summary>
    ///   The exception that is thrown when the requested message cannot be located in the mailbox
    /// </summary>
    public class MessageNotFoundException : MelmetoException
    {
        /// <summary>
        ///   Initializes a new instance of the MessageNotFoundException class
        /// </summary>
        public MessageNotFoundException()
        {
        }

        /// <summary>
        ///   Initializes a new instance of the MessageNotFoundException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        public MessageNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the MessageNotFoundException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception</param>
        public MessageNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    ///   The exception that is thrown when the update of Email Message fails, for example it could happen
    ///   if you are trying to update email stored in users mailbox with permission on message save denied.
    /// </summary>
    public class UnableToUpdateMessageException : MelmetoException
    {
        /// <summary>
        ///   Initializes a new instance of the UnableToUpdateMessageException class
        /// </summary>
        public UnableToUpdateMessageException()
        {
        }

        /// <summary>
        ///   Initializes a new instance of the UnableToUpdateMessageException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        public UnableToUpdateMessageException(string message) : base(message)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the UnableToUpdateMessageException class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception</param>
        public UnableToUpdateMessageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    ///   The exception that is thrown when there is problem with connecting to the Exchange Server
    ///   for example URL property of Exchange Store object points to non-existing host
    /// </summary>
    public class ExchangeConnectionError : MelmetoException
    {
        /// <summary>
        ///   Initializes a new instance of the ExchangeConnectionError class
        /// </summary>
        public ExchangeConnectionError()
        {
        }

        /// <summary>
        ///   Initializes a new instance of the ExchangeConnectionError class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        public ExchangeConnectionError(string message) : base(message)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the ExchangeConnectionError class
        /// </summary>
        /// <param name="message">The message that describes the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception</param>
        public ExchangeConnectionError(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    #endregion
}
