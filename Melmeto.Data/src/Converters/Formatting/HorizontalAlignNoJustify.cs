/*
 * Horizontal alignment choices; Justify remains defined but is hidden from property browsers.
 */
using System.ComponentModel;
namespace Melmeto.Data.Converters.Formatting
{
    public enum HorizontalAlignNoJustify
    {
        NotSet,
        Left,
        Center,
        Right,
        [Browsable(false)]
        Justify
    }
}
