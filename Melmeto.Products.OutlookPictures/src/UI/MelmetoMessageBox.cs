/*
 * Shows a modal message dialog built on the designer's single OK button and returns the choice the
 * user makes. ShowInternal sets the text and caption first. It then builds the button set, because
 * the accept button, the cancel button and the default focus all index into m_AllButtons. Index 0
 * of that list is always the designer button, which is renamed to the last choice, such as Cancel
 * or No. Every button closes the form through ButtonX_Click with its own DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using DevComponents.DotNetBar;

namespace Melmeto.Products.OutlookPictures.UI
{
    public partial class MelmetoMessageBox : Melmeto.Common.UI.MelmetoForm
    {
        /// <summary>
        /// The designer button is always at index 0 and created buttons follow in the order they
        /// were added. ShowInternal uses the last entry as AcceptButton and the first as
        /// CancelButton.
        /// </summary>
        private List<DevComponents.DotNetBar.ButtonX> m_AllButtons = new List<ButtonX>();
        /// <summary>
        /// Assigned in the constructor so it is in place when ShowDialog creates the window and
        /// reads CreateParams.
        /// </summary>
        private MessageBoxButtons m_RequiredButtons;

        private MelmetoMessageBox(MessageBoxButtons requiredButtons)
        {
            InitializeComponent();
            this.btnOK.DialogResult = DialogResult.OK;
            m_AllButtons.Add(this.btnOK);
            m_RequiredButtons = requiredButtons;
        }

        /// <summary>
        /// Returns the first match or null. For OKCancel the list is [btnOK(OK), new OK], so the
        /// designer button at index 0 is the one found and renamed to Cancel.
        /// </summary>
        private ButtonX GetButton(DialogResult buttonWithThisResult)
        {
            return m_AllButtons.Find(b => b.DialogResult == buttonWithThisResult);
        }

        private void InitMessageBox(string message, string caption)
        {
            this.lblMessageBoxText.Text = message;
            // Only null falls back to the product name; an empty caption is kept as is.
            this.Text = caption ?? Application.ProductName;
        }

        private ButtonX MakeNewButton(string buttonText, DialogResult buttonType)
        {
            ButtonX newButton = new ButtonX()
            {
                Parent = this.btnOK.Parent,
                Size = this.btnOK.Size,
                Text = buttonText,
                DialogResult = buttonType
            };

            newButton.Click += new EventHandler(ButtonX_Click);
            this.layoutButtons.Controls.Add(newButton);
            return newButton;
        }

        private ButtonX MorphTheOkButton(string buttonText, DialogResult buttonType)
        {
            ButtonX okButton = GetButton(DialogResult.OK);
            if (okButton == null)
            {
                // Reached only if no button still carries OK, since each switch case calls this
                // exactly once on an unchanged designer button.
                throw new NullReferenceException("OK Button not found");
            }
            okButton.Text = buttonText;
            okButton.DialogResult = buttonType;
            return okButton;
        }

        private void AddButtons(MessageBoxButtons buttons)
        {
            // MessageBoxButtons.OK has no case, so the designer button stays alone with its OK
            // text and result.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    m_AllButtons.Add(this.MakeNewButton("&Retry", DialogResult.Retry));
                    m_AllButtons.Add(this.MakeNewButton("&Abort", DialogResult.Abort));
                    this.MorphTheOkButton("&Ignore", DialogResult.Ignore);
                    break;

                case MessageBoxButtons.OKCancel:
                    m_AllButtons.Add(this.MakeNewButton("&OK", DialogResult.OK));
                    this.MorphTheOkButton("&Cancel", DialogResult.Cancel);
                    break;

                case MessageBoxButtons.RetryCancel:
                    m_AllButtons.Add(this.MakeNewButton("&Retry", DialogResult.Retry));
                    this.MorphTheOkButton("&Cancel", DialogResult.Cancel);
                    break;

                case MessageBoxButtons.YesNo:
                    m_AllButtons.Add(this.MakeNewButton("&Yes", DialogResult.Yes));
                    this.MorphTheOkButton("&No", DialogResult.No);
                    break;

                case MessageBoxButtons.YesNoCancel:
                    m_AllButtons.Add(this.MakeNewButton("&No", DialogResult.No));
                    m_AllButtons.Add(this.MakeNewButton("&Yes", DialogResult.Yes));
                    this.MorphTheOkButton("&Cancel", DialogResult.Cancel);
                    break;

            }

            // Tab order runs against list order, from Count down to 1. YesNoCancel gives
            // [Cancel=3, No=2, Yes=1], so the last button added is first in tab order.
            int tabIndex = m_AllButtons.Count;
            foreach (ButtonX button in m_AllButtons)
            {
                button.TabIndex = tabIndex--;
            }
        }

        private bool IsEscapeAValidExitKey
        {
            get
            {
                // Escape counts as a valid exit only for sets that offer a cancel choice, plus
                // plain OK. AbortRetryIgnore and YesNo force an explicit answer.
                return new MessageBoxButtons[] 
                { 
                    MessageBoxButtons.OKCancel, 
                    MessageBoxButtons.RetryCancel,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxButtons.OK
                }.Any(testItem => testItem == m_RequiredButtons);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var param = base.CreateParams;
                // The extra class style bit is added only when Escape is not valid. Every other
                // button set keeps the base parameters unchanged.
                if (!this.IsEscapeAValidExitKey)
                {
                    param.ClassStyle |= 0x200;
                }
                return param;
            }
        }

        private void AddIcon(MessageBoxIcon icon)
        {
            // Error and Stop share values with Hand, Information with Asterisk, and Warning with
            // Exclamation, so these cases also cover those names.
            switch (icon)
            {
                case MessageBoxIcon.None:
                    this.pictureIcon.Visible = false;
                    break;
                case MessageBoxIcon.Question:
                    this.pictureIcon.Image = System.Drawing.SystemIcons.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Hand:
                    this.pictureIcon.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Asterisk:
                    this.pictureIcon.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    this.pictureIcon.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
                    break;
            }
        }

        private void MakeDefaultButton(MessageBoxDefaultButton defaultButton)
        {
            int selectedButton = 0;
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    selectedButton = 1;
                    break;
                case MessageBoxDefaultButton.Button2:
                    selectedButton = 2;
                    break;
                case MessageBoxDefaultButton.Button3:
                    selectedButton = 3;
                    break;
            }

            // Button1 maps to the last list entry, the same button that is AcceptButton. For
            // YesNoCancel with Button2: j=2 (Yes) matches i=1 and j=1 (No) matches i=2, so No gets
            // focus. A number beyond the button count leaves focus unchanged.
            int i = 1;
            for (int j = m_AllButtons.Count - 1; j >= 0; j--)
            {
                if (selectedButton == i++)
                {
                    this.ActiveControl = m_AllButtons[j];
                }
            }

        }

        private static DialogResult ShowInternal(string message,
            string caption = null,
            MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None,
            bool haveSpecifiedDefault = false,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            DialogResult result = DialogResult.OK;

            using (MelmetoMessageBox mb = new MelmetoMessageBox(buttons))
            {
                mb.InitMessageBox(message, caption);
                mb.AddButtons(buttons);
                mb.AddIcon(icon);
                // Always true, because the constructor adds the designer button.
                if (mb.m_AllButtons.Count > 0)
                {
                    mb.AcceptButton = mb.m_AllButtons[mb.m_AllButtons.Count - 1];
                    if (mb.IsEscapeAValidExitKey)
                    {
                        // Index 0 is the renamed designer button, so Escape returns Cancel, or OK
                        // when the set is plain OK.
                        mb.CancelButton = mb.m_AllButtons[0];
                    }
                }

                if (haveSpecifiedDefault)
                {
                    mb.MakeDefaultButton(defaultButton);
                }

                // Locks the size as laid out so the user cannot resize the dialog.
                mb.MinimumSize = mb.MaximumSize = mb.Size;

                result = mb.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// A call with four arguments binds here and not to the overload below, because C# prefers
        /// the candidate that needs no default arguments. Default focus is then never set.
        /// </summary>
        public static DialogResult Show(string message,
            string caption = null,
            MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None)
        {
            return ShowInternal(message, caption, buttons, icon);
        }

        public static DialogResult Show(string message,
            string caption,
            MessageBoxButtons buttons,
            MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            // Always applies the default button; omitting the argument means Button1, the last
            // button in the list.
            return ShowInternal(message, caption, buttons, icon, true, defaultButton);
        }

        private void ButtonX_Click(object sender, EventArgs e)
        {
            // Ignores any sender that is not a ButtonX, so the form stays open.
            if (!(sender is ButtonX))
            {
                return;
            }
            this.DialogResult = (sender as ButtonX).DialogResult;
            base.Close();
        }
    }
}
