namespace Melmeto.Console.Host.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// Provides access to the console environment for showing dialog boxes.
    /// </summary>
    public interface IConsole
    {
        /// <summary>
        /// Shows the specified form as a modal dialog box.
        /// </summary>
        /// <param name="form">Any object that inherits <see cref="Form"/> and will be shown.</param>
        /// <returns>One of the <see cref="DialogResult"/> values.</returns>
        DialogResult ShowDialog(Form form);

        /// <summary>
        /// Shows the specified message box with the specified text, caption and buttons, and icon.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">The <see cref="MessageBoxButtons"/> value that specifies which buttons to display in the message box.</param>
        /// <param name="icon">The <see cref="MessageBoxIcon"/> value that specifies which icon to display in the message box.</param>
        /// <returns>One of the <see cref="DialogResult"/> values.</returns>
        DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
