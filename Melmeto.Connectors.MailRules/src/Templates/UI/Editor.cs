/*
 * Own class, written from its caller (Settings.EditGalleryEntry): the dialog that edits a mail rules
 * template of the gallery. As the template editors of 019 and 041 do, each of the template's parts (HTML, RTF,
 * plain text) is edited on a tab of its own by the editor control of Melmeto.Common.UI.Editors, over the template's
 * designer; the selected control's ribbon bars (Edit/Preview, Spelling) show on the form's ribbon, and OK writes the
 * controls' changes back into the parts and has the designer validate them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Editors;
using Melmeto.Data.Templates;

namespace Melmeto.Connectors.MailRules.Templates.UI
{
    public class Editor : MelmetoForm
    {
        private readonly Panel editorHost = new Panel { Dock = DockStyle.Fill };
        private readonly RibbonControl ribbonControl = new RibbonControl { Dock = DockStyle.Top, Height = 90 };
        private readonly EditorBase[] editors = { new HtmlEditorControl(), new RtfEditorControl(), new PlainTextEditorControl() };
        private readonly RibbonTabItem[] partTabs = new RibbonTabItem[3];

        public Editor()
        {
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 37 };

            this.ClientSize = new Size(720, 560);
            buttonOk.Location = new Point(buttons.Width - 168, 7);
            buttonCancel.Location = new Point(buttons.Width - 87, 7);
            buttons.Controls.Add(buttonOk);
            buttons.Controls.Add(buttonCancel);
            string[] captions = { "HTML", "Rich Text", "Plain Text" };
            for (int i = 0; i < editors.Length; i++)
            {
                // Each part has its ribbon tab, onto which its editor's bars (Edit/Preview, Spelling) are merged.
                partTabs[i] = new RibbonTabItem { Name = "rti" + i, Text = captions[i], Panel = new RibbonPanel() };
                ribbonControl.Controls.Add(partTabs[i].Panel);
                ribbonControl.Items.Add(partTabs[i]);
                EditorBase editor = editors[i];
                editor.Dock = DockStyle.Fill;
                editor.Visible = false;
                editor.RibbonModified += delegate { editor.MergeRibbonBars(ribbonControl); };
                editorHost.Controls.Add(editor);
            }
            ribbonControl.SelectedRibbonTabChanged += delegate { ShowSelectedEditor(); };
            this.Controls.Add(this.editorHost);
            this.Controls.Add(this.ribbonControl);
            this.Controls.Add(buttons);
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>The editor control of the part whose ribbon tab is selected.</summary>
        public EditorBase SelectedEditor
        {
            get { return editors[Math.Max(0, Array.IndexOf(partTabs, ribbonControl.SelectedRibbonTabItem))]; }
        }

        /// <summary>
        /// Shows the template's parts; on OK the editors' changes go into them and the designer validates them. Any
        /// exception is shown to the user and reported as Abort.
        /// </summary>
        public DialogResult EditGalleryEntry(MailRulesTemplate template, IWin32Window parent)
        {
            try
            {
                this.Text = template.Name;
                TemplateDesigner designer = template.Designer;
                foreach (EditorBase editor in editors)
                    editor.SetDesigner(designer);
                ribbonControl.SelectedRibbonTabItem = partTabs[0];
                FormClosing += delegate(object sender, FormClosingEventArgs e)
                {
                    if (DialogResult != DialogResult.OK)
                        return;
                    foreach (EditorBase editor in editors)
                        editor.FlushChanges();
                    // As 019's and 041's editors do: the designer checks what the editors wrote, and a No keeps the editor open.
                    e.Cancel = !designer.Validate();
                };
                return ShowDialog(parent);
            }
            catch (Exception exception)
            {
                ExceptionMessageBox.Show(exception);
                return DialogResult.Abort;
            }
        }

        private void ShowSelectedEditor()
        {
            EditorBase selected = SelectedEditor;
            foreach (EditorBase editor in editors)
                editor.Visible = editor == selected;
            selected.MergeRibbonBars(ribbonControl);
        }
    }
}
