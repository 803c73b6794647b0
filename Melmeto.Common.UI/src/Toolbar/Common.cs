/*
 * Declares the handler signature for selected-colour change events, which carries a
 * ColorChangedEventArgs.
 */
using Melmeto.Common.Imaging;

namespace Melmeto.Common.UI.Toolbar
{
	public delegate void SelectedColorChangedEvent(object sender, ColorChangedEventArgs e);
}
