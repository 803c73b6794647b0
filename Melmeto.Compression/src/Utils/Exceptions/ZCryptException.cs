using System;

namespace Melmeto.Compression.Utils.Exceptions
{
	/// <summary>
	/// Exception thrown when a cryptography error is encountered.
	/// </summary>
	internal class ZCryptException : Exception
	{
		/// <summary>
		/// Creates a new instance of this exception.
		/// </summary>
		/// <param name="message">
		/// The exception message.
		/// </param>
		public ZCryptException(string message)
			: base(message)
		{
		}
	}
}
