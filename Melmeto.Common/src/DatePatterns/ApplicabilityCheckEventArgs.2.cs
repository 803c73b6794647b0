namespace Melmeto.Common.DatePatterns
{
	using System;

	#region class ApplicabilityCheckEventArgs
	/// <summary>
	/// Provide a wrapper class to hold the event arguments for all applicabilty events.
	/// </summary>
	public class ApplicabilityCheckEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are set once in the constructor and exposed read-only, so every handler sees
		/// the same values.
		/// </summary>
		private object callbackValue;
		private DateTime checkTime;

		/// <summary>
		/// Constructs ApplicabilityCheckEventArgs
		/// with the given callback value and date to check applicability against.
		/// </summary>
		/// <param name="callbackValue">The callback value the applicability check was called on.</param>
		/// <param name="checkTime">The date to check applicability against.</param>
		public ApplicabilityCheckEventArgs(DateTime checkTime, object callbackValue)
		{
			this.callbackValue = callbackValue;
			this.checkTime = checkTime;
		}

		/// <summary>
		/// Holds the callback value the validity check was called on.
		/// </summary>
		public object CallbackValue { get { return this.callbackValue; } }

		/// <summary>
		/// Holds the date to check applicabilty against.
		/// </summary>
		public DateTime CheckTime { get { return this.checkTime; } }
	}
	#endregion
}
