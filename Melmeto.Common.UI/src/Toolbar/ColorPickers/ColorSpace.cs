/*
 * The colour space and colour component that the handler signatures in Common.cs name as their
 * sender. Nothing else in the picker calls a member of either, so they hold none yet.
 */
namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
    internal class ColorSpace
    {
    }

    internal class ColorSpaceComponent
    {
    }
}
