/*
 * Serializable exception types, all marked Obsolete; the user variants pass a caption as the
 * exception message and keep a separate Explanation that their ToString returns.
 */
using System;
using System.Runtime.Serialization;

namespace Melmeto.Common
{
	[Serializable]
	[Obsolete]
	public class MelmetoException : Exception
	{
		public MelmetoException() { }
		public MelmetoException(string message) : base(message) { }
		protected MelmetoException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		public MelmetoException(string message, Exception innerException) : base(message, innerException) { }
	}

	[Serializable]
	[Obsolete]
	public class MelmetoUserException : MelmetoException
	{
		public MelmetoUserException(string caption, string explanation) : base(caption) { Explanation = explanation; }
		public MelmetoUserException(string caption) : base(caption) { }
		protected MelmetoUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public string Explanation { get; protected set; }

		/// <summary>
		/// Returns only Explanation, so logging shows neither message nor stack trace, and null
		/// when the caption-only constructor was used.
		/// </summary>
		public override string ToString()
		{
			return Explanation;
		}
	}

	[Serializable]
	[Obsolete]
	public class MelmetoFriendlyUserException : MelmetoUserException
	{
		/// <summary>
		/// Calls the caption-only base constructor and sets Explanation itself, which the protected
		/// setter allows.
		/// </summary>
		public MelmetoFriendlyUserException(string caption, string explanation) : base(caption) { Explanation = explanation; }
		protected MelmetoFriendlyUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override string ToString()
		{
			return Explanation;
		}
	}
}
