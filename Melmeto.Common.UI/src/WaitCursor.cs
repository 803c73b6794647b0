/*
 * Shows the wait cursor for the lifetime of the object: the constructor switches the current
 * cursor to the hourglass and Dispose puts back the cursor that was current before, so nested
 * uses restore correctly. ControlWaitCursor does the same for one control's own Cursor.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Windows.Forms;

    public class WaitCursor : IDisposable
    {
        private readonly Cursor previous;
        private bool disposed;

        public WaitCursor()
        {
            previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            Cursor.Current = previous ?? Cursors.Default;
        }
    }

    public class ControlWaitCursor : IDisposable
    {
        private readonly Control control;
        private readonly Cursor previous;
        private bool disposed;

        public ControlWaitCursor(Control control)
        {
            this.control = control;
            previous = control.Cursor;
            control.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            control.Cursor = previous;
        }
    }
}
