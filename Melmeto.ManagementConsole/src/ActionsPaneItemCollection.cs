using System.Diagnostics.CodeAnalysis;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents a collection of actions in an actions pane
	/// </summary>
	///
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", 
		Justification = "Enforced by Microsoft")]
	public sealed class ActionsPaneItemCollection : BaseCollection<ActionsPaneItem>
	{

	}

}
