using System;

using Melmeto.Common;
using Melmeto.Diagnostics.Exceptions;

namespace Melmeto.Messaging.Store.E2007
{
	/// <summary>
	/// This exception is thrown when the Store fails to delete a Message object.
	/// </summary>
	/// <seealso cref="MelmetoException"></seealso>
	public class UnableToDeleteMessageException : MelmetoException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnableToDeleteMessageException"/> class.
		/// </summary>
		public UnableToDeleteMessageException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UnableToDeleteMessageException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public UnableToDeleteMessageException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UnableToDeleteMessageException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public UnableToDeleteMessageException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
