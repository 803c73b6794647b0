using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Conditions.UI
{
	/// <summary>
	/// Form for editing a list of words or phrases separated by either semi-colons or commas.
	/// </summary>
    public partial class StringListEditorForm : MelmetoForm
	{
        Point m_OptionsPosition;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public StringListEditorForm()
		{
			InitializeComponent();
            cboField.Items.AddRange(new object[]
                                        {
                                            Strings.fieldOptionsOriginalMessage,
                                            Strings.fieldOptionsAboveReplySeparator,
                                            Strings.fieldOptionsBelowReply
                                        });
			// The designer position of the ignore case box is the top slot of the option stack.
			// ArrangeOptions always restarts from here, so the designer layout must keep this box
			// topmost.
			m_OptionsPosition = cbIgnoreCase.Location;
		}

		/// <summary>
		/// Gets the <see cref="StringListEditor"/> contained by the editor form.
		/// </summary>
		public StringListEditor StringListEditor
		{
			get { return stringListEditor; }
		}

		/// <summary>
		/// Gets or sets whether the ignore case option is selected.
		/// </summary>
		public bool IgnoreCase
		{
			get { return (cbIgnoreCase.Checked); }
			set { cbIgnoreCase.Checked = value; }
		}

		/// <summary>
		/// Sets whether the remove trigger option is visible.
		/// </summary>
		public bool ShowRemoveTrigger
		{
            set
            {
                cbRemoveTrigger.Visible = value;
                // Before the form is shown, arranging is left to OnShown, so setters called during
                // setup do not re-layout repeatedly.
                if (Visible)
                {
                    ArrangeOptions();
                }
            }
		}

		/// <summary>
		/// Sets whether the ignore case option is visible.
		/// </summary>
		public bool ShowIgnoreCase
        {
            set
            {
                cbIgnoreCase.Visible = value;
                if (Visible)
                {
                    ArrangeOptions();
                }
            }
		}

        /// <summary>
        /// Gets or sets the field whose contents the condition evaluates.
        /// </summary>
        public string FieldOption
        {
            get { return cboField.Text; }
            set { cboField.Text = value; }
        }


        /// <summary>
        /// Sets whether the field selection combo box is visible.
        /// </summary>
        public bool ShowFieldSelection
        {
            set
            {
                lblField.Visible = value;
                cboField.Visible = value;
                validityIndicator.Visible = value;
                pnlField.Visible = value;
                // The editor starts at y 12. 12 + 307 = 319 keeps it above the field panel at y
                // 332, and 12 + 345 = 357 stays above the logic options at y 365 when the panel is
                // hidden.
                StringListEditor.Height = value ? 307 : 345;
            }
        }

		/// <summary>
		/// Gets or sets whether the trigger words/phrases should be matched only when they form whole words or phrases.
		/// </summary>
		/// <remarks>Only valid when matching a list of words or phrases.</remarks>
		public bool OnlyMatchWholeWordsOrPhrases
		{
			get { return chkOnlyMatchWholeWordsOrPhrases.Checked; }
			set { chkOnlyMatchWholeWordsOrPhrases.Checked = value; }
		}

		/// <summary>
		/// Sets whether the <see cref="OnlyMatchWholeWordsOrPhrases"/> option is visible.
		/// </summary>
		public bool ShowOnlyMatchWholeWordsOrPhrases
		{
            set
            {
                chkOnlyMatchWholeWordsOrPhrases.Visible = value;
                if (Visible)
                {
                    ArrangeOptions();
                }
            }
		}

		/// <summary>
		/// Gets or sets whether the condition (trigger) should be removed once matched.
		/// </summary>
		public bool RemoveTrigger
		{
			get { return (cbRemoveTrigger.Checked); }
			set { cbRemoveTrigger.Checked = value; }
		}

		/// <summary>
		/// Gets or sets the logic for the condition (all or any).
		/// </summary>
		public Logic Logic
		{
			// Anything other than the all option being checked reads as Any, including neither
			// being checked.
			get { return (cbAll.Checked ? Logic.All : Logic.Any); }
			set
			{ 
				if (value == Logic.All)
				{
					cbAll.Checked = true;
				}
				else
				{
					cbAny.Checked = true;
				}
			}
		}

		private void stringListEditor_Load(object sender, EventArgs e)
		{}

		private void StringListEditorForm_Load(object sender, EventArgs e)
		{
			// Focus goes to the add box once the form shows (OnShown): Mono refuses to activate the
			// tool strip's text box before it is visible, and the exception ended the console.
		}

		private void StringListEditorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				stringListEditor.Close();
			}
		}

        protected override void OnShown(EventArgs e)
        {
            // Runs once on display so visibility set before showing is reflected in the stacking.
            ArrangeOptions();
            base.OnShown(e);
            // Laid out again now the strip has its width: Mono sized the add box by the strip before, over the buttons.
            stringListEditor.AddText.Owner.PerformLayout();
            // Focus starts in the add box so the user can type a word straight away.
            ActiveControl = stringListEditor.AddText.TextBox;
        }

		/// <summary>
		/// Gets or sets the text for the 'Subject contains all words/phrases' option.
		/// </summary>
		public string LogicalAllText
		{
			get { return cbAll.Text; }
			set { cbAll.Text = value; }
		}

		/// <summary>
		/// Gets or sets the text for the 'Subject contains any words/phrases' option.
		/// </summary>
		public string LogicalAnyText
		{
			get { return cbAny.Text; }
			set { cbAny.Text = value; }
		}

        private Control[] OptionControls
        {
            get
            {
                // The order of this array is the top-to-bottom stacking order used by
                // ArrangeOptions.
                return new Control[] { cbIgnoreCase,
                              cbRemoveTrigger,
                              chkOnlyMatchWholeWordsOrPhrases };
            }
        }

        private void cbAll_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbIgnoreCase_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbRemoveTrigger_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void ArrangeOptions()
        {
            // The moves are batched into one layout pass, and the finally block resumes layout
            // even if a move throws.
            SuspendLayout();
            try
            {
                var checkboxPosition = m_OptionsPosition;
                foreach (var optionControl in OptionControls)
                {
                    if (optionControl.Visible)
                    {
                        optionControl.Location = checkboxPosition;
                        // Each visible option sits 3 pixels below the previous one, and hidden
                        // options take no slot. With 15-pixel boxes starting at y 365, the slots
                        // fall at 365, 383 and 401.
                        checkboxPosition = new Point(checkboxPosition.X,
                                                     checkboxPosition.Y + optionControl.Height + 3);
                    }
                }
            }
            finally
            {
                ResumeLayout();
            }
        }
    }
}
