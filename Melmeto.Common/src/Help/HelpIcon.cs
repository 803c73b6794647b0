/*
 * Lists four icon choices for help content, with Information as value zero.
 */
namespace Melmeto.Common.Help
{


	#region enum HelpIcon
	public enum HelpIcon
	{
		Information,

		Help,

		Idea,

		SignPost
	}
	#endregion
}
