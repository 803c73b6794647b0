using System;

using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Exception thrown when Aggregation.Start() fails.
	/// </summary>
	[Serializable]
	public class AggregationException : Exception
	{
		/// <summary>
		/// Default
		/// </summary>
		[PublicAPI]
		public AggregationException()
		{
		}

		/// <param name="message">Exception Message.</param>
		[PublicAPI]
		public AggregationException(string message)
			: base(message)
		{
		}

		/// <param name="message">Exception Message.</param>
		/// <param name="inner">Inner Exception.</param>
		[PublicAPI]
		public AggregationException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
