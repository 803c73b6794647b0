/*
 * A split container whose splitter never keeps the keyboard focus, so clicking or dragging it
 * leaves focus on the control that had it.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Windows.Forms;

    public class MelmetoSplitContainer : SplitContainer
    {
        private Control focusedBeforeSplit;

        public MelmetoSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Form form = FindForm();
            focusedBeforeSplit = form != null ? form.ActiveControl : null;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (focusedBeforeSplit != null && !focusedBeforeSplit.IsDisposed && focusedBeforeSplit.CanFocus)
                focusedBeforeSplit.Focus();
            focusedBeforeSplit = null;
        }
    }
}
