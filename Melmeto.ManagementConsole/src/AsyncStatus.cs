namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents the current status.
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// Used as an input parameter for a method which performs an operation asynchronously.
	/// </para>
	/// </remarks>
	public sealed class AsyncStatus : Status
	{
		#region Constructors

		#endregion

		#region Public Methods

		/// <summary>
		/// Enables manual completion of a task. 
		/// </summary>
		///
		/// <remarks>
		/// <para>
		/// If called, the task must manually signal the console host that it has completed, by calling
		/// the <see cref="Status.Complete"/> method.
		/// </para>
		/// </remarks>
		///
		public void EnableManualCompletion()
		{
		}
		#endregion
	}
}
