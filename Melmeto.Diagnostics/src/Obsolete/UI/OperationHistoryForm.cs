/*
 * Declares an empty type marked obsolete, with no members.
 */
using System;

namespace Melmeto.Diagnostics.Obsolete.UI
{
	/// <summary>
	/// The attribute has no message, so it names no replacement.
	/// </summary>
	[Obsolete]
	public class OperationHistoryForm
	{
	}
}
