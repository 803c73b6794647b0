namespace Melmeto.Common.DatePatterns
{


	#region delegate ValidityCheckEventHandler
	/// <summary>
	/// Delegate type for event handlers that deal with ValidityCheckEvents.
	/// </summary>
	public delegate void ValidityCheckEventHandler(object sender, ValidityCheckEventArgs e);
	#endregion
}
