// Stand-in for TX Text Control's TextControl: a RichTextBox that also keeps application fields (runs of
// text it tracks), loads and saves RTF with those fields as RTF field groups, and reports caret moves,
// field clicks and link clicks through TX's events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TXTextControl
{
    public class TextControl : RichTextBox
    {
        private const string MarkerFormat = "TXFIELD{0}X";
        private static readonly Regex MarkerPattern = new Regex(@"TXFIELD(\d+)X");
        private static readonly Regex FieldGroupPattern = new Regex(
            @"\{\\field\s*(?:\\\w+\s*)*\{\\\*\\fldinst\s*(?<inst>(?:[^{}]|\{[^{}]*\})*)\}\s*\{\\fldrslt\s*(?<rslt>(?:[^{}]|\{(?:[^{}]|\{[^{}]*\})*\})*)\}\s*\}");

        private readonly ApplicationFieldCollection applicationFields;
        private readonly Selection selection;
        private BorderStyle borderStyle = BorderStyle.FixedSingle;
        private int internalChange;
        private string lastText = string.Empty;

        public TextControl()
        {
            applicationFields = new ApplicationFieldCollection(this);
            selection = new Selection(this);
            HideSelection = false;
            DetectUrls = true;
        }

        /// <summary>The underline styles by their older name (hides TextBoxBase.Lines, as TX has no such property).</summary>
        public new static class Lines
        {
            public const FontUnderlineStyle Continuous = FontUnderlineStyle.Single;
        }

        public Selection Selection { get { return selection; } }
        public ApplicationFieldCollection ApplicationFields { get { return applicationFields; } }

        public event HypertextLinkEventHandler HypertextLinkClicked;
        public event TextFieldEventHandler TextFieldClicked;
        public event TextFieldEventHandler TextFieldDoubleClicked;
        public event EventHandler InputPositionChanged;

        public new BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyle.None ? System.Windows.Forms.BorderStyle.None : (value == BorderStyle.Fixed3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle);
            }
        }

        public EditMode EditMode
        {
            get { return base.ReadOnly ? EditMode.ReadOnly : EditMode.Edit; }
            // Every mode other than Edit makes the control read-only and reads back as ReadOnly.
            // TX gives back the mode that was set.
            set { base.ReadOnly = value != EditMode.Edit; }
        }

        /// <summary>Zoom in percent.</summary>
        public new int ZoomFactor
        {
            get { return (int)Math.Round(base.ZoomFactor * 100); }
            set { base.ZoomFactor = Math.Max(1, value) / 100f; }
        }

        public InputPosition InputPosition
        {
            get { return new InputPosition(SelectionStart); }
            set { Select(Math.Max(0, Math.Min(TextLength, value.TextPosition)), 0); }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                internalChange++;
                try
                {
                    applicationFields.Items.Clear();
                    base.Text = value;
                    lastText = base.Text;
                }
                finally { internalChange--; }
            }
        }

        #region Find, load and save

        /// <summary>Finds text from a 0-based position and selects it; -1 when it is not found.</summary>
        public int Find(string text, int start, FindOptions options)
        {
            if (string.IsNullOrEmpty(text) || start < 0 || start > TextLength)
                return -1;
            StringComparison comparison = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string content = base.Text;
            int index = start;
            while ((index = content.IndexOf(text, index, comparison)) >= 0)
            {
                bool whole = (options & FindOptions.MatchWholeWord) == 0 ||
                    ((index == 0 || !char.IsLetterOrDigit(content[index - 1])) && (index + text.Length >= content.Length || !char.IsLetterOrDigit(content[index + text.Length])));
                if (whole)
                {
                    Select(index, text.Length);
                    return index;
                }
                index++;
            }
            return -1;
        }

        public void Load(string text, StringStreamType type)
        {
            Load(text, type, new LoadSettings());
        }

        public void Load(string text, StringStreamType type, LoadSettings settings)
        {
            internalChange++;
            try
            {
                applicationFields.Items.Clear();
                if (type == StringStreamType.RichTextFormat)
                {
                    List<ApplicationField> fields;
                    base.Rtf = ExtractFields(text, out fields);
                    AttachFields(fields, 0);
                }
                else
                {
                    base.Text = text;
                }
                lastText = base.Text;
            }
            finally { internalChange--; }
        }

        public void Load(string path, StreamType type)
        {
            // Every stream type except RichTextFormat is read as plain text. TX also reads other
            // formats, such as HTML and Word documents.
            Load(File.ReadAllText(path), type == StreamType.RichTextFormat ? StringStreamType.RichTextFormat : StringStreamType.PlainText);
        }

        public void Save(out string text, StringStreamType type)
        {
            text = type == StringStreamType.RichTextFormat ? SaveRtf(0, TextLength) : base.Text;
        }

        public void Save(string path, StreamType type)
        {
            string text;
            // As with loading, every type except RichTextFormat is written as plain text.
            Save(out text, type == StreamType.RichTextFormat ? StringStreamType.RichTextFormat : StringStreamType.PlainText);
            File.WriteAllText(path, text);
        }

        /// <summary>The RTF of a range, each field in it written as an RTF field group.</summary>
        internal string SaveRtf(int start, int length)
        {
            using (RichTextBox copy = new RichTextBox())
            {
                int oldStart = SelectionStart, oldLength = SelectionLength;
                internalChange++;
                try
                {
                    Select(start, length);
                    copy.Rtf = MendWrittenRtf(length == TextLength ? base.Rtf : base.SelectedRtf);
                    Select(oldStart, oldLength);
                }
                finally { internalChange--; }

                // Each field in the range becomes a marker in the copy, from the last to the first so
                // earlier positions stay valid.
                List<ApplicationField> inRange = applicationFields.Items
                    .Where(f => f.Start - 1 >= start && f.Start - 1 + f.Length <= start + length)
                    .OrderByDescending(f => f.Start).ToList();
                for (int i = 0; i < inRange.Count; i++)
                {
                    ApplicationField field = inRange[i];
                    copy.Select(field.Start - 1 - start, field.Length);
                    copy.SelectedText = string.Format(MarkerFormat, i);
                }

                string rtf = MendWrittenRtf(copy.Rtf);
                return MarkerPattern.Replace(rtf, m =>
                {
                    ApplicationField field = inRange[int.Parse(m.Groups[1].Value)];
                    StringBuilder inst = new StringBuilder(field.TypeName ?? "MERGEFIELD");
                    foreach (string parameter in field.Parameters)
                        inst.Append(" \"").Append(RtfEscape(parameter)).Append('"');
                    return "{\\field{\\*\\fldinst " + inst + "}{\\fldrslt " + RtfEscape(field.Text) + "}}";
                });
            }
        }

        /// <summary>Replaces the RTF field groups by markers, and gives the fields they stood for.</summary>
        internal static string ExtractFields(string rtf, out List<ApplicationField> fields)
        {
            List<ApplicationField> found = new List<ApplicationField>();
            string result = FieldGroupPattern.Replace(rtf ?? string.Empty, m =>
            {
                string inst = RtfToPlain(m.Groups["inst"].Value).Trim();
                string typeName = inst.Split(' ')[0];
                string[] parameters = Regex.Matches(inst.Substring(typeName.Length), "\"([^\"]*)\"|(\\S+)")
                    .Cast<Match>().Select(p => p.Groups[1].Success ? p.Groups[1].Value : p.Groups[2].Value).ToArray();
                // Every RTF field group becomes an ApplicationField of format Undefined, whatever
                // the LoadSettings. In TX, LoadSettings.ApplicationFieldFormat selects which
                // fields load as application fields.
                found.Add(new ApplicationField(ApplicationFieldFormat.Undefined, typeName, RtfToPlain(m.Groups["rslt"].Value), parameters));
                return string.Format(MarkerFormat, found.Count - 1);
            });
            fields = found;
            return result;
        }

        /// <summary>Turns the markers of the text (from offset on) back into the tracked fields.</summary>
        internal void AttachFields(List<ApplicationField> fields, int offset)
        {
            while (true)
            {
                Match m = MarkerPattern.Match(base.Text, offset);
                if (!m.Success) break;
                ApplicationField field = fields[int.Parse(m.Groups[1].Value)];
                Select(m.Index, m.Length);
                base.SelectedText = field.Text;
                field.Start = m.Index + 1;
                field.Owner = this;
                applicationFields.Items.Add(field);
                offset = m.Index + field.Length;
            }
            SortFields();
        }

        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        private static readonly Regex LastParagraphPattern = new Regex(@"\\par\s*\}\s*$");

        /// <summary>
        /// Mono's RichTextBox writes two faults into its RTF: a brace that ends a run of one format is
        /// left unescaped, and the last line gets a paragraph mark it has not got, so reading the RTF back
        /// loses text and adds a line each time. Both are mended here, so a save and load keeps the text.
        /// </summary>
        private static string MendWrittenRtf(string rtf)
        {
            if (!IsMono || string.IsNullOrEmpty(rtf))
                return rtf;
            StringBuilder sb = new StringBuilder(rtf.Length + 8);
            int depth = 0;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '\\' && i + 1 < rtf.Length)
                {
                    sb.Append(c).Append(rtf[++i]);
                    continue;
                }
                if (c == '{')
                    depth++;
                else if (c == '}')
                {
                    // A brace that would close the document while text still follows is text.
                    if (depth == 1 && rtf.Substring(i + 1).Trim().Length > 0)
                    {
                        sb.Append("\\}");
                        continue;
                    }
                    depth--;
                }
                sb.Append(c);
            }
            return LastParagraphPattern.Replace(sb.ToString(), "}");
        }

        private static string RtfEscape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127) sb.Append("\\u").Append((int)(short)c).Append('?');
                else if (c == '\n') sb.Append("\\line ");
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static string RtfToPlain(string rtf)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{' || c == '}' || c == '\r' || c == '\n') continue;
                if (c != '\\') { sb.Append(c); continue; }
                if (i + 1 >= rtf.Length) break;
                char next = rtf[i + 1];
                if (next == '\\' || next == '{' || next == '}') { sb.Append(next); i++; continue; }
                if (next == '\'' && i + 3 < rtf.Length) { sb.Append((char)Convert.ToInt32(rtf.Substring(i + 2, 2), 16)); i += 3; continue; }
                Match word = Regex.Match(rtf.Substring(i), @"^\\([a-z*]+)(-?\d+)? ?");
                if (!word.Success) { i++; continue; }
                if (word.Groups[1].Value == "u" && word.Groups[2].Success)
                {
                    sb.Append((char)(short)int.Parse(word.Groups[2].Value));
                    i += word.Length - 1;
                    if (i + 1 < rtf.Length && rtf[i + 1] == '?') i++;
                    continue;
                }
                i += word.Length - 1;
            }
            return sb.ToString();
        }

        #endregion

        #region Fields

        internal void InsertField(ApplicationField field)
        {
            internalChange++;
            try
            {
                int start = SelectionStart;
                RemoveFieldsIn(start, SelectionLength);
                ShiftFields(start + SelectionLength, -SelectionLength);
                base.SelectedText = field.Text;
                ShiftFields(start, field.Length);
                field.Start = start + 1;
                field.Owner = this;
                applicationFields.Items.Add(field);
                SortFields();
                lastText = base.Text;
            }
            finally { internalChange--; }
            OnTextFieldCreated(new TextFieldEventArgs(field));
        }

        internal bool RemoveField(ApplicationField field, bool keepText)
        {
            if (!applicationFields.Items.Remove(field))
                return false;
            if (!keepText)
            {
                internalChange++;
                try
                {
                    Select(field.Start - 1, field.Length);
                    base.SelectedText = string.Empty;
                    ShiftFields(field.Start - 1, -field.Length);
                    lastText = base.Text;
                }
                finally { internalChange--; }
            }
            field.Owner = null;
            return true;
        }

        internal void ReplaceFieldText(TextField field, string newText)
        {
            internalChange++;
            try
            {
                int oldStart = SelectionStart, oldLength = SelectionLength;
                Select(field.Start - 1, field.Length);
                base.SelectedText = newText;
                int delta = newText.Length - field.Length;
                field.SetTextOnly(newText);
                ShiftFields(field.Start - 1 + field.Length - delta, delta, field);
                Select(Math.Min(oldStart, TextLength), 0);
                lastText = base.Text;
            }
            finally { internalChange--; }
            OnTextFieldChanged(new TextFieldEventArgs(field));
        }

        /// <summary>Replaces the selection with text, dropping the fields inside it and moving those after it.</summary>
        internal void ReplaceSelection(string text)
        {
            internalChange++;
            try
            {
                int start = SelectionStart, length = SelectionLength;
                RemoveFieldsIn(start, length);
                base.SelectedText = text ?? string.Empty;
                ShiftFields(start + length, (text ?? string.Empty).Length - length);
                lastText = base.Text;
            }
            finally { internalChange--; }
        }

        private void RemoveFieldsIn(int start, int length)
        {
            if (length <= 0) return;
            applicationFields.Items.RemoveAll(f => f.Start - 1 < start + length && f.Start - 1 + f.Length > start);
        }

        private void ShiftFields(int from, int delta, TextField except = null)
        {
            foreach (ApplicationField f in applicationFields.Items)
                if (f != except && f.Start - 1 >= from)
                    f.Start += delta;
        }

        private void SortFields()
        {
            applicationFields.Items.Sort((a, b) => a.Start.CompareTo(b.Start));
        }

        private ApplicationField FieldAt(int position)
        {
            return applicationFields.Items.FirstOrDefault(f => position >= f.Start - 1 && position < f.Start - 1 + f.Length);
        }

        #endregion

        #region Events

        /// <summary>Text typed or deleted by the user: fields after the change move with it.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            // The user's edit is inferred only from the length change and the caret, so a field's
            // own Text and Length are not updated when the user types inside it. For example, with
            // a field at 10 of length 4, typing one character at 12 gives caret 13 and changeStart
            // 12. Only fields starting at 12 or later shift, and that field keeps Length 4. In TX
            // a field's text follows edits made in it.
            if (internalChange == 0)
            {
                int delta = TextLength - lastText.Length;
                int caret = SelectionStart;
                int changeStart = delta >= 0 ? caret - delta : caret;
                if (delta < 0)
                    RemoveFieldsIn(changeStart, -delta);
                ShiftFields(changeStart, delta);
                lastText = base.Text;
            }
            base.OnTextChanged(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (internalChange == 0)
                OnInputPositionChanged(e);
        }

        protected virtual void OnInputPositionChanged(EventArgs e)
        {
            if (InputPositionChanged != null) InputPositionChanged(this, e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ApplicationField field = FieldAt(GetCharIndexFromPosition(e.Location));
            if (field != null)
                OnTextFieldClicked(new TextFieldEventArgs(field));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ApplicationField field = FieldAt(GetCharIndexFromPosition(e.Location));
            if (field != null)
                OnTextFieldDoubleClicked(new TextFieldEventArgs(field));
        }

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (HypertextLinkClicked != null)
                HypertextLinkClicked(this, new HypertextLinkEventArgs(new HypertextLink(e.LinkText, e.LinkText)));
        }

        /// <summary>
        /// These do nothing here, and only Created and Changed are ever called, never when a field
        /// is removed, entered or left. TX raises TextFieldCreated, TextFieldDeleted,
        /// TextFieldEntered, TextFieldLeft and TextFieldChanged events.
        /// </summary>
        protected virtual void OnTextFieldCreated(TextFieldEventArgs e) { }
        protected virtual void OnTextFieldDeleted(TextFieldEventArgs e) { }
        protected virtual void OnTextFieldEntered(TextFieldEventArgs e) { }
        protected virtual void OnTextFieldLeft(TextFieldEventArgs e) { }
        protected virtual void OnTextFieldChanged(TextFieldEventArgs e) { }

        protected virtual void OnTextFieldClicked(TextFieldEventArgs e)
        {
            if (TextFieldClicked != null) TextFieldClicked(this, e);
        }

        protected virtual void OnTextFieldDoubleClicked(TextFieldEventArgs e)
        {
            if (TextFieldDoubleClicked != null) TextFieldDoubleClicked(this, e);
        }

        #endregion

        internal void ShiftFieldsAfterLoad(int from, int delta) { ShiftFields(from, delta); }

        internal void BeginInternalChange() { internalChange++; }
        internal void EndInternalChange() { internalChange--; lastText = base.Text; }
    }
}
