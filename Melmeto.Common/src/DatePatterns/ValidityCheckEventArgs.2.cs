namespace Melmeto.Common.DatePatterns
{
	using System;
	#region class ValidityCheckEventArgs
	/// <summary>
	/// Provide a wrapper class to hold the event arguments for all validity events.
	/// </summary>
	public class ValidityCheckEventArgs : EventArgs
	{
		/// <summary>
		/// Set only in the constructor; the read-only property keeps handlers from replacing it.
		/// </summary>
		private object callbackValue;

		/// <summary>
		/// Constructs ValidityCheckEventArgs
		/// with the given callback value.
		/// </summary>
		/// <param name="callbackValue">The callback value the validity check was called on.</param>
		public ValidityCheckEventArgs(object callbackValue)
		{
			this.callbackValue = callbackValue;
		}

		/// <summary>
		/// Holds the callback value the validity check was called on.
		/// </summary>
		public object CallbackValue { get { return this.callbackValue; } }
	}
	#endregion
}
