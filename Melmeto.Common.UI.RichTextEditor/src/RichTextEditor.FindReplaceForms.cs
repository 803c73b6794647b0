/*
 * Implements the Find and Replace dialogs for the rich text editor, plus an event-data type for
 * executed commands. Each dialog keeps a private startFrom cursor. Find Next clamps it into the
 * editor's text, calls the editor's Find with options built from the case and whole-word
 * checkboxes, and then moves the cursor past the hit, or back to 0 when no hit is reported.
 * Replace reuses that cursor to find the same match again and overwrite the editor's selection,
 * while Replace All restarts from 0 and loops until Find reports no further match. Typing a new
 * search term resets the cursor, and each button stays disabled until the text it needs is
 * entered.
 */
using System;
using System.ComponentModel;
using TXTextControl;
using System.Windows.Forms;

namespace Melmeto.Common.UI.RichTextEditor
{
    /// <summary>
    /// Represents the Find form.
    /// </summary>
    public class FindForm : MelmetoForm
    {
        /// <summary>
        /// Stores the reference to the rich text editor that is passed to the constructor.
        /// </summary>
        private readonly RichTextEditor editor;

        /// <summary>
        /// Position where the next search begins. It starts at 0, is set just past each match Find
        /// Next reports, and goes back to 0 when the search term changes or no further match is
        /// found.
        /// </summary>
        private int startFrom = 0;

        /// <summary>
        /// Container for designer components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal DotNetBar.ButtonX cancelButton;
        internal DotNetBar.ButtonX findNextButton;
        internal DotNetBar.Controls.CheckBoxX wholeWordCheckbox;
        internal DotNetBar.Controls.TextBoxX searchTextBox;
        internal System.Windows.Forms.Label Label1;
        internal DotNetBar.Controls.CheckBoxX caseCheckbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindForm"/> class.
        /// </summary>
        public FindForm(RichTextEditor richTextEditor)
        {
            // Controls are created before the editor reference is stored. The click handlers test
            // that reference and do nothing when it is null.
            this.InitializeComponent();
            this.editor = richTextEditor;
        }

        /// <summary>
        /// Handles the Load event of the FindForm.
        /// </summary>
        private void FindForm_Load(object sender, EventArgs e)
        {
            // Focusing the search box and selecting its text lets the user type a new term at
            // once, replacing any text already there.
            this.searchTextBox.Focus();
            this.searchTextBox.SelectAll();
        }

        /// <summary>
        /// Handles the TextChanged event of the searchTextBox.
        /// </summary>
        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Find Next is usable only while the search term is non-empty.
            this.findNextButton.Enabled = (!string.IsNullOrEmpty(this.searchTextBox.Text));

            // A changed term restarts the search at the beginning of the text rather than
            // continuing from the previous term's position.
            this.startFrom = 0;
        }

