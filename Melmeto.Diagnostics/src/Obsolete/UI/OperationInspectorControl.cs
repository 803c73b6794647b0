/*
 * Declares an obsolete user control that adds nothing to UserControl.
 */
using System;
using System.Windows.Forms;

namespace Melmeto.Diagnostics.Obsolete.UI
{
	/// <summary>
	/// The attribute has no message, so it names no replacement.
	/// </summary>
	[Obsolete]
	public class OperationInspectorControl : UserControl
	{
	}
}
