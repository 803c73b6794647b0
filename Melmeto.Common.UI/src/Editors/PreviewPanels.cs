// Own UI classes, written from their callers (041 SignaturePreviewPanel and the test policy's SignatureViewPanel):
// the base of the preview panels and the rich-text and plain-text previews beside HtmlPreviewPanel.
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Editors
{
    /// <summary>Base of the panels that show one format of a template (HTML, rich text, plain text).</summary>
    public class EditorPanelBase : UserControl
    {
    }

    /// <summary>Shows rich text (RTF) read-only; RtfPreview (or Text) is the RTF document.</summary>
    public class RtfPreviewPanel : EditorPanelBase
    {
        private readonly RichTextBox m_Box = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = SystemColors.Window, BorderStyle = BorderStyle.None };

        public RtfPreviewPanel()
        {
            Controls.Add(m_Box);
        }

        public string RtfPreview
        {
            get { return m_Box.Rtf; }
            set
            {
                // Text that is no RTF document is shown as it is.
                string rtf = value ?? string.Empty;
                if (rtf.StartsWith(@"{\rtf")) m_Box.Rtf = rtf; else m_Box.Text = rtf;
            }
        }

        public override string Text
        {
            get { return RtfPreview; }
            set { RtfPreview = value; }
        }
    }

    /// <summary>Shows plain text read-only in a fixed-width font.</summary>
    public class PlainTextPreviewPanel : EditorPanelBase
    {
        private readonly TextBox m_Box = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, BackColor = SystemColors.Window, Font = new Font(FontFamily.GenericMonospace, 9f) };

        public PlainTextPreviewPanel()
        {
            Controls.Add(m_Box);
        }

        public string TextPreview
        {
            get { return m_Box.Text; }
            set { m_Box.Text = value ?? string.Empty; }
        }

        public override string Text
        {
            get { return TextPreview; }
            set { TextPreview = value; }
        }
    }
}
