namespace Melmeto.Connectors.OutlookSettings
{
	using System;

	/// <summary>
	/// Represents a resource which has been placed on the processing pipeline
	/// but has not yet been assembled for the copy on the connector client
	/// </summary>
	/// <remarks>
	/// This object is intended to be stored in a transaction
	/// collection of some sort to be called back upon
	/// </remarks>
	internal class PipelineTransaction
	{
		/// <summary>
		/// Holds the pipeline transaction's Outlook User
		/// </summary>
		private OutlookUser _user;
		/// <summary>
		/// The time the entry was cached, not when it was last accessed; the stale-user check
		/// measures its age from this time.
		/// </summary>
		private DateTime _transactionTime;

		internal OutlookUser User
		{
			get
			{
				return this._user;
			}
		}

		internal DateTime TransactionTime
		{
			get
			{
				return this._transactionTime;
			}
		}

		/// <summary>
		/// ctor for pipeline transaction
		/// </summary>
		/// <param name="user"></param>
		internal PipelineTransaction(OutlookUser user)
		{
			this._user = user;
			// Local time, compared against DateTime.Now, so both sides use the same clock.
			this._transactionTime = DateTime.Now;
		}
	}
}
