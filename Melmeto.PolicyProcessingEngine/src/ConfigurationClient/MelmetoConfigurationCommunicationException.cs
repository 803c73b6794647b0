/*
 * Signals that the configuration service could not be found or reached; it can carry the
 * underlying cause as an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Melmeto.PolicyProcessingEngine.ConfigurationClient
{
	/// <summary>
	/// Thrown when the configuration service cannot be found or reached.
	/// </summary>
	[Serializable]
	public class MelmetoConfigurationCommunicationException : Exception
	{
		public MelmetoConfigurationCommunicationException(string message)
			: base(message)
		{
		}

		public MelmetoConfigurationCommunicationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Used when the exception is deserialized, so that the Exception fields saved by the
		/// serializer come back.
		/// </summary>
		protected MelmetoConfigurationCommunicationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
