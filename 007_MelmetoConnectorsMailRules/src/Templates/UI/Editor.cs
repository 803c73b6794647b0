/*
 * Own class, written from its caller (Settings.EditGalleryEntry): the dialog that edits a mail rules
 * template of the gallery. Each of the template's parts (HTML, RTF, plain text) is edited as its
 * markup on a tab of its own; OK writes the edited markup back into the parts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Data.Templates;

namespace Melmeto.Connectors.MailRules.Templates.UI
{
    public class Editor : MelmetoForm
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TextBox htmlBox = NewMarkupBox();
        private readonly TextBox rtfBox = NewMarkupBox();
        private readonly TextBox plainTextBox = NewMarkupBox();

        public Editor()
        {
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 37 };

            this.ClientSize = new Size(640, 480);
            buttonOk.Location = new Point(buttons.Width - 168, 7);
            buttonCancel.Location = new Point(buttons.Width - 87, 7);
            buttons.Controls.Add(buttonOk);
            buttons.Controls.Add(buttonCancel);
            AddTab("HTML", htmlBox);
            AddTab("Rich Text", rtfBox);
            AddTab("Plain Text", plainTextBox);
            this.Controls.Add(this.tabs);
            this.Controls.Add(buttons);
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows the template's parts; on OK the edited markup replaces theirs. Any exception is shown to the user
        /// and reported as Abort.
        /// </summary>
        public DialogResult EditGalleryEntry(MailRulesTemplate template, IWin32Window parent)
        {
            try
            {
                this.Text = template.Name;
                htmlBox.Text = template.HtmlPart == null ? string.Empty : template.HtmlPart.Markup;
                rtfBox.Text = template.RtfPart == null ? string.Empty : template.RtfPart.Markup;
                plainTextBox.Text = template.PlainTextPart == null ? string.Empty : template.PlainTextPart.Markup;

                DialogResult result = ShowDialog(parent);
                if (result == DialogResult.OK)
                {
                    if (template.HtmlPart != null) template.HtmlPart.Markup = htmlBox.Text;
                    if (template.RtfPart != null) template.RtfPart.Markup = rtfBox.Text;
                    if (template.PlainTextPart != null) template.PlainTextPart.Markup = plainTextBox.Text;
                }
                return result;
            }
            catch (Exception exception)
            {
                ExceptionMessageBox.Show(exception);
                return DialogResult.Abort;
            }
        }

        private void AddTab(string caption, TextBox box)
        {
            TabPage page = new TabPage(caption);
            page.Controls.Add(box);
            tabs.TabPages.Add(page);
        }

        private static TextBox NewMarkupBox()
        {
            return new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f) };
        }
    }
}
