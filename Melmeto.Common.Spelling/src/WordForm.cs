/*
 * Asks for one user word: AddNewWord returns the typed word (null when cancelled), EditWord
 * starts from an existing word and leaves the result in Word.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;

namespace Melmeto.Common.Spelling
{
    /// <summary>
    /// A modal dialog for one word; it calls ShowDialog without an owner, and CenterParent places
    /// it over the active form.
    /// </summary>
    internal class WordForm : MelmetoForm
    {
        private readonly TextBox wordTextBox = new TextBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public WordForm()
        {
            Text = "User Word";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 70);

            wordTextBox.Location = new Point(8, 8);
            wordTextBox.Width = 284;
            wordTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // OK is enabled only while the box holds a non-blank word, so an accepted Word is
            // never empty after trimming.
            wordTextBox.TextChanged += delegate { okButton.Enabled = wordTextBox.Text.Trim().Length > 0; };

            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(136, 38);
            okButton.Enabled = false;

            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(217, 38);

            Controls.Add(wordTextBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            // Enter and Escape press these buttons, and each button's DialogResult closes the
            // dialog with that result.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The word as entered, trimmed.
        /// </summary>
        public string Word
        {
            get { return wordTextBox.Text.Trim(); }
        }

        public string AddNewWord()
        {
            // Clearing text left from an earlier use fires TextChanged, which disables OK again
            // until something is typed.
            wordTextBox.Text = string.Empty;
            return ShowDialog() == DialogResult.OK ? Word : null;
        }

        public DialogResult EditWord(string word)
        {
            // Setting the text enables OK through TextChanged when the word is non-blank. Callers
            // should read Word only when the result is OK.
            wordTextBox.Text = word;
            return ShowDialog();
        }
    }
}
