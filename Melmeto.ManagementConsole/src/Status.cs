using System.ComponentModel;
using System.Diagnostics;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents the current status.
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// An instance of this class is created and passed to certain methods called by the
	/// management console. Through the members of this class, plugins can use it to 
	/// report the current status to the user, and may manually notify the management
	/// conaole that the task is finished.
	/// </para>
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Status
	{

		#region Constructors

		#endregion

		#region Public Methods

		/// <summary>
		/// Reports the specified work progress and status to the user.
		/// </summary>
		///
		/// <param name="workProcessed">The amount of work that has been processed.</param>
		/// <param name="totalWork">The amount of work that needs to be done.</param>
		/// <param name="statusText">Some text describing the current task.</param>
		///
		public void ReportProgress(int workProcessed, int totalWork, string statusText)
		{
			// Writes the values only to Trace listeners. Nothing is checked, so workProcessed may
			// exceed totalWork and statusText may be null.
			Trace.WriteLine(string.Format("Status.ReportProgress: {0} {1} {2}",
				workProcessed, totalWork, statusText));
		}

		/// <summary>
		/// Notifies the user that the task is complete.
		/// </summary>
		///
		/// <param name="completionText">Short description of the outcome of the task.</param>
		/// <param name="success">Did the task succeed (<c>true</c>) or fail (<c>false</c>).</param>
		///
		/// <remarks>
		/// <para>
		/// If this method is not called, then the user will not know that the operation has 
		/// completed, and the user may become confused. This method should be called at all 
		/// times.
		/// </para>
		/// </remarks>
		///	
		public void Complete(string completionText, bool success)
		{
			// Writes only to Trace listeners, like ReportProgress.
			Trace.WriteLine(string.Format("Status.Complete: {0} {1}",
				completionText, success));
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the title to be shown to the user.
		/// </summary>
		///
		public string Title
		{
			// Reading always returns an empty string, whatever was assigned; both accessors write
			// to Trace.
			get { Trace.WriteLine("Status.Title Get"); return string.Empty; }
			set { Trace.WriteLine("Status.Title Set: " + value); }
		}

		#endregion
	}
}
