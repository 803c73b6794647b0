using System;

using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Exception thrown when a connection string lacks a required property.
	/// </summary>
	internal class InvalidConnectionStringException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidConnectionStringException"/> class.
		/// </summary>
		/// <param name="parameter">Name of the offending property.</param>
		/// <param name="message">Exception Message.</param>
		public InvalidConnectionStringException(string parameter, string message)
			: base(message)
		{
			// Holds the lower-cased property name that failed validation.
			ParameterName = parameter;
		}

		/// <summary>
		/// Gets or sets the name of the offending property.
		/// </summary>
		[PublicAPI]
		public string ParameterName { get; set; }
	}
}
