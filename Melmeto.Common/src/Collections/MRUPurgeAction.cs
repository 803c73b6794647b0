namespace Melmeto.Common.Collections
{
	using System.ComponentModel;

	#region enum MRUPurgeAction
	/// <summary>
	/// Defines actions that may be performed
	/// when purging an item from an MRU collection
	/// </summary>
	public enum MRUPurgeAction
	{
		/// <summary>
		/// Leave it up to the collection to decide
		/// what to do (typically purge)
		/// </summary>
		[Description("Take the default action")]
		Default,

		/// <summary>
		/// Purge the selected item
		/// </summary>
		[Description("Purge the selected item")]
		Purge,

		/// <summary>
		/// Look for the next item to purge
		/// </summary>
		[Description("Find the next oldest item")]
		Continue,

		/// <summary>
		/// Cancel the purge operation
		/// </summary>
		[Description("Abort the operation")]
		Cancel
	}
	#endregion
}
