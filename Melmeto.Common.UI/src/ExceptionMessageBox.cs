/*
 * Shows an exception to the user: its message and the messages of its inner exceptions, in an
 * error message box titled with the program's name.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    public static class ExceptionMessageBox
    {
        public static DialogResult Show(Exception exception)
        {
            return Show(null, exception);
        }

        public static DialogResult Show(IWin32Window owner, Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            StringBuilder text = new StringBuilder(exception.Message);
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                text.AppendLine();
                text.AppendLine();
                text.Append(inner.Message);
            }

            return MessageBox.Show(owner, text.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
