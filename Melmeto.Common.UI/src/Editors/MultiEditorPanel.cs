// Own UI class, written from its caller (007 Test Policy message tab): edits a mail body as plain
// text, HTML or RTF.
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Melmeto.Messaging;

namespace Melmeto.Common.UI.Editors
{
    /// <summary>
    /// Edits a message body in one of three formats. Plain text and HTML are edited as text, RTF in
    /// a rich text box. Changing the format converts the content: HTML loses its markup on the way
    /// to plain text or RTF, and plain text becomes paragraphs of HTML.
    /// </summary>
    public class MultiEditorPanel : UserControl
    {
        private readonly TextBox m_TextEditor;
        private readonly RichTextBox m_RtfEditor;
        private readonly LinkLabel m_Options;
        private BodyFormat m_Format = BodyFormat.HTML;
        /// <summary>
        /// Set by the ContentText setter while it writes into an editor, so Editor_TextChanged
        /// stays quiet and the setter raises ContentTextChanged just once itself.
        /// </summary>
        private bool m_Loading;

        public MultiEditorPanel()
        {
            m_TextEditor = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both, WordWrap = true };
            m_RtfEditor = new RichTextBox { Dock = DockStyle.Fill, Visible = false, AcceptsTab = true };
            m_Options = new LinkLabel { Dock = DockStyle.Top, Text = "Options...", Height = 18, TextAlign = System.Drawing.ContentAlignment.MiddleRight, Visible = false };
            m_TextEditor.TextChanged += Editor_TextChanged;
            m_RtfEditor.TextChanged += Editor_TextChanged;
            m_Options.LinkClicked += delegate { OnShowOptionsExecuted(EventArgs.Empty); };
            // The Top-docked Options link is added last so it is docked first, and the two Fill
            // editors share the space below it.
            Controls.Add(m_TextEditor);
            Controls.Add(m_RtfEditor);
            Controls.Add(m_Options);
        }

        public event EventHandler<EventArgs> SelectedFormatChanged;
        public event EventHandler<EventArgs> ContentTextChanged;
        public event EventHandler<EventArgs> ShowOptionsExecuted;

        /// <summary>
        /// Whether the Options link that raises ShowOptionsExecuted shows.
        /// </summary>
        public bool ShowOptions
        {
            get { return m_Options.Visible; }
            set { m_Options.Visible = value; }
        }

        /// <summary>
        /// The format the body is edited in; a change converts the content.
        /// </summary>
        public BodyFormat SelectedFormat
        {
            get { return m_Format; }
            set
            {
                // Choosing the current format again does nothing: no conversion and no event.
                if (value == m_Format)
                    return;
                // The content is read while m_Format still names the old format, so the getter
                // reads the old editor. Once m_Format changes, the ContentText setter writes into
                // the new editor. For example, HTML "<P>a</P>" switched to plain text becomes "a".
                string converted = Convert(ContentText, m_Format, value);
                m_Format = value;
                m_TextEditor.Visible = value != BodyFormat.RTF;
                m_RtfEditor.Visible = value == BodyFormat.RTF;
                // The setter raises ContentTextChanged, so a format change raises
                // ContentTextChanged before SelectedFormatChanged.
                ContentText = converted;
                OnSelectedFormatChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The body in the selected format: the text, the HTML source or the RTF.
        /// </summary>
        public string ContentText
        {
            get { return m_Format == BodyFormat.RTF ? m_RtfEditor.Rtf : m_TextEditor.Text; }
            set
            {
                m_Loading = true;
                try
                {
                    if (m_Format == BodyFormat.RTF)
                    {
                        string rtf = value ?? string.Empty;
                        // A value that does not start with "{\rtf" after leading white space goes
                        // in as plain text instead of being parsed as RTF.
                        if (rtf.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
                            m_RtfEditor.Rtf = rtf;
                        else
                            m_RtfEditor.Text = rtf;
                    }
                    else
                        m_TextEditor.Text = value ?? string.Empty;
                }
                finally
                {
                    // This is in finally so that a failing assignment cannot leave m_Loading set,
                    // which would silence every later user edit.
                    m_Loading = false;
                }
                // This is raised on every set, even when the new text equals the old.
                OnContentTextChanged(EventArgs.Empty);
            }
        }

        public override bool Focused
        {
            // This is true when either inner editor has focus, because the panel itself never
            // keeps it.
            get { return m_TextEditor.Focused || m_RtfEditor.Focused; }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus goes to the editor of the current format, the visible one.
            base.OnGotFocus(e);
            (m_Format == BodyFormat.RTF ? (Control)m_RtfEditor : m_TextEditor).Focus();
        }

        /// <summary>
        /// Converts a body from one format to another.
        /// </summary>
        public static string Convert(string content, BodyFormat from, BodyFormat to)
        {
            // Null becomes empty, so with equal formats a null content comes back as "".
            content = content ?? string.Empty;
            if (from == to)
                return content;
            string text;
            // The first step reduces the content to plain text, and the second step builds the
            // target format from that text.
            switch (from)
            {
                case BodyFormat.HTML:
                    text = HtmlPreviewPanel.ToText(content);
                    break;
                case BodyFormat.RTF:
                    // A temporary RichTextBox parses the RTF so its Text gives the plain text.
                    // Content that is not RTF passes through as text.
                    using (RichTextBox box = new RichTextBox())
                    {
                        if (content.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
                            box.Rtf = content;
                        else
                            box.Text = content;
                        text = box.Text;
                    }
                    break;
                // Plain text, and any other BodyFormat, is taken as it is.
                default:
                    text = content;
                    break;
            }
            switch (to)
            {
                case BodyFormat.HTML:
                    // Each line becomes one P paragraph, HTML-encoded, and an empty line becomes
                    // "&nbsp;" so it still shows. For example, "a\r\n\r\nb<" gives <P>a</P>,
                    // <P>&nbsp;</P> and <P>b&lt;</P>.
                    StringBuilder html = new StringBuilder("<HTML><HEAD></HEAD>\r\n<BODY>\r\n");
                    foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
                        html.AppendFormat("<P>{0}</P>\r\n", line.Length == 0 ? "&nbsp;" : WebUtility.HtmlEncode(line));
                    html.Append("</BODY></HTML>\r\n");
                    return html.ToString();
                case BodyFormat.RTF:
                    using (RichTextBox box = new RichTextBox())
                    {
                        // Setting Text on a new RichTextBox lets the control produce the RTF
                        // document for that text.
                        box.Text = text;
                        return box.Rtf;
                    }
                default:
                    return text;
            }
        }

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            // Only user edits reach the event here. Loads through ContentText are skipped while
            // m_Loading is set.
            if (!m_Loading)
                OnContentTextChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectedFormatChanged(EventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            EventHandler<EventArgs> handler = SelectedFormatChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnContentTextChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = ContentTextChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnShowOptionsExecuted(EventArgs e)
        {
            EventHandler<EventArgs> handler = ShowOptionsExecuted;
            if (handler != null)
                handler(this, e);
        }
    }
}
