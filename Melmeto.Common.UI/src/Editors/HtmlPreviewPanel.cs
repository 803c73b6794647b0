// Own UI class, written from its callers (005 template preview, 041 signature previews): shows an
// HTML page, from text or from a file.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Editors
{
    /// <summary>
    /// Shows HTML given as text (HtmlPreview) or as the path of a file (Url). Where the browser
    /// control cannot run (under Mono) the page is shown as its text.
    /// </summary>
    public class HtmlPreviewPanel : EditorPanelBase
    {
        private readonly WebBrowser m_Browser;
        private readonly TextBox m_Text;
        private string m_Html = string.Empty;
        private string m_Url = string.Empty;

        public HtmlPreviewPanel()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                m_Browser = new WebBrowser { Dock = DockStyle.Fill, AllowNavigation = false, IsWebBrowserContextMenuEnabled = false };
                Controls.Add(m_Browser);
            }
            else
            {
                m_Text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, BackColor = System.Drawing.SystemColors.Window };
                Controls.Add(m_Text);
            }
        }

        /// <summary>
        /// The HTML shown.
        /// </summary>
        public string HtmlPreview
        {
            get { return m_Html; }
            set
            {
                m_Html = value ?? string.Empty;
                m_Url = string.Empty;
                Display(m_Html);
            }
        }

        /// <summary>
        /// The path (or file URL) of the HTML file shown.
        /// </summary>
        public string Url
        {
            get { return m_Url; }
            set
            {
                m_Url = value ?? string.Empty;
                string path = m_Url;
                Uri uri;
                if (Uri.TryCreate(m_Url, UriKind.Absolute, out uri) && uri.IsFile)
                    path = uri.LocalPath;
                m_Html = path.Length > 0 && File.Exists(path) ? File.ReadAllText(path) : string.Empty;
                Display(m_Html);
            }
        }

        /// <summary>
        /// The page as text: what the panel shows where the browser control cannot run.
        /// </summary>
        public static string ToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</tr>|</h\d>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            text = System.Net.WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, @"[ \t\r]*\n[ \t\r]*", "\n");
            return text.Trim().Replace("\n", Environment.NewLine);
        }

        private void Display(string html)
        {
            if (m_Browser != null)
                m_Browser.DocumentText = html;
            else
                m_Text.Text = ToText(html);
        }
    }
}
