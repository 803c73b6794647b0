namespace Melmeto.Common.DatePatterns
{


	#region delegate ApplicabilityCheckEventHandler
	/// <summary>
	/// Delegate type for event handlers that deal with ApplicabilityCheckEvents.
	/// </summary>
	public delegate void ApplicabilityCheckEventHandler(object sender, ApplicabilityCheckEventArgs e);
	#endregion
}
