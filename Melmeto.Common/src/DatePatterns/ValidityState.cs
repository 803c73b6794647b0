/*
 * Lists a three-way validity result, with values 0, 1 and 2 in declaration order.
 */
namespace Melmeto.Common.DatePatterns
{

	#region enum ValidityState
	public enum ValidityState
	{
		Valid,
		Warning,
		Invalid
	}
	#endregion
}
