/*
 * Builds and shows a modal prompt with a label, a one-line text box and OK/Cancel buttons. It
 * returns the result of the button that closed the dialog and writes the text box contents back
 * through the ref value. The shorter overload calls the full one with isPassword false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System.Drawing;

namespace Melmeto.Common.UI
{
    public class InputBox
    {
        #region Methods
        /// <summary>
        /// Show Input box
        /// </summary>
        /// <param name="title"></param>
        /// <param name="promptText"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DialogResult Show(string title, string promptText, ref string value)
        {
            // Forwards with no masking of the typed text.
            return Show(title, promptText, false, ref value);
        }

        /// <summary>
        /// Show input box
        /// </summary>
        /// <param name="title"></param>
        /// <param name="promptText"></param>
        /// <param name="isPassword"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DialogResult Show(string title, string promptText, bool isPassword, ref string value)
        {
            MelmetoForm form = new MelmetoForm();
            LabelX label = new LabelX();
            TextBoxX textBox = new TextBoxX();
            ButtonX buttonOk = new ButtonX();
            ButtonX buttonCancel = new ButtonX();

            form.Text = title;
            label.Text = promptText;
            // The incoming value pre-fills the box, so callers can offer a default.
            textBox.Text = value;
            buttonOk.Text = "&OK";
            buttonCancel.Text = "Cancel";
            // Clicking a button with a DialogResult closes the modal form, and that value becomes
            // ShowDialog's result.
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;
            
            label.SetBounds(12, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor |= AnchorStyles.Right;
            // When isPassword is true, the typed characters are shown masked.
            textBox.UseSystemPasswordChar = isPassword;
            textBox.Border.Class = "TextBoxBorder";

            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width becomes label.Right + 10, never below 300. A short prompt yields 300,
            // which is 96 less than the 396 set above. Because the text box is anchored right, it
            // shrinks by 96 to 276, and the right-anchored buttons move from x 228 and 309 to 132
            // and 213.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;

            // Enter triggers OK and Escape triggers Cancel.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            // The value is written back even when the dialog was cancelled, so callers must check
            // the returned result.
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }
        #endregion
    }
}
