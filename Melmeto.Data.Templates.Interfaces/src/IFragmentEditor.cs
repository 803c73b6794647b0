/*
 * Declares how an editor exposes its smart tag: whether it has one, whether it shows on creation,
 * and how to show it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Melmeto.Data.Templates
{
    public interface IFragmentEditor
    {
        /// <summary>
        /// These attributes hide the property from the property grid, IntelliSense and designer
        /// serialization.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool HasSmartTag { get; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool ShowSmartTagOnNew { get; }

        DialogResult ShowSmartTag(int top, int left);

        DialogResult ShowSmartTag();
    }
}
