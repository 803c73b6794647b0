namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents a divider between actions in the actions pane.
	/// </summary>
	///
	public class ActionSeparator : ActionsPaneItem
	{

	}

}
