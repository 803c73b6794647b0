using DevComponents.DotNetBar;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// UI label directly displaying the label icon.
    /// </summary>
    public class IconLabel : LabelX
    {
    }
}
