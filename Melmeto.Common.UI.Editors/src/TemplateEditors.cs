// The template editor controls of Melmeto.Common.UI.Editors (own code missing from the slice, written from its callers) as the template editor forms (041, 019
// Templates/UI/Editor) host them: each control edits one part of the TemplateDesigner's template (the HTML, RTF and
// plain-text parts as their markup (fields as {Property}), with a spelling check, the code-behind as its referenced assemblies and base classes) on an "Edit" panel,
// with a "Preview" panel that renders the template; its ribbon bar switches panels and is merged onto the form's ribbon.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Melmeto.Common.Spelling;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Data.Templates;

namespace Melmeto.Common.UI.Editors
{
    /// <summary>One page of an editor control: the edit page or the preview page.</summary>
    public class EditorPanel : Panel
    {
        public EditorPanel(string text, bool isPreview)
        {
            Text = text;
            IsPreview = isPreview;
            Dock = DockStyle.Fill;
        }

        /// <summary>True for the page that shows the rendered template (the form then offers its preview-user bar).</summary>
        public bool IsPreview { get; private set; }
    }

    /// <summary>Base of the editor controls: an edit panel and a preview panel, switched from the control's ribbon bar.</summary>
    public abstract class EditorBase : UserControl
    {
        private readonly EditorPanel editPanel = new EditorPanel("Edit", false);
        private readonly EditorPanel previewPanel = new EditorPanel("Preview", true);
        private readonly TextBox previewBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
        private readonly RibbonBarMergeContainer ribbonContainer = new RibbonBarMergeContainer();
        private readonly RibbonBar viewBar = new RibbonBar();
        private bool loaded;

        protected EditorBase()
        {
            previewPanel.Controls.Add(previewBox);
            Controls.Add(previewPanel);
            Controls.Add(editPanel);

            ButtonItem edit = new ButtonItem("biEdit", "Edit");
            edit.Click += delegate { ShowPanel(editPanel); };
            ButtonItem preview = new ButtonItem("biPreview", "Preview");
            preview.Click += delegate { ShowPanel(previewPanel); };
            viewBar.Text = "View";
            viewBar.Items.AddRange(new BaseItem[] { edit, preview });
            ribbonContainer.Controls.Add(viewBar);
            ShowPanel(editPanel);
        }

        /// <summary>Adds a bar of the control's own commands to the bars merged onto the form's ribbon.</summary>
        protected void AddRibbonBar(string text, params BaseItem[] items)
        {
            RibbonBar bar = new RibbonBar();
            bar.Text = text;
            bar.Items.AddRange(items);
            ribbonContainer.Controls.Add(bar);
        }

        /// <summary>Raised when the control is shown or its ribbon bars change (the form merges them again).</summary>
        public event EventHandler RibbonModified;

        protected TemplateDesigner Designer { get; private set; }

        /// <summary>The page shown now.</summary>
        public EditorPanel CurrentEditorPanel { get; private set; }

        /// <summary>The page the part is edited on; subclasses add their editor to it.</summary>
        protected EditorPanel EditPanel { get { return editPanel; } }

        /// <summary>Gives the control the designer of the template to edit; the part is loaded when the control is first shown.</summary>
        public void SetDesigner(TemplateDesigner designer)
        {
            Designer = designer;
            loaded = false;
            if (Visible && IsHandleCreated) LoadFromDesigner();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            OnShown();
        }

        /// <summary>
        /// A control added already visible to a shown form gets no VisibleChanged: it is first shown when it is created, and
        /// loads once the form has laid it out (a text box filled at its first small size keeps a scroll offset).
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            BeginInvoke((MethodInvoker)OnShown);
        }

        /// <summary>Once shown, the control loads its part (the first time) and has the form merge its bars onto the tab shown.</summary>
        private void OnShown()
        {
            if (!Visible) return;
            if (!loaded && Designer != null) LoadFromDesigner();
            if (RibbonModified != null) RibbonModified(this, EventArgs.Empty);
        }

        private void LoadFromDesigner()
        {
            loaded = true;
            LoadPart();
        }

        /// <summary>Writes what the control holds back into the template (only once it has been loaded).</summary>
        public void FlushChanges()
        {
            if (loaded && Designer != null) SavePart();
        }