        /// <summary>
        /// Handles the Click event of the findNextButton.
        /// </summary>
        private void findNextButton_Click(object sender, EventArgs e)
        {
            // Without an editor the click is ignored.
            if (this.editor != null)
            {
                // Options start empty, and the case and whole-word checkboxes add flags.
                FindOptions findOptions = FindOptions.None;

                if (this.caseCheckbox.Checked) findOptions |= FindOptions.MatchCase;
                if (this.wholeWordCheckbox.Checked) findOptions |= FindOptions.MatchWholeWord;

                // Clamping keeps the start inside 0 to the text length. For example, a startFrom
                // of 50 becomes 40 after the text shrinks to 40 characters.
                this.startFrom = Math.Max(0, this.startFrom);
                this.startFrom = Math.Min(this.startFrom, this.editor.Text.Length);

                // The returned value replaces startFrom and is treated as the index where the
                // match starts.
                this.startFrom = this.editor.Find(this.searchTextBox.Text, this.startFrom, findOptions);

                // A result below 0 or past the end of the text counts as no further match.
                // startFrom then returns to 0, so the next click starts over from the top.
                if (this.startFrom < 0 || this.startFrom > this.editor.Text.Length)
                {
                    // The message box takes its caption from the dialog's own title.
                    MessageBox.Show("Search has been completed.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.startFrom = 0;
                }
                else
                {
                    // Moving past the match lets the next click find the following one. For
                    // example, "cat" found at 5 leaves startFrom at 8.
                    this.startFrom += this.searchTextBox.Text.Length;
                }
            }
        }

        /// <summary>
        /// Releases the designer component container, if any, before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.findNextButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.wholeWordCheckbox = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.searchTextBox = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.Label1 = new System.Windows.Forms.Label();
            this.caseCheckbox = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(271, 37);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 21);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            // 
            // findNextButton
            // 
            this.findNextButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.findNextButton.Enabled = false;
            this.findNextButton.Location = new System.Drawing.Point(271, 10);
            this.findNextButton.Name = "findNextButton";
            this.findNextButton.Size = new System.Drawing.Size(75, 21);
            this.findNextButton.TabIndex = 4;
            this.findNextButton.Text = "&Find Next";
            this.findNextButton.Click += new System.EventHandler(this.findNextButton_Click);
            // 
            // wholeWordCheckbox
            // 
            this.wholeWordCheckbox.AutoSize = true;
            this.wholeWordCheckbox.Location = new System.Drawing.Point(7, 40);
            this.wholeWordCheckbox.Name = "wholeWordCheckbox";
            this.wholeWordCheckbox.Size = new System.Drawing.Size(141, 15);
            this.wholeWordCheckbox.TabIndex = 2;
            this.wholeWordCheckbox.Text = "Match &whole word only";
            this.wholeWordCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // searchTextBox
            // 
            this.searchTextBox.Border.Class = "TextBoxBorder";
            this.searchTextBox.Location = new System.Drawing.Point(66, 10);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(194, 20);
            this.searchTextBox.TabIndex = 1;
            this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(4, 13);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(56, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Fi&nd what:";
            // 
            // caseCheckbox
            // 
            this.caseCheckbox.AutoSize = true;
            this.caseCheckbox.Location = new System.Drawing.Point(7, 63);
            this.caseCheckbox.Name = "caseCheckbox";
            this.caseCheckbox.Size = new System.Drawing.Size(86, 15);
            this.caseCheckbox.TabIndex = 3;
            this.caseCheckbox.Text = "Match &case";
            this.caseCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // FindForm
            // 
            this.AcceptButton = this.findNextButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(353, 99);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.findNextButton);
            this.Controls.Add(this.caseCheckbox);
            this.Controls.Add(this.wholeWordCheckbox);
            this.Controls.Add(this.searchTextBox);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Find";
            this.Load += new System.EventHandler(this.FindForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// Represents the Replace form.
    /// </summary>
    public class ReplaceForm : MelmetoForm
    {
        /// <summary>
        /// Stores the reference to the rich text editor that is passed to the constructor.
        /// </summary>
        private readonly RichTextEditor editor;

        /// <summary>
        /// Cursor shared by Find Next and Replace. Replace All resets it to 0 and leaves it holding
        /// its last search result.
        /// </summary>
        private int startFrom = 0;

        private System.ComponentModel.IContainer components;
        internal DotNetBar.ButtonX replaceButton;
        internal DotNetBar.ButtonX findNextButton;
        internal DotNetBar.Controls.CheckBoxX caseCheckbox;
        internal DotNetBar.Controls.CheckBoxX wholeWordCheckbox;
        internal DotNetBar.Controls.TextBoxX searchTextBox;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.Label label2;
        internal DotNetBar.Controls.TextBoxX replaceTextBox;
        internal DotNetBar.ButtonX replaceAllButton;
        internal DotNetBar.ButtonX cancelButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceForm"/> class.
        /// </summary>
        public ReplaceForm(RichTextEditor richTextEditor)
        {
            this.InitializeComponent();
            this.editor = richTextEditor;
        }

        /// <summary>
        /// Handles the Load event of the ReplaceForm.
        /// </summary>
        private void ReplaceForm_Load(object sender, EventArgs e)
        {
            this.searchTextBox.Focus();
            this.searchTextBox.SelectAll();
        }

        /// <summary>
        /// Handles the TextChanged event of the searchTextBox.
        /// </summary>
        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            this.findNextButton.Enabled = (!string.IsNullOrEmpty(this.searchTextBox.Text));
            // This runs after Find Next's enabled state is set, because the state of the replace
            // buttons is derived from it.
            this.replaceTextBox_TextChanged(sender, e);

            // A new term restarts both searching and replacing from the beginning of the text.
            this.startFrom = 0;
        }

        /// <summary>
        /// Handles the TextChanged event of the replaceTextBox.
        /// </summary>
        private void replaceTextBox_TextChanged(object sender, EventArgs e)
        {
            // Replace and Replace All are enabled together, and only when both the search term and
            // the replacement text are non-empty.
            this.replaceButton.Enabled = this.replaceAllButton.Enabled =
                this.findNextButton.Enabled && (!string.IsNullOrEmpty(this.replaceTextBox.Text));
        }

        /// <summary>
        /// Handles the Click event of the findNextButton.
        /// </summary>
        private void findNextButton_Click(object sender, EventArgs e)
        {
            if (this.editor != null)
            {
                FindOptions findOptions = FindOptions.None;

                if (this.caseCheckbox.Checked) findOptions |= FindOptions.MatchCase;
                if (this.wholeWordCheckbox.Checked) findOptions |= FindOptions.MatchWholeWord;

                // These are the same search steps as the Find dialog; the position they leave is
                // the one the Replace button steps back from.
                this.startFrom = Math.Max(0, this.startFrom);
                this.startFrom = Math.Min(this.startFrom, this.editor.Text.Length);

                this.startFrom = this.editor.Find(this.searchTextBox.Text, this.startFrom, findOptions);

                if (this.startFrom < 0 || this.startFrom > this.editor.Text.Length)
                {
                    MessageBox.Show("Search has been completed.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.startFrom = 0;
                }
                else
                {
                    this.startFrom += this.searchTextBox.Text.Length;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the replaceButton.
        /// </summary>
        private void replaceButton_Click(object sender, EventArgs e)
        {
            if (this.editor != null)
            {
                FindOptions findOptions = FindOptions.None;

                if (this.caseCheckbox.Checked) findOptions |= FindOptions.MatchCase;
                if (this.wholeWordCheckbox.Checked) findOptions |= FindOptions.MatchWholeWord;

                // Step back over the match that Find Next just passed so the same match is found
                // again and replaced. For example, "abc" found at 10 leaves startFrom at 13, and
                // this resets it to 10. This happens only when startFrom reaches the search
                // length.
                if (this.startFrom >= this.searchTextBox.Text.Length)
                {
                    this.startFrom -= this.searchTextBox.Text.Length;
                }
                // After the step back, the same clamp as Find Next applies.
                this.startFrom = Math.Max(0, this.startFrom);
                this.startFrom = Math.Min(this.startFrom, this.editor.Text.Length);

                this.startFrom = this.editor.Find(this.searchTextBox.Text, this.startFrom, findOptions);

                // No match from the cursor onward ends the replace pass and wraps the cursor to 0.
                if (this.startFrom < 0 || this.startFrom > this.editor.Text.Length)
                {
                    MessageBox.Show("Replace has been completed.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.startFrom = 0;
                }
                else
                {
                    // The replacement is written over the editor's current selection. startFrom
                    // stays at the match start, so the next Replace click searches again from that
                    // point.
                    this.editor.Selection.Text = this.replaceTextBox.Text;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the replaceAllButton.
        /// </summary>
        private void replaceAllButton_Click(object sender, EventArgs e)
        {
            if (this.editor != null)
            {
                FindOptions findOptions = FindOptions.None;

                if (this.caseCheckbox.Checked) findOptions |= FindOptions.MatchCase;
                if (this.wholeWordCheckbox.Checked) findOptions |= FindOptions.MatchWholeWord;

                // Replace All ignores where Find Next or Replace left the cursor and always scans
                // from the start of the text.
                this.startFrom = 0;
                // Counts the replacements for the summary message.
                int replaceCount = 0;

                this.startFrom = this.editor.Find(this.searchTextBox.Text, this.startFrom, findOptions);
                // The loop ends when Find gives a value below 0 or not less than the text length.
                while (startFrom >= 0 && startFrom < this.editor.Text.Length)
                {
                    this.editor.Selection.Text = this.replaceTextBox.Text;

                    // Skipping the inserted text, not the old match, keeps a replacement that
                    // contains the search term from being matched again. For example, replacing
                    // "a" with "bb" in "aXa" finds hits at 0 and then 3, giving "bbXbb" and a
                    // count of 2.
                    this.startFrom += this.replaceTextBox.Text.Length;
                    this.startFrom = this.editor.Find(this.searchTextBox.Text, this.startFrom, findOptions);

                    replaceCount++;
                }

                string message = string.Empty;
                // Zero and one get their own wording, and any other count is formatted into the
                // message. For example, 3 gives "3 replacements were made."
                switch (replaceCount)
                {
                    case 0:
                        message = "No replacements were made.";
                        break;
                    case 1:
                        message = "One replacement has been made.";
                        break;
                    default:
                        message = string.Format("{0} replacements were made.", replaceCount.ToString());
                        break;
                }
                // The summary shows the completion line and the count message on separate lines.
                MessageBox.Show(string.Format("Replace All has been completed.{0}{1}", Environment.NewLine, message), "Replace All",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.replaceButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.findNextButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.caseCheckbox = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.wholeWordCheckbox = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.searchTextBox = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.Label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.replaceTextBox = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.replaceAllButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.cancelButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // replaceButton
            // 
            this.replaceButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.replaceButton.Enabled = false;
            this.replaceButton.Location = new System.Drawing.Point(271, 35);
            this.replaceButton.Name = "replaceButton";
            this.replaceButton.Size = new System.Drawing.Size(75, 21);
            this.replaceButton.TabIndex = 7;
            this.replaceButton.Text = "&Replace";
            this.replaceButton.Click += new System.EventHandler(this.replaceButton_Click);
            // 
            // findNextButton
            // 
            this.findNextButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.findNextButton.Enabled = false;
            this.findNextButton.Location = new System.Drawing.Point(271, 10);
            this.findNextButton.Name = "findNextButton";
            this.findNextButton.Size = new System.Drawing.Size(75, 21);
            this.findNextButton.TabIndex = 6;
            this.findNextButton.Text = "&Find Next";
            this.findNextButton.Click += new System.EventHandler(this.findNextButton_Click);
            // 
            // caseCheckbox
            // 
            this.caseCheckbox.AutoSize = true;
            this.caseCheckbox.Location = new System.Drawing.Point(7, 89);
            this.caseCheckbox.Name = "caseCheckbox";
            this.caseCheckbox.Size = new System.Drawing.Size(86, 15);
            this.caseCheckbox.TabIndex = 5;
            this.caseCheckbox.Text = "Match &case";
            this.caseCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // wholeWordCheckbox
            // 
            this.wholeWordCheckbox.AutoSize = true;
            this.wholeWordCheckbox.Location = new System.Drawing.Point(7, 66);
            this.wholeWordCheckbox.Name = "wholeWordCheckbox";
            this.wholeWordCheckbox.Size = new System.Drawing.Size(141, 15);
            this.wholeWordCheckbox.TabIndex = 4;
            this.wholeWordCheckbox.Text = "Match &whole word only";
            this.wholeWordCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // searchTextBox
            // 
            this.searchTextBox.Border.Class = "TextBoxBorder";
            this.searchTextBox.Location = new System.Drawing.Point(82, 10);
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(178, 20);
            this.searchTextBox.TabIndex = 1;
            this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(4, 13);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(56, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Fi&nd what:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Re&place with:";
            // 
            // replaceTextBox
            // 
            this.replaceTextBox.Border.Class = "TextBoxBorder";
            this.replaceTextBox.Location = new System.Drawing.Point(82, 36);
            this.replaceTextBox.Name = "replaceTextBox";
            this.replaceTextBox.Size = new System.Drawing.Size(178, 20);
            this.replaceTextBox.TabIndex = 3;
            this.replaceTextBox.TextChanged += new System.EventHandler(this.replaceTextBox_TextChanged);
            // 
            // replaceAllButton
            // 
            this.replaceAllButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.replaceAllButton.Enabled = false;
            this.replaceAllButton.Location = new System.Drawing.Point(271, 62);
            this.replaceAllButton.Name = "replaceAllButton";
            this.replaceAllButton.Size = new System.Drawing.Size(75, 21);
            this.replaceAllButton.TabIndex = 8;
            this.replaceAllButton.Text = "Replace &All";
            this.replaceAllButton.Click += new System.EventHandler(this.replaceAllButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(271, 87);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 21);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            // 
            // ReplaceForm
            // 
            this.AcceptButton = this.findNextButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(351, 118);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.replaceButton);
            this.Controls.Add(this.replaceAllButton);
            this.Controls.Add(this.findNextButton);
            this.Controls.Add(this.caseCheckbox);
            this.Controls.Add(this.wholeWordCheckbox);
            this.Controls.Add(this.replaceTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.searchTextBox);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Replace";
            this.Load += new System.EventHandler(this.ReplaceForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }

    /// <summary>
    /// Cancelable event data carrying the executed command and an optional argument. Handlers can
    /// set Cancel, which starts out false through the base constructor.
    /// </summary>
    public class CommandExecutedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Fixed at construction; the Command property only reads it.
        /// </summary>
        private readonly Command m_Command;
        /// <summary>
        /// Set only by the constructor, and null when the single-parameter constructor is used.
        /// </summary>
        private object m_Argument;

        /// <summary>
        /// Gets the command related to the event.
        /// </summary>
        /// <value>The command related to the event.</value>
        public Command Command
        {
            get { return m_Command; }
        }
        /// <summary>
        /// Gets the arguments of the Command.
        /// </summary>
        /// <value>The arguments of the Command.</value>
        public object Argument
        {
            get { return m_Argument; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExecutedEventArgs"/> class.
        /// </summary>
        /// <param name="command">The command related to the event.</param>
        public CommandExecutedEventArgs(Command command)
            : this(command, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExecutedEventArgs"/> class.
        /// </summary>
        /// <param name="command">The command related to the event.</param>
        /// <param name="argument">The arguments supplied when the command was executed.</param>
        public CommandExecutedEventArgs(Command command, object argument)
            : base(false)
        {
            // Both values are stored as given, with no null checks on either.
            m_Command = command;
            m_Argument = argument;
        }

    }
}