        /// <summary>Renders the page again: the preview shows the template rendered (for the designer's preview user).</summary>
        public void RefreshPanel(EditorPanel panel)
        {
            if (panel != previewPanel || Designer == null) return;
            FlushChanges();
            try
            {
                using (var writer = Designer.HtmlPreview)
                    previewBox.Text = RenderPreview(writer.ToString());
            }
            catch (Exception ex)
            {
                previewBox.Text = ex.Message;
            }
        }

        /// <summary>The preview text of the rendered HTML; plain-text editors show the text only.</summary>
        protected virtual string RenderPreview(string html)
        {
            return html;
        }

        /// <summary>Puts the control's ribbon bars onto the form's selected tab.</summary>
        public void MergeRibbonBars(RibbonControl ribbon)
        {
            if (ribbon.SelectedRibbonTabItem == null) return;
            ribbonContainer.MergeIntoRibbonTabItemName = ribbon.SelectedRibbonTabItem.Name;
            ribbonContainer.MergeRibbonBars(ribbon);
        }

        private void ShowPanel(EditorPanel panel)
        {
            CurrentEditorPanel = panel;
            editPanel.Visible = panel == editPanel;
            previewPanel.Visible = panel == previewPanel;
            if (panel == previewPanel) RefreshPanel(panel);
            if (RibbonModified != null) RibbonModified(this, EventArgs.Empty);
        }

        protected abstract void LoadPart();
        protected abstract void SavePart();

        /// <summary>The ribbon bars are the control's own while they are not merged onto a form: they go with it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ribbonContainer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Edits a format part (HTML, RTF, plain text) of the template as its markup, fields as {Property}; the Spelling
    /// button (or F7) checks the text from the caret on.
    /// </summary>
    public abstract class MarkupEditorControl : EditorBase
    {
        // What the spelling check passes over besides tags and entities: fields and RTF control words.
        private static readonly Regex NotText = new Regex(@"\{\w+\}|\\[a-z]+-?\d*|\\'[0-9a-f]{2}", RegexOptions.IgnoreCase);

        protected readonly TextBoxBase MarkupBox;
        private readonly ContextMenuStrip suggestionsMenu = new ContextMenuStrip();
        private Melmeto.Common.Spelling.Spelling speller;

        protected MarkupEditorControl(TextBoxBase markupBox)
        {
            MarkupBox = markupBox;
            MarkupBox.Dock = DockStyle.Fill;
            MarkupBox.Font = new Font(FontFamily.GenericMonospace, 9f);
            MarkupBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.F7 && e.Modifiers == Keys.None)
                {
                    CheckSpelling();
                    e.Handled = true;
                }
            };
            EditPanel.Controls.Add(MarkupBox);
            ButtonItem spelling = new ButtonItem("biSpelling", "Spelling");
            spelling.Click += delegate { CheckSpelling(); };
            AddRibbonBar("Proofing", spelling);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                suggestionsMenu.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>The suggestions offered for the misspelt word the last check selected.</summary>
        public ContextMenuStrip SuggestionsMenu
        {
            get { return suggestionsMenu; }
        }

        /// <summary>
        /// Selects the first misspelt word after the caret (markup, fields and RTF control words passed over) and offers
        /// its suggestions (one replaces the word) and to add it to the user's words; false when the rest is spelt right.
        /// </summary>
        public bool CheckSpelling()
        {
            if (speller == null)
                speller = new Melmeto.Common.Spelling.Spelling(LanguageType.EnglishUS);
            int start = Math.Min(MarkupBox.SelectionStart + MarkupBox.SelectionLength, MarkupBox.TextLength);
            string text = NotText.Replace(MarkupBox.Text.Substring(start), m => new string(' ', m.Length));
            IList<MisspelledWord> errors = speller.SpellCheck(text);
            if (errors.Count == 0)
                return false;

            MisspelledWord error = errors[0];
            MarkupBox.Select(start + error.Index, error.Word.Length);
            MarkupBox.ScrollToCaret();
            suggestionsMenu.Items.Clear();
            foreach (string suggestion in error.Suggestions)
            {
                string replacement = suggestion;
                suggestionsMenu.Items.Add(replacement, null, delegate
                {
                    MarkupBox.SelectedText = replacement;
                    MarkupBox.Modified = true;
                });
            }
            suggestionsMenu.Items.Add(new ToolStripSeparator());
            suggestionsMenu.Items.Add("Add to dictionary", null, delegate { speller.AddUserWord(error.Word); });
            Point at = MarkupBox.GetPositionFromCharIndex(MarkupBox.SelectionStart);
            suggestionsMenu.Show(MarkupBox, new Point(at.X, at.Y + MarkupBox.Font.Height));
            return true;
        }

        protected abstract PartBase Part { get; }

        /// <summary>Nothing to load beforehand: the controls are WinForms' own.</summary>
        public static void LoadAssemblies() { }

        protected override void LoadPart()
        {
            MarkupBox.Text = Part != null ? Part.Markup : "";
            MarkupBox.Modified = false;
        }

        protected override void SavePart()
        {
            if (Part == null || !MarkupBox.Modified) return;
            Part.Markup = EditedMarkup;
            Part.Dirty = true;
            Designer.Template.Dirty = true;
            MarkupBox.Modified = false;
        }

        /// <summary>The part's markup as the box holds it.</summary>
        protected virtual string EditedMarkup { get { return MarkupBox.Text; } }
    }

    public class HtmlEditorControl : MarkupEditorControl
    {
        public HtmlEditorControl() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsTab = true, AcceptsReturn = true }) { }
        protected override PartBase Part { get { return Designer.HtmlPart; } }
        /// <summary>An HTML document keeps its BODY: the box cleared of all its text gives an empty document, not none.</summary>
        protected override string EditedMarkup { get { return MarkupBox.Text.Trim().Length == 0 ? "<HTML><BODY></BODY></HTML>" : MarkupBox.Text; } }
        public static new void LoadAssemblies() { }
    }

    public class RtfEditorControl : MarkupEditorControl
    {
        public RtfEditorControl() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsTab = true, AcceptsReturn = true }) { }
        protected override PartBase Part { get { return Designer.RtfPart; } }
        /// <summary>Hides the insert-image command (the auto responder's replies carry no images).</summary>
        public bool InsertImageButtonHidden { get; set; }
        public static new void LoadAssemblies() { }
    }

    public class PlainTextEditorControl : MarkupEditorControl
    {
        public PlainTextEditorControl() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, AcceptsTab = true, AcceptsReturn = true }) { }
        protected override PartBase Part { get { return Designer.PlainTextPart; } }
        public static new void LoadAssemblies() { }

        protected override string RenderPreview(string html)
        {
            return System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(
                System.Text.RegularExpressions.Regex.Replace(html, "<(br|/p|/div|/tr)[^>]*>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase)), "<[^>]*>", "");
        }
    }

    /// <summary>Edits the template's code-behind: the assemblies it references and its base classes, one per line.</summary>
    public class CodeBehindEditorControl : EditorBase
    {
        private readonly TextBox assemblies = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Dock = DockStyle.Fill };
        private readonly TextBox bases = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Dock = DockStyle.Fill };

        public CodeBehindEditorControl()
        {
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(assemblies);
            split.Panel1.Controls.Add(new Label { Text = "Referenced assemblies", Dock = DockStyle.Top });
            split.Panel2.Controls.Add(bases);
            split.Panel2.Controls.Add(new Label { Text = "Base classes", Dock = DockStyle.Top });
            EditPanel.Controls.Add(split);
        }

        protected override void LoadPart()
        {
            CodeBehind codeBehind = Designer.Template.CodeBehind;
            assemblies.Lines = codeBehind.ReferencedAssemblies.ToArray();
            bases.Lines = codeBehind.Bases.ToArray();
            assemblies.Modified = bases.Modified = false;
        }

        protected override void SavePart()
        {
            if (!assemblies.Modified && !bases.Modified) return;
            CodeBehind codeBehind = Designer.Template.CodeBehind;
            codeBehind.ReferencedAssemblies = Lines(assemblies);
            codeBehind.Bases = Lines(bases);
            Designer.Template.Dirty = true;
            assemblies.Modified = bases.Modified = false;
        }

        private static List<string> Lines(TextBox box)
        {
            List<string> lines = new List<string>();
            foreach (string line in box.Lines)
                if (line.Trim().Length > 0) lines.Add(line.Trim());
            return lines;
        }
    }
}
